// Stand-in for Chilkat's component unlocking. The unlock codes in the callers are placeholders and
// no licence can be had here, so every component refuses and says so in LastErrorText.
namespace Chilkat
{
    public abstract class Component
    {
        public string LastErrorText { get; protected set; } = string.Empty;

        protected bool Fail(string method, System.Exception ex)
        {
            LastErrorText = string.Format("{0}.{1}: {2}", GetType().Name, method, ex.Message);
            return false;
        }
    }

    public abstract class LicensedComponent : Component
    {
        public bool UnlockComponent(string unlockCode)
        {
            LastErrorText = string.Format("{0}.UnlockComponent: the unlock code \"{1}\" is not a valid licence; the component stays locked.",
                GetType().Name, unlockCode);
            return false;
        }

    }
}

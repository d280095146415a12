/*
 * Lazily creates one static UnityContainer on first access through Container or Initialize and
 * then returns that same instance.
 */
using Microsoft.Practices.Unity;

namespace telnorix.Base
{
    /// <summary>
    /// http://msdn.microsoft.com/en-us/library/cc440954.aspx
    /// </summary>
    public class UnityHelper
    {
        static UnityContainer _container;
        
        public static UnityContainer Container
        {
            get
            {
                Initialize();
                
                return _container;
            }
        }
        
        public static void Initialize()
        {
            if (_container == null)
            {
                _container = new UnityContainer();
                // Registering the container as its own IUnityContainer lets types resolved from it
                // receive this container.
                _container.RegisterInstance<IUnityContainer>(_container);
            }
        }
    }
}

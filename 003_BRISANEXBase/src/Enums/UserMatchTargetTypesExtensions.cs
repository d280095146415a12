/*
 * Gives the column name that a user-match target compares against; Mailbox and RealName each map
 * to their own field.
 */
namespace BRISANEX.Base.Enums
{
    public static class UserMatchTargetTypesExtensions
    {
        public static string TargetField(this UserMatchTargetTypes value)
        {
            // Any other enumeration value returns this empty string.
            string field=string.Empty;
            switch (value)
            {
                case UserMatchTargetTypes.Mailbox:
                    field = "acc_email_address";
                    break;
                case UserMatchTargetTypes.RealName:
                    field = "acc_realname";
                    break;
            }
            return field;
        }
    }
}

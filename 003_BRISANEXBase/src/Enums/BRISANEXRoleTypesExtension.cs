/*
 * Extension deciding whether a role counts as a domain user; User and DomainAdministrator do.
 */
namespace BRISANEX.Base.Enums
{
    public static class BRISANEXRoleTypesExtension
    {
        public static bool IsDomainUser(this BRISANEXRoleTypes roleType)
        {
            switch (roleType)
            {
                case BRISANEXRoleTypes.User:
                case BRISANEXRoleTypes.DomainAdministrator:
                    return true;
                // Any other value, including an undefined numeric cast, returns false.
                default:
                    return false;
            }
        }
    }
}

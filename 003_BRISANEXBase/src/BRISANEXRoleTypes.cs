namespace BRISANEX.Base
{
    /// <summary>
    /// User role types.
    /// </summary>
    /// 

    public enum BRISANEXRoleTypes
    {
        User = 0,
        SystemAdministrator,
        DomainAdministrator,
        ExternalUser
    };

}

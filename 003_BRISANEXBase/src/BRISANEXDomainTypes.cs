namespace BRISANEX.Base
{
    /// <summary>
    /// Default domain types.
    /// </summary>
    public enum BRISANEXDomainTypes
    {
        InternalDoamin = 1,
        GatewayDomain,
        RemoteDomain
    };
}

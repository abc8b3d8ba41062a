namespace Bralerio.Shared.VMGold
{
    /// <summary>
    /// DEMasterDetails names the master-detail screens whose data-access object the factory builds.
    /// </summary>
    public enum DEMasterDetails
    {
        Area,
        BankMaster,
        CustomerGroup,
        GroupMembers,
        GroupMemberProcess,
        GroupSaleChannelMapp,
        OrganizationBranch,
        B2BOrganizationBranch,
        RelationshipManager,
        SalesChannel,
        SalesChannelBranding
    }
}

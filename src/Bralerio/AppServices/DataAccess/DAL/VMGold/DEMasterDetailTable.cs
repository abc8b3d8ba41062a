using System;
using System.Collections.Generic;
using Bralerio.Shared.VMGold;

namespace Bralerio.AppServices.DataAccess.DAL.VMGold
{
    /// <summary>
    /// DEMasterDetailTable describes one table of a master-detail screen, and holds the map of the
    /// tables each screen uses: the master first, then its detail tables, parents before children.
    /// </summary>
    internal class DEMasterDetailTable
    {
        // TABLE MAP **************************************************************

        private static readonly string[] memberRowIndexColumns = { "MemberRowIndex" };

        // A customer group, its members, and under each member by MembID its contacts, festivals and bank details.
        private static readonly DEMasterDetailTable[] groupTables =
        {
            new DEMasterDetailTable("CustomerGroup", "GroupID") { NameColumn = "GroupName" },
            new DEMasterDetailTable("GroupMembers", "MembID")
            {
                DisplayNumberColumns = new[] { "MemberRowIndex", "CheckResAddr", "CheckOffAddr" },
                DisplayFlagColumns = new[] { "IsResiAddrComm", "ResiSameAsGrouHead", "OffiSameAsGrouHead" }
            },
            new DEMasterDetailTable("ResidentialContactData", "AddrID") { ParentTableName = "GroupMembers", DisplayNumberColumns = memberRowIndexColumns },
            new DEMasterDetailTable("OfficeContactData", "AddrID") { ParentTableName = "GroupMembers", DisplayNumberColumns = memberRowIndexColumns },
            new DEMasterDetailTable("FestivalData", "FestivalID") { ParentTableName = "GroupMembers", DisplayNumberColumns = memberRowIndexColumns },
            new DEMasterDetailTable("BankDetailData", "BankDetailID") { ParentTableName = "GroupMembers", DisplayNumberColumns = memberRowIndexColumns }
        };

        private static readonly Dictionary<DEMasterDetails, DEMasterDetailTable[]> tableMap = new Dictionary<DEMasterDetails, DEMasterDetailTable[]>
        {
            { DEMasterDetails.Area, new[] { new DEMasterDetailTable("Area", "AreaID") { NameColumn = "AreaName" }, new DEMasterDetailTable("SubArea", "SubAreaID") } },
            { DEMasterDetails.BankMaster, new[] { new DEMasterDetailTable("BankMaster", "BankID") { NameColumn = "BankName" }, new DEMasterDetailTable("BankBranch", "BankBranchID") } },
            { DEMasterDetails.CustomerGroup, groupTables },
            { DEMasterDetails.GroupMembers, groupTables },
            { DEMasterDetails.GroupMemberProcess, groupTables },
            { DEMasterDetails.GroupSaleChannelMapp, new[] { new DEMasterDetailTable("GroupSaleChannelMapp", "GroupSaleChannelMappID") } },
            { DEMasterDetails.OrganizationBranch, new[] { new DEMasterDetailTable("OrganizationBranch", "OrgBranchID") { NameColumn = "BranchName" }, new DEMasterDetailTable("OrganizationBranchContact", "ContactID") } },
            { DEMasterDetails.B2BOrganizationBranch, new[] { new DEMasterDetailTable("OrganizationBranchContact", "ContactID") { NameColumn = "ContactName" }, new DEMasterDetailTable("ContactTelephone", "TelephoneID") } },
            { DEMasterDetails.RelationshipManager, new[] { new DEMasterDetailTable("RelationshipManager", "RMID") { NameColumn = "RMName" } } },
            { DEMasterDetails.SalesChannel, new[] { new DEMasterDetailTable("SalesChannel", "SalesChannelID") { NameColumn = "SalesChannelName" }, new DEMasterDetailTable("SalesChannelTelephone", "TelephoneID") } },
            { DEMasterDetails.SalesChannelBranding, new[] { new DEMasterDetailTable("SalesChannel", "SalesChannelID") { NameColumn = "SalesChannelName" }, new DEMasterDetailTable("SalesChannelBranding", "BrandingID") } }
        };

        // PROPERTIES *************************************************************

        /// <summary>name of the table in the database and in the detail dataset</summary>
        internal string TableName { get; }

        /// <summary>INTEGER PRIMARY KEY column</summary>
        internal string KeyColumn { get; }

        /// <summary>name column of a master, which a save needs; null where the master has none</summary>
        internal string NameColumn { get; set; }

        /// <summary>detail table this table hangs under by that table's key; null under the master</summary>
        internal string ParentTableName { get; set; }

        /// <summary>Int32 columns the screens fill, added to the loaded table and never stored</summary>
        internal string[] DisplayNumberColumns { get; set; } = Array.Empty<string>();

        /// <summary>Boolean columns the screens fill, false when loaded and never stored</summary>
        internal string[] DisplayFlagColumns { get; set; } = Array.Empty<string>();

        // CONSTRUCTOR ************************************************************

        /// <summary>
        /// parameterized constructor that takes the table name and its key column as parameters.
        /// </summary>
        /// <param name="tableName">name of the table</param>
        /// <param name="keyColumn">INTEGER PRIMARY KEY column</param>
        internal DEMasterDetailTable(string tableName, string keyColumn)
        {
            TableName = tableName;
            KeyColumn = keyColumn;
        }

        // FUNCTIONS ************************************************************

        /// <summary>
        /// GetTables function is used to get the tables of a master-detail screen.
        /// </summary>
        /// <param name="masterDetail">screen</param>
        /// <returns>the master table, then its detail tables</returns>
        internal static DEMasterDetailTable[] GetTables(DEMasterDetails masterDetail)
        {
            return tableMap[masterDetail];
        }

        /// <summary>
        /// IsDisplayColumn function is used to tell a display column, which is never stored, from a stored one.
        /// </summary>
        /// <param name="columnName">column name</param>
        /// <returns>true, if the column is a display column</returns>
        internal bool IsDisplayColumn(string columnName)
        {
            return Array.IndexOf(DisplayNumberColumns, columnName) >= 0 || Array.IndexOf(DisplayFlagColumns, columnName) >= 0;
        }
    }
}

/*
 * Runs each remaining screen's business class through the save, read and delete cycle on a new
 * database. Most cases use DatabaseTest.SaveNew, which fills a new master row and one detail row
 * per value, the way a front end would. Most checks confirm that the generated master key lands in
 * the caller's row and on every detail row. Some screens differ: GroupSaleChannelMappBL saves a
 * row that sits in its own detail set, OrganizationBranchContactBL is keyed by ProcessParameters
 * instead of an ID, and SalesChannelBrandingBL adds detail rows under a master row that another
 * class saved.
 */
using System.Data;
using Bralerio.AppServices.BusinessLogic.VMGold;
using Bralerio.Shared;
using Bralerio.Shared.Report;
using Xunit;

namespace VMGold.Tests
{
    public class MasterDetailScreenTests : DatabaseTest
    {
        [Fact]
        public void BankBLSavesReadsAndDeletesABankWithItsBranches()
        {
            BankBL bankBL = new BankBL(DataLib);
            // SaveNew returns the master row, whose BankID the save has filled.
            object bankID = SaveNew(bankBL, "BankName", "City Bank", "BankBranch", "BranchName", "Fort", "Andheri")["BankID"];

            DataSet bankData = bankBL.GetDetailData(bankID);
            Assert.Equal(new object[] { "Fort", "Andheri" }, ColumnValues(bankData.Tables["BankBranch"], "BranchName"));
            // The branch rows read back come in the order they were added, and each carries the
            // new BankID.
            Assert.Equal(new object[] { bankID, bankID }, ColumnValues(bankData.Tables["BankBranch"], "BankID"));
            Assert.True(bankBL.DeleteMasterDetail(bankID));
            // After the delete, reading the master row by its key gives null.
            Assert.Null(bankBL.GetMasterRow(bankID));
        }

        [Fact]
        public void BankMasterBLListsTheBankAndReadsItsBranches()
        {
            BankMasterBL bankMasterBL = new BankMasterBL(DataLib);
            object bankID = SaveNew(bankMasterBL, "BankName", "Union Bank", "BankBranch", "BranchName", "Dadar", "Thane")["BankID"];

            // The key list holds only the one saved name, because each test starts from a new
            // database file.
            Assert.Equal(new object[] { "Union Bank" }, ColumnValues(bankMasterBL.GetMasterKeyData("BankName"), "BankName"));
            Assert.Equal(new object[] { "Dadar", "Thane" }, ColumnValues(bankMasterBL.GetDetailData(bankID).Tables["BankBranch"], "BranchName"));
        }

        [Fact]
        public void GroupSaleChannelMappBLSavesAMappingAddedToItsOwnTable()
        {
            GroupSaleChannelMappBL mappBL = new GroupSaleChannelMappBL(DataLib);
            // GetDetailData(null) gives an empty set, and the new row goes into its
            // GroupSaleChannelMapp table; that same row is also passed as the master row.
            DataSet mappData = mappBL.GetDetailData(null);
            DataRow mappRow = AddRow(mappData.Tables["GroupSaleChannelMapp"], "GroupID", 3, "SalesChannelID", 7);

            Assert.True(mappBL.SaveMasterDetail(mappRow, mappData));
            object mappID = mappRow["GroupSaleChannelMappID"];
            // Reading by the key written back into the row finds one mapping with both values, so
            // the row was inserted once and not twice.
            DataTable savedMapp = mappBL.GetDetailData(mappID).Tables["GroupSaleChannelMapp"];
            Assert.Equal(new object[] { 3 }, ColumnValues(savedMapp, "GroupID"));
            Assert.Equal(new object[] { 7 }, ColumnValues(savedMapp, "SalesChannelID"));
            Assert.True(mappBL.DeleteMasterDetail(mappID));
            // After the delete, reading by the old key gives an empty table, not null.
            Assert.Empty(mappBL.GetDetailData(mappID).Tables["GroupSaleChannelMapp"].Rows);
        }

        [Fact]
        public void OrganizationBranchBLSavesABranchWithItsContacts()
        {
            OrganizationBranchBL branchBL = new OrganizationBranchBL(DataLib);
            // The branch key column is OrgBranchID, and both contact rows take it.
            object branchID = SaveNew(branchBL, "BranchName", "Pune", "OrganizationBranchContact", "ContactName", "Asha", "Vikram")["OrgBranchID"];

            DataTable contacts = branchBL.GetDetailData(branchID).Tables["OrganizationBranchContact"];
            Assert.Equal(new object[] { "Asha", "Vikram" }, ColumnValues(contacts, "ContactName"));
            Assert.Equal(new object[] { branchID, branchID }, ColumnValues(contacts, "OrgBranchID"));
        }

        [Fact]
        public void OrganizationBranchContactBLSelectsAContactByProcessParameters()
        {
            object branchID = SaveNew(new OrganizationBranchBL(DataLib), "BranchName", "Pune", "OrganizationBranchContact", "ContactName", "Asha", "Vikram")["OrgBranchID"];
            OrganizationBranchContactBL contactBL = new OrganizationBranchContactBL(DataLib);
            // The contact is picked out by two column pairs, branch key and name, and GetMasterRow
            // and GetDetailData below both take this same set of pairs in place of a key.
            ProcessParameters vikram = new ProcessParameters { { "OrgBranchID", branchID }, { "ContactName", "Vikram" } };

            DataRow contactRow = contactBL.GetMasterRow(vikram);
            DataSet telephoneData = contactBL.GetDetailData(vikram);
            Assert.Equal("Vikram", contactRow["ContactName"]);
            // The telephone rows are added with no contact key; the save has to link them to the
            // contact row.
            AddRow(telephoneData.Tables["ContactTelephone"], "TelephoneNo", "020-1111");
            AddRow(telephoneData.Tables["ContactTelephone"], "TelephoneNo", "020-2222");
            Assert.True(contactBL.SaveMasterDetail(contactRow, telephoneData));

            DataSet savedData = contactBL.GetDetailData(vikram);
            // The set read back holds only this contact's row and both numbers, so the save linked
            // the telephones to it.
            Assert.Equal(new object[] { contactRow["ContactID"] }, ColumnValues(savedData.Tables["OrganizationBranchContact"], "ContactID"));
            Assert.Equal(new object[] { "020-1111", "020-2222" }, ColumnValues(savedData.Tables["ContactTelephone"], "TelephoneNo"));
            // A set of pairs that matches no contact gives null instead of throwing.
            Assert.Null(contactBL.GetMasterRow(new ProcessParameters { { "ContactName", "Nobody" } }));
            Assert.True(contactBL.DeleteMasterDetail(vikram));
            // Deleting by these pairs removes only the matching contact, and the other one stays
            // in the key list.
            Assert.Equal(new object[] { "Asha" }, ColumnValues(contactBL.GetMasterKeyData("ContactName"), "ContactName"));
        }

        [Fact]
        public void RelationshipManagerBLRenamesAManager()
        {
            RelationshipManagerBL managerBL = new RelationshipManagerBL(DataLib);
            object managerID = SaveNew(managerBL, "RMName", "Meera")["RMID"];

            DataRow managerRow = managerBL.GetMasterRow(managerID);
            managerRow["RMName"] = "Meera Iyer";
            // A rename passes the detail set read by key unchanged along with the edited master
            // row, even though it has no detail rows.
            Assert.True(managerBL.SaveMasterDetail(managerRow, managerBL.GetDetailData(managerID)));
            Assert.Equal(new object[] { "Meera Iyer" }, ColumnValues(managerBL.GetMasterKeyData("RMName"), "RMName"));
            Assert.True(managerBL.DeleteMasterDetail(managerID));
            // After the delete, the key list is empty.
            Assert.Empty(managerBL.GetMasterKeyData("RMName").Rows);
        }

        [Fact]
        public void SalesChannelBLSavesTelephonesAndFindsChannelsInItsLookUpView()
        {
            SalesChannelBL channelBL = new SalesChannelBL(DataLib);
            object retailID = SaveNew(channelBL, "SalesChannelName", "Retail", "SalesChannelTelephone", "TelephoneNo", "111", "222")["SalesChannelID"];
            SaveNew(channelBL, "SalesChannelName", "Online");

            Assert.Equal(new object[] { "111", "222" }, ColumnValues(channelBL.GetDetailData(retailID).Tables["SalesChannelTelephone"], "TelephoneNo"));
            // Filtering on one name returns only that channel's key.
            DataTable retailView = channelBL.GetLookUpViewData(new DBParameters { { "SalesChannelName", "Retail" } }).Tables["SalesChannel"];
            Assert.Equal(new object[] { retailID }, ColumnValues(retailView, "SalesChannelID"));
            // An empty set of pairs filters nothing and returns both channels.
            Assert.Equal(2, channelBL.GetLookUpViewData(new DBParameters()).Tables["SalesChannel"].Rows.Count);
            // A key paired with the other channel's name matches no row, so every pair must hold
            // at once.
            Assert.Empty(channelBL.GetLookUpViewData(new DBParameters { { "SalesChannelID", retailID }, { "SalesChannelName", "Online" } }).Tables["SalesChannel"].Rows);
        }

        [Fact]
        public void SalesChannelBrandingBLAddsBrandsToAChannel()
        {
            object channelID = SaveNew(new SalesChannelBL(DataLib), "SalesChannelName", "Retail")["SalesChannelID"];
            SalesChannelBrandingBL brandingBL = new SalesChannelBrandingBL(DataLib);

            // The set read by channel key already holds the channel row that SalesChannelBL saved,
            // and its Rows[0] is passed back as the master row, so this save only adds brands.
            DataSet brandingData = brandingBL.GetDetailData(channelID);
            AddRow(brandingData.Tables["SalesChannelBranding"], "BrandName", "Aurum");
            AddRow(brandingData.Tables["SalesChannelBranding"], "BrandName", "Navratna");
            Assert.True(brandingBL.SaveMasterDetail(brandingData.Tables["SalesChannel"].Rows[0], brandingData));

            DataSet savedData = brandingBL.GetDetailData(channelID);
            // The channel name is unchanged after the save, and both brands are read back in the
            // order added.
            Assert.Equal(new object[] { "Retail" }, ColumnValues(savedData.Tables["SalesChannel"], "SalesChannelName"));
            Assert.Equal(new object[] { "Aurum", "Navratna" }, ColumnValues(savedData.Tables["SalesChannelBranding"], "BrandName"));
        }
    }
}

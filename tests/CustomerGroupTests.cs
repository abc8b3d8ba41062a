/*
 * Runs the three customer group business classes, CustomerGroupBL, GroupBL and MemberBL, over a
 * group master row and its GroupMembers rows. For CustomerGroupBL it adds the residential, office,
 * festival and bank tables, whose rows are tied to a member by MemberRowIndex until the save gives
 * each member a MembID. The expected values of the derived columns (CheckResAddr, CheckOffAddr,
 * IsResiAddrComm, the same-as-head flags and Relation) come from comparing each member's address
 * IDs with the group's, the head's and the member's own, as traced below. Two CustomerGroupBL
 * tests fill a detail set built by MemberBL.GetDetailData, which carries all these tables.
 */
using System;
using System.Data;
using Bralerio.AppServices.BusinessLogic.VMGold;
using Bralerio.Shared;
using Xunit;

namespace VMGold.Tests
{
    public class CustomerGroupTests : DatabaseTest
    {
        [Fact]
        public void CustomerGroupBLDerivesRowIndexesRelationAndAddressFlags()
        {
            // The group class is paired with a detail set built by MemberBL; that set holds
            // GroupMembers and the four tables keyed by MemberRowIndex.
            CustomerGroupBL groupBL = new CustomerGroupBL(DataLib);
            DataRow groupRow = groupBL.GetMasterRow();
            DataSet groupData = new MemberBL(DataLib).GetDetailData();
            groupRow["GroupName"] = "Shah Family";
            // The group's own address IDs, 10 and 20, are what CheckResAddr and CheckOffAddr
            // compare each member against.
            groupRow["ResiAddrID"] = 10;
            groupRow["OffiAddrID"] = 20;
            DataTable members = groupData.Tables["GroupMembers"];
            // MemberRowIndex ties the contact, festival and bank rows below to a member, because
            // no member has a MembID before the save.
            AddRow(members, "MemberRowIndex", 1, "MemberName", "Anil", "Relation", "Father", "IsGroupHead", true, "ResiAddrID", 11, "OffiAddrID", 20, "CommAddrID", 11);
            AddRow(members, "MemberRowIndex", 2, "MemberName", "Sunita", "Relation", "Wife", "IsGroupHead", false, "ResiAddrID", 11, "OffiAddrID", 30, "CommAddrID", 30);
            AddRow(members, "MemberRowIndex", 3, "MemberName", "Rohan", "Relation", "Son", "IsGroupHead", false, "ResiAddrID", 10, "CommAddrID", 10);
            AddRow(groupData.Tables["ResidentialContactData"], "MemberRowIndex", 2, "Address", "12 MG Road", "City", "Mumbai");
            AddRow(groupData.Tables["OfficeContactData"], "MemberRowIndex", 1, "Address", "Fort", "City", "Mumbai");
            AddRow(groupData.Tables["FestivalData"], "MemberRowIndex", 3, "Festival", "Diwali", "FestivalDate", new DateTime(2026, 11, 8));
            AddRow(groupData.Tables["BankDetailData"], "MemberRowIndex", 2, "BankID", 1, "AccountNo", "001");
            Assert.True(groupBL.SaveMasterDetail(groupRow, groupData));

            DataSet savedData = groupBL.GetDetailData(groupRow["GroupID"]);
            DataTable savedMembers = savedData.Tables["GroupMembers"];
            // Indexes come back as given, and the head's Relation is stored as Self whatever was
            // typed, while the other members keep their own.
            Assert.Equal(new object[] { 1, 2, 3 }, ColumnValues(savedMembers, "MemberRowIndex"));
            Assert.Equal(new object[] { "Self", "Wife", "Son" }, ColumnValues(savedMembers, "Relation"));
            // Traced from the data: the third member's residence 10 equals the group's, which
            // gives 0; the second member's 11 equals the head's, which gives 1; the head's 11
            // differs from the group's 10, which gives 2.
            Assert.Equal(new object[] { 2, 1, 0 }, ColumnValues(savedMembers, "CheckResAddr"));
            // The head's office 20 equals the group's, which gives 0; the second member's 30
            // matches neither the group's nor the head's, which gives 2; the third member has no
            // OffiAddrID, so the column stays DBNull.
            Assert.Equal(new object[] { 0, 2, DBNull.Value }, ColumnValues(savedMembers, "CheckOffAddr"));
            // True where CommAddrID equals the member's own ResiAddrID: 11 and 11, then 11 and 30,
            // then 10 and 10.
            Assert.Equal(new object[] { true, false, true }, ColumnValues(savedMembers, "IsResiAddrComm"));
            // Each child row comes back under the index of the member it was added for, so the
            // link survives the save through MembID.
            Assert.Equal(new object[] { 2 }, ColumnValues(savedData.Tables["ResidentialContactData"], "MemberRowIndex"));
            Assert.Equal(new object[] { 1 }, ColumnValues(savedData.Tables["OfficeContactData"], "MemberRowIndex"));
            Assert.Equal(new object[] { 3 }, ColumnValues(savedData.Tables["FestivalData"], "MemberRowIndex"));
            // The festival date is read back as a DateTime equal to the one written.
            Assert.Equal(new object[] { new DateTime(2026, 11, 8) }, ColumnValues(savedData.Tables["FestivalData"], "FestivalDate"));
            Assert.Equal(new object[] { 2 }, ColumnValues(savedData.Tables["BankDetailData"], "MemberRowIndex"));
            // Rows read back are Unchanged, so a set read this way can be edited and saved again
            // as a baseline.
            Assert.Equal(DataRowState.Unchanged, savedMembers.Rows[0].RowState);
        }

        [Fact]
        public void GroupBLSavesMembersAndFindsGroupsInItsLookUpView()
        {
            GroupBL groupBL = new GroupBL(DataLib);
            // SaveNew adds two members to the first group and none to the second.
            object groupID = SaveNew(groupBL, "GroupName", "Shah Family", "GroupMembers", "MemberName", "Anil", "Sunita")["GroupID"];
            SaveNew(groupBL, "GroupName", "Mehta Family");

            Assert.Equal(new object[] { "Anil", "Sunita" }, ColumnValues(groupBL.GetDetailData(groupID).Tables["GroupMembers"], "MemberName"));
            // The lookup view filtered by name returns only the first group's key.
            DataTable groupView = groupBL.GetLookUpViewData(new DBParameters { { "GroupName", "Shah Family" } }).Tables["CustomerGroup"];
            Assert.Equal(new object[] { groupID }, ColumnValues(groupView, "GroupID"));
            Assert.True(groupBL.DeleteMasterDetail(groupID));
            // Deleting the group also removes its members, and only the second group stays in the
            // key list.
            Assert.Empty(groupBL.GetDetailData(groupID).Tables["GroupMembers"].Rows);
            Assert.Equal(new object[] { "Mehta Family" }, ColumnValues(groupBL.GetMasterKeyData("GroupName"), "GroupName"));
        }

        [Fact]
        public void MemberBLMarksAddressesSharedWithTheGroupHead()
        {
            MemberBL memberBL = new MemberBL(DataLib);
            DataRow groupRow = memberBL.GetMasterRow();
            DataSet memberData = memberBL.GetDetailData();
            groupRow["GroupName"] = "Shah Family";
            DataTable members = memberData.Tables["GroupMembers"];
            // The head has residence 11 and office 21; the second member shares only the residence
            // and the third shares only the office.
            AddRow(members, "MemberName", "Anil", "IsGroupHead", true, "ResiAddrID", 11, "OffiAddrID", 21);
            AddRow(members, "MemberName", "Sunita", "IsGroupHead", false, "ResiAddrID", 11, "OffiAddrID", 22);
            AddRow(members, "MemberName", "Rohan", "IsGroupHead", false, "ResiAddrID", 12, "OffiAddrID", 21);
            Assert.True(memberBL.SaveMasterDetail(groupRow, memberData));

            DataTable savedMembers = memberBL.GetDetailData(groupRow["GroupID"]).Tables["GroupMembers"];
            // The flags mark a shared ID only on non-head members; the head's own row is false in
            // both columns, even though its IDs match themselves.
            Assert.Equal(new object[] { false, true, false }, ColumnValues(savedMembers, "ResiSameAsGrouHead"));
            Assert.Equal(new object[] { false, false, true }, ColumnValues(savedMembers, "OffiSameAsGrouHead"));
            // With no Relation given, the head gets Self and the others stay DBNull.
            Assert.Equal(new object[] { "Self", DBNull.Value, DBNull.Value }, ColumnValues(savedMembers, "Relation"));
        }

        [Fact]
        public void IsResiAddrCommComparesWithTheMembersOwnResidentialAddress()
        {
            GroupBL groupBL = new GroupBL(DataLib);
            DataRow groupRow = groupBL.GetMasterRow();
            DataSet groupData = groupBL.GetDetailData();
            groupRow["GroupName"] = "Shah Family";
            AddRow(groupData.Tables["GroupMembers"], "MemberName", "Anil", "IsGroupHead", true, "ResiAddrID", 5, "CommAddrID", 5);
            // The second member has no ResiAddrID, but its CommAddrID equals the head's residence,
            // 5.
            AddRow(groupData.Tables["GroupMembers"], "MemberName", "Sunita", "IsGroupHead", false, "CommAddrID", 5);
            groupBL.SaveMasterDetail(groupRow, groupData);

            // Both CustomerGroupBL and MemberBL read false for that member, so neither one
            // compares CommAddrID with the head's address.
            Assert.Equal(new object[] { true, false }, ColumnValues(new CustomerGroupBL(DataLib).GetDetailData(groupRow["GroupID"]).Tables["GroupMembers"], "IsResiAddrComm"));
            Assert.Equal(new object[] { true, false }, ColumnValues(new MemberBL(DataLib).GetDetailData(groupRow["GroupID"]).Tables["GroupMembers"], "IsResiAddrComm"));
        }

        [Fact]
        public void NewRowsUnderMembersTakeTheMembIDOfTheMemberWithTheirRowIndex()
        {
            CustomerGroupBL groupBL = new CustomerGroupBL(DataLib);
            DataRow groupRow = groupBL.GetMasterRow();
            DataSet groupData = new MemberBL(DataLib).GetDetailData();
            groupRow["GroupName"] = "Shah Family";
            DataRow anil = AddRow(groupData.Tables["GroupMembers"], "MemberRowIndex", 1, "MemberName", "Anil", "IsGroupHead", true);
            DataRow sunita = AddRow(groupData.Tables["GroupMembers"], "MemberRowIndex", 2, "MemberName", "Sunita", "IsGroupHead", false);
            // Festival rows are added in the reverse order of their members, so pairing them by
            // position would link them wrongly.
            DataRow holi = AddRow(groupData.Tables["FestivalData"], "MemberRowIndex", 2, "Festival", "Holi");
            DataRow diwali = AddRow(groupData.Tables["FestivalData"], "MemberRowIndex", 1, "Festival", "Diwali");
            groupBL.SaveMasterDetail(groupRow, groupData);
            // After the save, each festival row holds the MembID of the member with the same
            // index, written into the caller's own rows.
            Assert.Equal(sunita["MembID"], holi["MembID"]);
            Assert.Equal(anil["MembID"], diwali["MembID"]);

            // A new member added to the saved group links by the index it is given beside the read ones.
            DataSet savedData = groupBL.GetDetailData(groupRow["GroupID"]);
            // Index 3 is chosen beside the indexes 1 and 2 that the rows read back carry.
            AddRow(savedData.Tables["GroupMembers"], "MemberRowIndex", 3, "MemberName", "Rohan", "IsGroupHead", false);
            AddRow(savedData.Tables["BankDetailData"], "MemberRowIndex", 3, "AccountNo", "003");
            AddRow(savedData.Tables["BankDetailData"], "MemberRowIndex", 1, "AccountNo", "001");
            groupBL.SaveMasterDetail(groupBL.GetMasterRow(groupRow["GroupID"]), savedData);
            // The bank rows come back in the order they were added, each with the index it was
            // given.
            Assert.Equal(new object[] { 3, 1 }, ColumnValues(groupBL.GetDetailData(groupRow["GroupID"]).Tables["BankDetailData"], "MemberRowIndex"));

            // A save that fails part way writes nothing: a new row with neither MembID nor index cannot be linked.
            DataSet failingData = groupBL.GetDetailData(groupRow["GroupID"]);
            // The first member's rename is staged together with an office contact that has neither
            // MembID nor MemberRowIndex; the save throws and the name read back is still the old
            // one, so the member update was undone along with the rest.
            failingData.Tables["GroupMembers"].Rows[0]["MemberName"] = "Anil Shah";
            AddRow(failingData.Tables["OfficeContactData"], "Address", "Fort");
            Assert.ThrowsAny<Exception>(() => groupBL.SaveMasterDetail(groupBL.GetMasterRow(groupRow["GroupID"]), failingData));
            Assert.Equal("Anil", groupBL.GetDetailData(groupRow["GroupID"]).Tables["GroupMembers"].Rows[0]["MemberName"]);
        }
    }
}

/*
 * Runs the area screen's business class against a new database from DatabaseTest: it fills a new
 * master row and an empty detail set, saves them, reads them back by key, changes them, and
 * deletes them, and it checks that a save with no name fails without writing anything. The later
 * reads depend on the save writing the generated AreaID back into the caller's master row and onto
 * each new sub-area row.
 */
using System;
using System.Data;
using System.Linq;
using Bralerio.AppServices.BusinessLogic.VMGold;
using Xunit;

namespace VMGold.Tests
{
    public class AreaBLTests : DatabaseTest
    {
        [Fact]
        public void SavesReadsChangesAndDeletesAnAreaWithItsSubAreas()
        {
            // With no key, GetMasterRow gives a detached row and GetDetailData gives a set whose
            // Area and SubArea tables are empty, and a new record starts from these two.
            AreaBL areaBL = new AreaBL(DataLib);
            DataRow areaRow = areaBL.GetMasterRow();
            DataSet subAreaData = areaBL.GetDetailData();
            Assert.Equal(DataRowState.Detached, areaRow.RowState);
            Assert.Empty(subAreaData.Tables["Area"].Rows);
            Assert.Empty(subAreaData.Tables["SubArea"].Rows);

            areaRow["AreaName"] = "North";
            // The two leading columns are passed as null and only the third, the sub-area name, is
            // set; the save fills the area link, as the AreaID check below shows.
            subAreaData.Tables["SubArea"].Rows.Add(null, null, "Hill Road");
            subAreaData.Tables["SubArea"].Rows.Add(null, null, "Lake Side");
            Assert.True(areaBL.SaveMasterDetail(areaRow, subAreaData));
            // A second area is saved so that the key list below has two rows to order.
            DataRow eastRow = areaBL.GetMasterRow();
            eastRow["AreaName"] = "East";
            areaBL.SaveMasterDetail(eastRow, areaBL.GetDetailData());

            DataTable keyData = areaBL.GetMasterKeyData("AreaName");
            // East was saved second but comes first, so the key list is not in insertion order.
            Assert.Equal(new object[] { "East", "North" }, new[] { keyData.Rows[0]["AreaName"], keyData.Rows[1]["AreaName"] });
            object areaID = areaRow["AreaID"];
            // The key is Int32 because DataLib.OpenConnection maps INTEGER columns to Int32.
            Assert.IsType<int>(areaID);
            Assert.Equal("North", areaBL.GetMasterRow(areaID)["AreaName"]);

            DataSet savedData = areaBL.GetDetailData(areaID);
            Assert.Equal("North", savedData.Tables["Area"].Rows[0]["AreaName"]);
            DataTable subAreas = savedData.Tables["SubArea"];
            Assert.Equal(2, subAreas.Rows.Count);
            Assert.All(subAreas.Rows.Cast<DataRow>(), row => Assert.Equal(areaID, row["AreaID"]));

            // One sub-area is edited and the other is marked deleted in the set that was read, so
            // this save must apply both the update and the deletion from the row states.
            subAreas.Rows[0]["SubAreaName"] = "Hill Road East";
            subAreas.Rows[1].Delete();
            areaBL.SaveMasterDetail(areaBL.GetMasterRow(areaID), savedData);
            subAreas = areaBL.GetDetailData(areaID).Tables["SubArea"];
            Assert.Equal("Hill Road East", Assert.Single(subAreas.Rows.Cast<DataRow>())["SubAreaName"]);

            // Deleting the area also removes its sub-areas, which leaves only East in the key
            // list.
            Assert.True(areaBL.DeleteMasterDetail(areaID));
            Assert.Null(areaBL.GetMasterRow(areaID));
            Assert.Empty(areaBL.GetDetailData(areaID).Tables["SubArea"].Rows);
            Assert.Single(areaBL.GetMasterKeyData("AreaName").Rows);
        }

        [Fact]
        public void SaveWithoutANameThrowsNamingTheFieldAndWritesNothing()
        {
            AreaBL areaBL = new AreaBL(DataLib);
            DataSet subAreaData = areaBL.GetDetailData();
            subAreaData.Tables["SubArea"].Rows.Add(null, null, "Hill Road");

            // The master row has no AreaName, so the message must name that column, and the empty
            // key list shows that the sub-area row was not written either.
            Exception exception = Assert.ThrowsAny<Exception>(() => areaBL.SaveMasterDetail(areaBL.GetMasterRow(), subAreaData));

            Assert.Contains("AreaName", exception.Message);
            Assert.Empty(areaBL.GetMasterKeyData("AreaID").Rows);
        }

        [Fact]
        public void DeletingAKeyThatIsNotThereReturnsFalse()
        {
            // No area has key 999 in a new database, so the delete returns false instead of
            // throwing.
            Assert.False(new AreaBL(DataLib).DeleteMasterDetail(999));
        }
    }
}

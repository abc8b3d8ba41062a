/*
 * Handles customer groups at the business-logic level: each public method builds a fresh extended
 * master-detail DAL through CreateDALInstance, passes the call through and rethrows any failure
 * unchanged. GetMasterRow() keeps one template row in customerGroupNewRow; the first call asks the
 * DAL for it, and later calls create a new detached row from that row's table. GetDetailData is
 * the one method with logic of its own. For an Int32 group ID it numbers the members, copies each
 * member's number onto its contact, festival and bank rows, and classifies each member's
 * residential and office addresses against the group's and the group head's before accepting those
 * edits.
 */
using System;
using System.Data;
using Bralerio.Shared;
using Bralerio.Shared.DataAccess;
using Bralerio.AppServices.DataAccess.IDAL.VMGold;

namespace Bralerio.AppServices.BusinessLogic.VMGold
{
    public class CustomerGroupBL
    {
        // CONSTANT **************************************
        private const int GROUP = 0;
        /// <summary>
        /// Codes written to a member's CheckResAddr and CheckOffAddr in GetDetailData: GROUP when
        /// the address is the group's own, GROUP_HEAD when it is the group head's, NONE otherwise.
        /// </summary>
        private const int GROUP_HEAD = 1;
        private const int NONE = 2;

        // PRIVATE MEMBER VARIABLES ***********************************************

        private DataLib dataLibrary = null;
        /// <summary>
        /// Template for new rows, set on the first GetMasterRow() call and replaced on each later
        /// call, so every new row shares the first row's table schema.
        /// </summary>
        private DataRow customerGroupNewRow = null;

        // CONSTRUCTOR ************************************************************

        /// <summary>
        /// parameterized constructor that takes data library as parameter.
        /// </summary>
        /// <param name="dataLib">DataLib object</param>
        public CustomerGroupBL(DataLib dataLib)
        {
            // Kept for CreateDALInstance, which passes it to every factory it builds.
            dataLibrary = dataLib;
        }

        // FUNCTIONS ************************************************************

        /// <summary>
        /// GetMasterKeyData function is used to get datatable containing master key column data.
        /// </summary>
        /// <returns>datatable containing master key column data</returns>
        public DataTable GetMasterKeyData(string sortColumn)
        {
            IDEMasterDetailDALExtended deMasterDetailDAL = null;

            try
            {
                deMasterDetailDAL = CreateDALInstance();
                return deMasterDetailDAL.GetMasterKeyData(sortColumn);
            }
            catch
            {
                throw;
            }
            finally
            {
                deMasterDetailDAL = null;
            }
        }

        /// <summary>
        /// GetMasterRow function is used to GetMasterRow of selected(by id) customer group
        /// </summary>
        /// <param name="groupID">primary key of customer group</param>
        /// <returns>customer group row containing data</returns>
        public DataRow GetMasterRow(object groupID)
        {
            IDEMasterDetailDALExtended deMasterDetailDAL = null;   // Reference to an abstarct deMasterDetail DAL 
            try
            {
                deMasterDetailDAL = CreateDALInstance();
                return deMasterDetailDAL.GetMasterRow(groupID);
            }
            catch
            {
                throw;
            }
            finally
            {
                deMasterDetailDAL = null;
            }
        }

        /// <summary>
        /// GetMasterRow function is used to create new customer group row.
        /// </summary>
        /// <returns>new customer group row</returns>
        public DataRow GetMasterRow()
        {
            IDEMasterDetailDALExtended deMasterDetailDAL = null;   // Reference to an abstarct deMasterDetail DAL 

            DataTable table = null;
            try
            {
                // On the first call the DAL's GetMasterRow(null) supplies the row. Later calls use
                // NewRow on that row's table, which creates a detached row with the same columns
                // without another DAL call; the row is not added to the table.
                if (customerGroupNewRow == null)
                {
                    deMasterDetailDAL = CreateDALInstance();
                    customerGroupNewRow = deMasterDetailDAL.GetMasterRow(null);
                }
                else
                {
                    table = customerGroupNewRow.Table;
                    customerGroupNewRow = table.NewRow();
                }

                return customerGroupNewRow;
            }
            catch
            {
                throw;
            }
            finally
            {
                deMasterDetailDAL = null;
            }
        }

        /// <summary>
        /// GetDetailData function is used to GetDetaildata of selected(by id) customerGroup .
        /// </summary>
        /// <param name="objectID">primary key of customerGroup</param>
        /// <returns>dataset(customerGroup master & customerGroup members ) containing data</returns>
        public DataSet GetDetailData(object objectID)
        {
            IDEMasterDetailDALExtended deMasterDetailDAL = null;
            DataSet detailDataSet = null;

            DataTable membersTable;
            DataTable resContactDataTable;
            DataTable offContactDataTable;
            DataTable festivalDataTable;
            DataTable bankDetailDataTable;

            DataRow marriedMemberRow;
            DataRow[] marriedRowsCollection;
            // The group head's address IDs, read from the member flagged IsGroupHead; they stay 0
            // unless exactly one member is flagged.
            int headResAddrID = 0;
            int headOffAddrID = 0;
            int spouseOffAddrID = 0;
            int spouseResAddrID = 0;
            // Running number given to members in table order, starting at 1.
            int memberRowIndex = 1;
            int rowMembID = 0;
            bool isGroupHead = false;

            DataRow masterRow;

            // The group's own address IDs from its master row; they stay 0 if the DAL returns no
            // master row.
            int headResAddrID1 = 0;
            int headOffAddrID1 = 0;

            try
            {
                deMasterDetailDAL = CreateDALInstance();
                // The DAL's dataset is returned as it is whenever objectID is not a boxed Int32.
                detailDataSet = deMasterDetailDAL.GetDetailData(objectID);

                // A null objectID throws NullReferenceException here, after the DAL call. Only
                // Int32 IDs are processed; a long or string key goes straight to the return.
                if (objectID.GetType() == typeof(Int32))
                {
                    masterRow = deMasterDetailDAL.GetMasterRow(objectID);

                    if (masterRow != null)
                    {
                        headResAddrID1 = Convert.ToInt32(DBLibrary.IsNull(masterRow["ResiAddrID"], typeof(Int32)));
                        headOffAddrID1 = Convert.ToInt32(DBLibrary.IsNull(masterRow["OffiAddrID"], typeof(Int32)));
                    }

                    // The dataset must hold these five tables under these names for the code below
                    // to run.
                    membersTable = detailDataSet.Tables["GroupMembers"];
                    resContactDataTable = detailDataSet.Tables["ResidentialContactData"];
                    offContactDataTable = detailDataSet.Tables["OfficeContactData"];
                    festivalDataTable = detailDataSet.Tables["FestivalData"];
                    bankDetailDataTable = detailDataSet.Tables["BankDetailData"];

                    if (membersTable.Rows.Count > 0)
                    {
                        // Relation is set to "Self" on the head only when exactly one member is
                        // flagged. With no flagged member or several, no head addresses are taken
                        // and no row is changed.
                        marriedRowsCollection = membersTable.Select("IsGroupHead = true");
                        if (marriedRowsCollection.Length == 1)
                        {
                            marriedMemberRow = marriedRowsCollection[0];
                            headResAddrID = Convert.ToInt32(DBLibrary.IsNull(marriedMemberRow["ResiAddrID"], typeof(Int32)));
                            headOffAddrID = Convert.ToInt32(DBLibrary.IsNull(marriedMemberRow["OffiAddrID"], typeof(Int32)));
                            marriedMemberRow["Relation"] = "Self";
                        }

                    }

                    foreach (DataRow row in membersTable.Rows)
                    {
                        rowMembID = Convert.ToInt32(row["MembID"]);
                        // Example: members with MembID 17 and 42, in that order, get
                        // MemberRowIndex 1 and 2, and every contact, festival or bank row with
                        // MembID 42 then gets 2. This links child rows to members by position
                        // instead of by ID.
                        row["MemberRowIndex"] = memberRowIndex++;

                        foreach (DataRow dataRow in resContactDataTable.Select("MembID = " + rowMembID))
                        {
                            dataRow["MemberRowIndex"] = row["MemberRowIndex"];
                        }
                        foreach (DataRow dataRow in offContactDataTable.Select("MembID = " + rowMembID))
                        {
                            dataRow["MemberRowIndex"] = row["MemberRowIndex"];
                        }

                        foreach (DataRow dataRow in festivalDataTable.Select("MembID = " + rowMembID))
                        {
                            dataRow["MemberRowIndex"] = row["MemberRowIndex"];
                        }

                        foreach (DataRow dataRow in bankDetailDataTable.Select("MembID = " + rowMembID))
                        {
                            dataRow["MemberRowIndex"] = row["MemberRowIndex"];
                        }

                        isGroupHead = Convert.ToBoolean(row["IsGroupHead"]);

                        // Computed before the DBNull check, so the CommAddrID comparison below
                        // also uses it when ResiAddrID is null.
                        spouseResAddrID = Convert.ToInt32(DBLibrary.IsNull(row["ResiAddrID"], typeof(Int32)));
                        // Members with no residential address keep whatever CheckResAddr the DAL
                        // gave them.
                        if (row["ResiAddrID"] != System.DBNull.Value)
                        {
                            // The group match is tested first, so it wins over a head match. With
                            // group address 10 and head address 20, a member at 10 gets GROUP (0),
                            // another member at 20 gets GROUP_HEAD (1), the head itself at 20 gets
                            // NONE (2), and a member at 30 gets NONE.
                            if (spouseResAddrID == headResAddrID1)
                            {
                                row["CheckResAddr"] = GROUP;
                            }
                            else if (spouseResAddrID == headResAddrID && !isGroupHead)
                            {
                                row["CheckResAddr"] = GROUP_HEAD;
                            }
                            else
                            {
                                row["CheckResAddr"] = NONE;
                            }

                        }

                        // Applies the same rules as the residential address, against
                        // headOffAddrID1 and headOffAddrID; a null office address leaves
                        // CheckOffAddr as the DAL set it.
                        if (row["OffiAddrID"] != System.DBNull.Value)
                        {
                            spouseOffAddrID = Convert.ToInt32(row["OffiAddrID"]);
                            if (spouseOffAddrID == headOffAddrID1)
                            {
                                row["CheckOffAddr"] = GROUP;
                            }
                            else if (spouseOffAddrID == headOffAddrID && !isGroupHead)
                            {
                                row["CheckOffAddr"] = GROUP_HEAD;
                            }
                            else
                            {
                                row["CheckOffAddr"] = NONE;
                            }
                        }

                        // IsResiAddrComm is only ever set to true here, when the communication
                        // address equals the residential one; otherwise the DAL's value stays.
                        if (row["CommAddrID"] != System.DBNull.Value)
                        {
                            if (Convert.ToInt32(row["CommAddrID"]) == spouseResAddrID)
                            { 
                                row["IsResiAddrComm"] = true;
                            }
                        }
                    }

                    // AcceptChanges makes the computed indexes, codes and Relation the rows'
                    // original values. The rows then show as Unchanged, so a later save does not
                    // pick up these edits as pending changes.
                    membersTable.AcceptChanges();
                    resContactDataTable.AcceptChanges();
                    offContactDataTable.AcceptChanges();
                    festivalDataTable.AcceptChanges();
                    bankDetailDataTable.AcceptChanges();
                }

            }
            catch
            {
                throw;
            }
            finally 
            {
                deMasterDetailDAL = null;
            
            }
            // Reached only when the try block completes; an exception from any step is rethrown
            // instead.
            return detailDataSet;
        }

        /// <summary>
        /// SaveMasterDetail function is used to add a record for customerGroup master and customerGroup members
        /// </summary>
        /// <param name="customerGroupRow">datarow containing customerGroup detail</param>
        /// <param name="groupMembersData">dataset containing customerGroup members detail</param>
        /// <returns>true , if added successfully</returns>
        public bool SaveMasterDetail(DataRow customerGroupRow, DataSet groupMembersData)
        {
            IDEMasterDetailDALExtended deMasterDetailDAL = null;   // Reference to an abstarct deMasterDetail DAL 
            try
            {
                deMasterDetailDAL = CreateDALInstance();
                return deMasterDetailDAL.SaveMasterDetail(customerGroupRow, groupMembersData);
            }
            catch
            {
                throw;
            }
            finally
            {
                deMasterDetailDAL = null;
            }
        }

        /// <summary>
        /// DeleteMasterDetail function is used to delete a record for the selected customerGroup from customerGroup table
        /// </summary>
        /// <param name="groupID">primary key of customerGroup table</param>
        /// <returns>true , if deleted sucessfully</returns>
        public bool DeleteMasterDetail(object groupID)
        {
            IDEMasterDetailDALExtended deMasterDetailDAL = null;   // Reference to an abstarct deMasterDetail DAL 
            try
            {
                deMasterDetailDAL = CreateDALInstance();
                return deMasterDetailDAL.DeleteMasterDetail(groupID);
            }
            catch
            {
                throw;
            }
            finally
            {
                deMasterDetailDAL = null;
            }
        }

        /// <summary>
        /// CreateDALInstance function is used to get an instance of IDEMasterDetailDALExtended.
        /// </summary>
        /// <returns>an instance of IDEMasterDetailDALExtended</returns>
        private IDEMasterDetailDALExtended CreateDALInstance()
        {
            IDEMasterDetailDALExtended deMasterDetailDAL = null;   // Reference to an abstarct deMasterDetail DAL 
            Bralerio.AppServices.DataAccess.DALFactory.VMGold.DEMasterDetailDALFactory deMasterDetailDALFactory = null;
            try
            {
                // A new factory and a new DAL are built on every call, all sharing the DataLib
                // given to the constructor; the DAL is requested for
                // DEMasterDetails.CustomerGroup.
                deMasterDetailDALFactory = new Bralerio.AppServices.DataAccess.DALFactory.VMGold.DEMasterDetailDALFactory(dataLibrary);
                if (deMasterDetailDAL == null)
                {
                    deMasterDetailDAL = deMasterDetailDALFactory.GetDEMasterDetailDALExtended(Bralerio.Shared.VMGold.DEMasterDetails.CustomerGroup);
                }
            }
            catch
            {
                throw;
            }
            return deMasterDetailDAL;
        }
    }
}

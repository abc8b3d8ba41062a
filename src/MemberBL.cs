/*
 * Business logic for group members, backed by a master-detail accessor for
 * DEMasterDetails.GroupMemberProcess. Most methods forward to a fresh accessor and return its
 * result. GetDetailData also processes the loaded set. It numbers each member row with
 * MemberRowIndex and copies that number to the member's residential, office, festival and bank
 * rows. It flags members whose addresses match the group head's, and marks whether a member's
 * communication address is its residential one. Finally it accepts all changes, so these derived
 * values load as original data. The parameterless GetMasterRow caches a blank row and clones its
 * schema on later calls.
 */
using System;
using System.Data;
using Bralerio.Shared.DataAccess;
using Bralerio.AppServices.DataAccess.IDAL.VMGold;
using Bralerio.AppServices.DataAccess.DALFactory.VMGold;

using Bralerio.Shared.VMGold;

namespace Bralerio.AppServices.BusinessLogic.VMGold
{
    public class MemberBL
    {
        /// <summary>
        /// Blank member row cached by the first parameterless GetMasterRow call; its table is
        /// reused for later new rows.
        /// </summary>
        DataRow memberNewRow = null;
        DataLib dataLibrary = null;

        public MemberBL(DataLib dataLib)
        {
            dataLibrary = dataLib;
        }
        /// <summary>
        /// Returns the member key list ordered by sortColumn as the accessor applies it.
        /// </summary>
        public DataTable GetMasterKeyData(string sortColumn)
        {
            IDEMasterDetailDALExtended dalInstance = null;
            try
            {
                dalInstance = CreateDALInstance();
                return dalInstance.GetMasterKeyData(sortColumn);
            }
            catch
            {
                throw;
            }
            finally
            {
                dalInstance = null;
            }
        }

        public DataRow GetMasterRow(object memberID)
        {
            IDEMasterDetailDALExtended dalInstance = null;
            try
            {
                dalInstance = CreateDALInstance();
                return dalInstance.GetMasterRow(memberID);
            }
            catch
            {
                throw;
            }
            finally
            {
                dalInstance = null;
            }
        }

        /// <summary>
        /// The first call gets a blank row from the accessor via GetMasterRow(null). Each later
        /// call returns a new row from NewRow() on that same table, so every row is distinct but
        /// shares the schema. The new row is not added to the table's Rows.
        /// </summary>
        public DataRow GetMasterRow()
        {
            DataTable tblMember = null;
            IDEMasterDetailDALExtended dalInstance = null;

            try
            {
                if (memberNewRow == null)
                {
                    dalInstance = CreateDALInstance();
                    memberNewRow = dalInstance.GetMasterRow(null);
                }
                else
                {
                    tblMember = memberNewRow.Table;
                    memberNewRow = tblMember.NewRow();
                }

                return memberNewRow;
            }
            catch
            {
                throw;
            }
            finally
            {
                dalInstance = null;
            }
        }

        /// <summary>
        /// Loads the member set and derives display columns. The set must contain the tables
        /// GroupMembers, ResidentialContactData, OfficeContactData, FestivalData and
        /// BankDetailData. Each table needs MembID and MemberRowIndex columns, and GroupMembers
        /// also needs the address and flag columns used below. A missing table comes back from
        /// Tables[name] as null and makes the later code throw.
        /// </summary>
        public DataSet GetDetailData(object memberID)
        {
            IDEMasterDetailDALExtended dalInstance = null;
            DataSet dsMemberData = null;

            DataTable tblMember = null;
            DataTable tblResidentialContact = null;
            DataTable tblOfficeContact = null;
            DataTable tblFestival = null;
            DataTable tblMemberBankDetail = null;
            DataRow drCurrentRow = null;
            DataRow[] drLookUp = null;

            // Both head address IDs stay 0 unless exactly one group head is found, so with no head
            // or several heads, members are compared against 0.
            int grpHeadResiAddrID = 0;
            int grpHeadOffiAddrID = 0;
            int currentResiAddrID = 0;
            // Row numbering starts at 1, so the first member row gets index 1.
            int currentMemberProcessRowIndex = 1;
            int currentMemberID = 0;

            bool isGroupHead = false;
            try
            {
                dalInstance = CreateDALInstance();
                dsMemberData = dalInstance.GetDetailData(memberID);
                tblMember = dsMemberData.Tables["GroupMembers"];
                tblResidentialContact = dsMemberData.Tables["ResidentialContactData"];
                tblOfficeContact = dsMemberData.Tables["OfficeContactData"];
                tblFestival = dsMemberData.Tables["FestivalData"];
                tblMemberBankDetail = dsMemberData.Tables["BankDetailData"];

                if (tblMember.Rows.Count > 0)
                {
                    // Head addresses are read only when exactly one row has IsGroupHead true; that
                    // row's Relation is then set to "Self". With zero or several head rows, no
                    // Relation is changed here.
                    drLookUp = tblMember.Select("IsGroupHead = true");

                    if (drLookUp.Length == 1)
                    {
                        drCurrentRow = drLookUp[0];
                        grpHeadResiAddrID = Convert.ToInt32(Shared.DBLibrary.IsNull(drCurrentRow["ResiAddrID"], typeof(Int32)));
                        grpHeadOffiAddrID = Convert.ToInt32(Shared.DBLibrary.IsNull(drCurrentRow["OffiAddrID"], typeof(Int32)));
                        drCurrentRow["Relation"] = "Self";
                    }
                }

                // Members are numbered in table order. For example, three members get 1, 2 and 3.
                // If MembID 42 gets index 2, every residential, office, festival and bank row with
                // MembID 42 is set to 2 as well. The child rows are then linked to their member by
                // position as well as by ID. The Select filter is built from an int, so it is
                // always a plain numeric comparison.
                foreach (DataRow mdr in tblMember.Rows)
                {
                    currentMemberID = Convert.ToInt32(mdr["MembID"]);
                    // The post-increment stores the current number and then advances it for the
                    // next member.
                    mdr["MemberRowIndex"] = currentMemberProcessRowIndex++;

                    foreach (DataRow rdr in tblResidentialContact.Select("MembID = " + currentMemberID))
                    {
                        rdr["MemberRowIndex"] = mdr["MemberRowIndex"];
                    }

                    foreach (DataRow odr in tblOfficeContact.Select("MembID = " + currentMemberID))
                    {
                        odr["MemberRowIndex"] = mdr["MemberRowIndex"];
                    }

                    foreach (DataRow fdr in tblFestival.Select("MembID = " + currentMemberID))
                    {
                        fdr["MemberRowIndex"] = mdr["MemberRowIndex"];
                    }

                    foreach (DataRow dr in tblMemberBankDetail.Select("MembID = " + currentMemberID))
                    {
                        dr["MemberRowIndex"] = mdr["MemberRowIndex"];
                    }

                    // IsGroupHead goes through Convert.ToBoolean, so a DBNull in this column
                    // throws InvalidCastException.
                    isGroupHead = Convert.ToBoolean(mdr["IsGroupHead"]);
                    if (isGroupHead)
                    {
                        currentResiAddrID = Convert.ToInt32(Shared.DBLibrary.IsNull(mdr["ResiAddrID"], typeof(Int32)));
                    }
                    else
                    {
                        // For non-heads too, currentResiAddrID is this member's own residential
                        // address, 0 when it has none, so the IsResiAddrComm test compares with it.
                        currentResiAddrID = Convert.ToInt32(Shared.DBLibrary.IsNull(mdr["ResiAddrID"], typeof(Int32)));
                        // A same-as-head flag is set only when the member has an address of its
                        // own that equals the head's. For example, if the head has ResiAddrID 7
                        // and the member has 7, ResiSameAsGrouHead becomes true. If the member's
                        // value is DBNull, the flag is left as loaded. These flags are never set
                        // to false here.
                        if (mdr["ResiAddrID"] != DBNull.Value)
                        {
                            if (currentResiAddrID == grpHeadResiAddrID)
                                mdr["ResiSameAsGrouHead"] = true;
                        }

                        // Same rule for the office address, compared directly against the head's
                        // OffiAddrID.
                        if (mdr["OffiAddrID"] != DBNull.Value)
                        {
                            if (Convert.ToInt32(mdr["OffiAddrID"]) == grpHeadOffiAddrID)
                                mdr["OffiSameAsGrouHead"] = true;
                        }
                    }
                    // For set Residential Address as the communication address
                    if (mdr["CommAddrID"] != DBNull.Value)
                    {
                        // For example, with CommAddrID 7 and currentResiAddrID 7, IsResiAddrComm
                        // becomes true. For a head, currentResiAddrID is the head's own
                        // residential ID, so heads get the same check.
                        if (Convert.ToInt32(mdr["CommAddrID"]) == currentResiAddrID)
                            mdr["IsResiAddrComm"] = true;
                    }
                }

                // AcceptChanges on all five tables turns the index and flag edits into original
                // values. Every row then has RowState Unchanged when the set is returned.
                tblMember.AcceptChanges();
                tblResidentialContact.AcceptChanges();
                tblOfficeContact.AcceptChanges();
                tblFestival.AcceptChanges();
                tblMemberBankDetail.AcceptChanges();
            }
            catch
            {
                throw;
            }
            finally
            {
                dalInstance = null;
            }
            // Returned after the finally block; the processed set is the only result, and an
            // exception above leaves nothing returned.
            return dsMemberData;
        }

        /// <summary>
        /// Gets the member detail set for no ID by passing null, without the post-processing done
        /// by the overload above.
        /// </summary>
        public DataSet GetDetailData()
        {
            IDEMasterDetailDALExtended dalInstance = null;
            try
            {
                dalInstance = CreateDALInstance();
                return dalInstance.GetDetailData(null);
            }
            catch
            {
                throw;
            }
            finally
            {
                dalInstance = null;
            }
        }

        /// <summary>
        /// Saves the member row and its detail set in one accessor call; no validation step runs
        /// first.
        /// </summary>
        public bool SaveMasterDetail(DataRow memberRow, DataSet branchContactData)
        {
            IDEMasterDetailDALExtended dalInstance = null;
            try
            {
                dalInstance = CreateDALInstance();
                return dalInstance.SaveMasterDetail(memberRow, branchContactData);
            }
            catch
            {
                throw;
            }
            finally
            {
                dalInstance = null;
            }
        }

        public bool DeleteMasterDetail(object memberID)
        {
            IDEMasterDetailDALExtended dalInstance = null;
            try
            {
                dalInstance = CreateDALInstance();
                return dalInstance.DeleteMasterDetail(memberID); ;
            }
            catch
            {
                throw;
            }
            finally
            {
                dalInstance = null;
            }
        }

        #region View

        /// <summary>
        /// Returns member lookup view data for the given parameters.
        /// </summary>
        public DataSet GetLookUpViewData(Shared.DBParameters parameters)
        {
            IDEMasterDetailDALExtended dalInstance = null;
            try
            {
                dalInstance = this.CreateDALInstance();
                return dalInstance.GetLookUpViewData(parameters);
            }
            catch
            {
                throw;
            }
            finally
            {
                dalInstance = null;
            }
        }

        #endregion

        /// <summary>
        /// Creates a new factory each time and requests the extended accessor bound to
        /// GroupMemberProcess.
        /// </summary>
        private IDEMasterDetailDALExtended CreateDALInstance()
        {
            IDEMasterDetailDALExtended dalInstance = null;
            DEMasterDetailDALFactory dalFactory = null;

            try
            {
                dalFactory = new DEMasterDetailDALFactory(dataLibrary);
                if (dalInstance == null)
                    dalInstance = dalFactory.GetDEMasterDetailDALExtended(DEMasterDetails.GroupMemberProcess);
            }
            catch
            {
                throw;
            }
            return dalInstance;
        }
    }
}

using System.Data;
using Bralerio.Shared.DataAccess;
using Bralerio.AppServices.DataAccess.IDAL.VMGold;

namespace Bralerio.AppServices.BusinessLogic.VMGold
{
    /// <summary>
    /// Business logic for bank masters and their branches. It keeps the last blank row it returned
    /// so later blank rows come from that row's table.
    /// </summary>
    public class BankMasterBL
    {
        // PRIVATE MEMBER VARIABLES ***********************************************

        private DataLib dataLibrary = null;
        /// <summary>
        /// Stays null until GetMasterRow() is first called. It then holds the most recently
        /// returned blank master row, whatever its name suggests.
        /// </summary>
        private DataRow bankBranchNewRow = null;

        // CONSTRUCTOR ************************************************************

        /// <summary>
        /// parameterized constructor that takes data library as parameter.
        /// </summary>
        /// <param name="dataLib">DataLib object</param>
        public BankMasterBL(DataLib dataLib)
        {
            dataLibrary = dataLib;
        }

        // FUNCTIONS ************************************************************

        /// <summary>
        /// GetMasterKeyData function is used to get datatable containing master key column data.
        /// </summary>
        /// <returns>datatable containing master key column data</returns>
        public DataTable GetMasterKeyData(string sortColumn)
        {
            IDEMasterDetailDAL deMasterDetailDAL = null;

            try
            {
                deMasterDetailDAL = CreateDALInstance();
                // The sort column is forwarded unchanged. An invalid name fails in the DAL, and
                // the exception reaches the caller unchanged.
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
        /// GetMasterRow function is used to GetMasterRow of selected(by id) bankMaster
        /// </summary>
        /// <param name="bankID">primary key of bankMaster</param>
        /// <returns>bankMaster row containing data</returns>
        public DataRow GetMasterRow(object bankID)
        {
            IDEMasterDetailDAL deMasterDetailDAL = null;   // Reference to an abstarct deMasterDetail DAL 
            try
            {
                deMasterDetailDAL = CreateDALInstance();
                // bankID is forwarded as an object, so the DAL decides which key types it accepts.
                return deMasterDetailDAL.GetMasterRow(bankID);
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
        /// GetMasterRow function is used to create new bankMaster row.
        /// </summary>
        /// <returns>new bankMaster row</returns>
        public DataRow GetMasterRow()
        {
            IDEMasterDetailDAL deMasterDetailDAL = null;   // Reference to an abstarct deMasterDetail DAL 

            DataTable table = null;
            try
            {
                // Only the first call queries the DAL. Later calls reuse the table of the previous
                // row and never call the DAL again.
                if (bankBranchNewRow == null)
                {
                    deMasterDetailDAL = CreateDALInstance();
                    bankBranchNewRow = deMasterDetailDAL.GetMasterRow(null);
                }
                else
                {
                    table = bankBranchNewRow.Table;
                    // The new row is detached, and the earlier row is not added to the table.
                    // Adding it is left to whoever receives the row.
                    bankBranchNewRow = table.NewRow();
                }

                // The returned reference is also stored in bankBranchNewRow, so the next call
                // builds its row from this row's table.
                return bankBranchNewRow;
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
        /// GetDetailData function is used to GetDetaildata of selected(by id) bankMaster .
        /// </summary>
        /// <param name="bankID">primary key of bankMaster</param>
        /// <returns>dataset(bankMaster master & bankMasterBranch ) containing data</returns>
        public DataSet GetDetailData(object bankID)
        {
            IDEMasterDetailDAL deMasterDetailDAL = null;   // Reference to an abstarct deMasterDetail DAL 
            try
            {
                deMasterDetailDAL = CreateDALInstance();
                return deMasterDetailDAL.GetDetailData(bankID);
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
        /// GetDetailData function is used to return empty dataset.
        /// </summary>
        /// <returns>dataset containing empty data tables</returns>
        public DataSet GetDetailData()
        {
            IDEMasterDetailDAL deMasterDetailDAL = null;   // Reference to an abstarct deMasterDetail DAL 

            try
            {
                deMasterDetailDAL = CreateDALInstance();
                // A null id returns the master/branch dataset with empty tables, for a new bank
                // master.
                return deMasterDetailDAL.GetDetailData(null);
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
        /// SaveMasterDetail function is used to add a record for bankMaster master and bankMaster branches
        /// </summary>
        /// <param name="bankRow">datarow containing bankMaster detail</param>
        /// <param name="bankBranchData">datatable containing bankMaster branch detail</param>
        /// <returns>true , if added successfully</returns>
        public bool SaveMasterDetail(DataRow bankRow, DataSet bankBranchData)
        {
            IDEMasterDetailDAL deMasterDetailDAL = null;   // Reference to an abstarct deMasterDetail DAL 
            try
            {
                deMasterDetailDAL = CreateDALInstance();
                // If validation throws, SaveMasterDetail is not called and the exception reaches
                // the caller.
                deMasterDetailDAL.ValidateMasterDetail(bankRow);
                // The branch dataset is saved in the same call as the master row.
                return deMasterDetailDAL.SaveMasterDetail(bankRow, bankBranchData);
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
        /// DeleteMasterDetail function is used to delete a record for the selected bankMaster from bankMaster table
        /// </summary>
        /// <param name="bankID">primary key of bankMaster table</param>
        /// <returns>true , if deleted sucessfully</returns>
        public bool DeleteMasterDetail(object bankID)
        {
            IDEMasterDetailDAL deMasterDetailDAL = null;   // Reference to an abstarct deMasterDetail DAL 
            try
            {
                deMasterDetailDAL = CreateDALInstance();
                // The DAL's boolean result is returned unchanged.
                return deMasterDetailDAL.DeleteMasterDetail(bankID);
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
        /// CreateDALInstance function is used to get an instance of IDEMasterDetailDAL.
        /// </summary>
        /// <returns>an instance of IDEMasterDetailDAL</returns>
        private IDEMasterDetailDAL CreateDALInstance()
        {
            IDEMasterDetailDAL deMasterDetailDAL = null;   // Reference to an abstarct deMasterDetail DAL 
            Bralerio.AppServices.DataAccess.DALFactory.VMGold.DEMasterDetailDALFactory deMasterDetailDALFactory = null;
            try
            {
                deMasterDetailDALFactory = new Bralerio.AppServices.DataAccess.DALFactory.VMGold.DEMasterDetailDALFactory(dataLibrary);
                // The local was just set to null, so the factory is always called.
                if (deMasterDetailDAL == null)
                {
                    // The BankMaster key selects the DAL. BankBL passes the same key.
                    deMasterDetailDAL = deMasterDetailDALFactory.GetDEMasterDetailDAL(Bralerio.Shared.VMGold.DEMasterDetails.BankMaster);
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

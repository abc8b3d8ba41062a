using System.Data;
using Bralerio.Shared.DataAccess;
using Bralerio.AppServices.DataAccess.IDAL.VMGold;

namespace Bralerio.AppServices.BusinessLogic.VMGold
{
    /// <summary>
    /// Business logic for the area master/detail screen. Every public call builds a new data access
    /// object through CreateDALInstance, so no DAL state carries over between calls.
    /// </summary>
    public class AreaBL
    {
        // PRIVATE MEMBER VARIABLES ***********************************************

        private DataLib dataLibrary = null;

        // CONSTRUCTOR ************************************************************

        /// <summary>
        /// parameterized constructor that takes data library as parameter.
        /// </summary>
        /// <param name="dataLib">DataLib object</param>
        public AreaBL(DataLib dataLib)
        {
            // This instance is passed unchanged to every factory that CreateDALInstance creates.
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
                // sortColumn is passed through unchanged, so its accepted values and their
                // ordering are decided by the DAL.
                return deMasterDetailDAL.GetMasterKeyData(sortColumn);
            }
            catch
            {
                // A bare throw rethrows with the original stack trace. The finally block only
                // clears the local reference.
                throw;
            }
            finally
            {
                deMasterDetailDAL = null;
            }
        }

        /// <summary>
        /// GetMasterRow function is used to GetMasterRow of selected(by id) area
        /// </summary>
        /// <param name="areaID">primary key of area</param>
        /// <returns>area row containing data</returns>
        public DataRow GetMasterRow(object areaID)
        {
            IDEMasterDetailDAL deMasterDetailDAL = null;   // Reference to an abstarct deMasterDetail DAL 
            try
            {
                deMasterDetailDAL = CreateDALInstance();
                return deMasterDetailDAL.GetMasterRow(areaID);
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
        /// GetMasterRow function is used to create new area row.
        /// </summary>
        /// <returns>new area row</returns>
        public DataRow GetMasterRow()
        {
            IDEMasterDetailDAL deMasterDetailDAL = null;   // Reference to an abstarct deMasterDetail DAL 


            DataTable areaTable = null;
            DataRow newAreaRow = null;
            try
            {
                // On this path the row comes from the DAL, so its columns and defaults match what
                // the DAL returns for a new area.
                if (newAreaRow == null)
                {
                    deMasterDetailDAL = CreateDALInstance();
                    // A null id asks the DAL for a blank area row instead of an existing one.
                    newAreaRow = deMasterDetailDAL.GetMasterRow(null);
                }
                else
                {
                    areaTable = newAreaRow.Table;
                    newAreaRow = areaTable.NewRow();
                }

                // Each call returns a new row rather than one kept on the instance.
                return newAreaRow;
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
        /// GetDetailData function is used to GetDetaildata of selected(by id) area .
        /// </summary>
        /// <param name="areaID">primary key of area</param>
        /// <returns>dataset(area master & areaSubArea ) containing data</returns>
        public DataSet GetDetailData(object areaID)
        {
            IDEMasterDetailDAL deMasterDetailDAL = null;   // Reference to an abstarct deMasterDetail DAL 
            try
            {
                deMasterDetailDAL = CreateDALInstance();
                return deMasterDetailDAL.GetDetailData(areaID);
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
                // A null id returns the dataset with its tables but no data, ready for entering a
                // new area.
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
        /// SaveMasterDetail function is used to add a record for area master and area sub area
        /// </summary>
        /// <param name="areaRow">datarow containing area detail</param>
        /// <param name="subAreaData">datatable containing area subarea detail</param>
        /// <returns>true , if added successfully</returns>
        public bool SaveMasterDetail(DataRow areaRow, DataSet subAreaData)
        {
            IDEMasterDetailDAL deMasterDetailDAL = null;   // Reference to an abstarct deMasterDetail DAL 
            try
            {
                deMasterDetailDAL = CreateDALInstance();
                // If validation throws, the exception reaches the caller and SaveMasterDetail is
                // never called, so nothing is written.
                deMasterDetailDAL.ValidateMasterDetail(areaRow);
                // The master row and the sub-area dataset go to the DAL in a single call. Any
                // transaction around them is handled there.
                return deMasterDetailDAL.SaveMasterDetail(areaRow, subAreaData);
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
        /// DeleteMasterDetail function is used to delete a record for the selected area from area table
        /// </summary>
        /// <param name="areaID">primary key of area table</param>
        /// <returns>true , if deleted sucessfully</returns>
        public bool DeleteMasterDetail(object areaID)
        {
            IDEMasterDetailDAL deMasterDetailDAL = null;   // Reference to an abstarct deMasterDetail DAL 
            try
            {
                deMasterDetailDAL = CreateDALInstance();
                // The result is the DAL's boolean, returned unchanged.
                return deMasterDetailDAL.DeleteMasterDetail(areaID);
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
                // A new factory is created on each call and holds the current data library.
                deMasterDetailDALFactory = new Bralerio.AppServices.DataAccess.DALFactory.VMGold.DEMasterDetailDALFactory(dataLibrary);
                // deMasterDetailDAL was just set to null, so the factory is always asked for a DAL
                // here.
                if (deMasterDetailDAL == null)
                {
                    // The Area value picks which DAL the factory returns. Passing another value
                    // would send every call in this class to a different master/detail set.
                    deMasterDetailDAL = deMasterDetailDALFactory.GetDEMasterDetailDAL(Bralerio.Shared.VMGold.DEMasterDetails.Area);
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

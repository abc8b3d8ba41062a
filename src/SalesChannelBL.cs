/*
 * Business-layer wrapper for the sales channel master-detail screen. Each public method builds a
 * new data-access object through CreateDALInstance, keyed to the SalesChannel entry, then forwards
 * its arguments and returns the DAL result unchanged. Exceptions are rethrown as they are, so
 * callers see the data layer's own errors and stack traces. Across calls the class keeps only the
 * DataLib given to the constructor and the blank master row cached by the parameterless
 * GetMasterRow. SaveMasterDetail runs the DAL's master-row validation before saving, so an
 * exception from validation stops the save.
 */
using System.Data;
using Bralerio.Shared;
using Bralerio.Shared.VMGold;
using Bralerio.Shared.DataAccess;
using Bralerio.AppServices.DataAccess.IDAL.VMGold;
using Bralerio.AppServices.DataAccess.DALFactory.VMGold;


namespace Bralerio.AppServices.BusinessLogic.VMGold
{
    // SalesChannel Master Detail

    public class SalesChannelBL
    {
        private const string USER_ENCRYPT_KEY = "USER_ENCRYPT_KEY_PLACEHOLDER";
        /// <summary>
        /// Holds the template for blank master rows. It is null until the first parameterless
        /// GetMasterRow call, and each later call replaces it with a fresh row from the same table.
        /// </summary>
        System.Data.DataRow salesChannelNewRow = null;
        /// <summary>
        /// Connection context handed to every factory built in CreateDALInstance; it is set once in
        /// the constructor and not reassigned in this class.
        /// </summary>
        DataLib dataLibrary = null;


        public SalesChannelBL(DataLib dataLib)
        {
            dataLibrary = dataLib;

        }

        /// <summary>
        /// Get MAster key column data
        /// </summary>
        /// <param name="sortColumn"></param>
        /// <returns></returns>
        public DataTable GetMasterKeyData(string sortColumn)
        {
            IDEMasterDetailDALExtended dalObj = null;

            try
            {
                // Data retrival
                dalObj = CreateDALInstance();
                // The sort column string is passed through untouched, so its meaning and validity
                // are decided by the DAL.
                return dalObj.GetMasterKeyData(sortColumn);
            }
            catch
            {
                throw;
            }
            finally
            {
                dalObj = null;
            }
        }

        /// <summary>
        /// Get Selected Master DataRow as per supplied primary key
        /// </summary>
        /// <param name="salesChannelID"></param>
        /// <returns></returns>
        public DataRow GetMasterRow(object salesChannelID)
        {
            IDEMasterDetailDALExtended dalObj = null;
            DataRow dataRowDetail = null;

            try
            {
                // Data retrival
                dalObj = CreateDALInstance();
                // The row is returned exactly as the DAL produced it for this key, with no further
                // checks in this layer.
                dataRowDetail = dalObj.GetMasterRow(salesChannelID);

                return dataRowDetail;
            }
            catch
            {
                throw;
            }
            finally
            {
                dalObj = null;
            }
        }

        /// <summary>
        /// Get Empty New Master DataRow
        /// </summary>
        /// <returns></returns>
        public DataRow GetMasterRow()
        {
            DataTable tableSalesChannel = null;
            IDEMasterDetailDALExtended dalObj = null;

            try
            {
                // Only the first call on this instance goes to the DAL, which is asked for a row
                // with a null key.
                if (salesChannelNewRow == null)
                {
                    // Data retrival
                    dalObj = CreateDALInstance();
                    salesChannelNewRow = dalObj.GetMasterRow(null);
                }
                else
                {
                    // Later calls reuse the schema of the table that owns the previous row. For
                    // example, the first call stores DAL row A from table T, the second call sets
                    // the field to T.NewRow() = B, and the third to C, each blank with T's columns
                    // and defaults. NewRow does not add the row to T, so repeated calls leave T's
                    // row collection unchanged.
                    tableSalesChannel = salesChannelNewRow.Table;
                    salesChannelNewRow = tableSalesChannel.NewRow();
                }

                return salesChannelNewRow;
            }
            catch
            {
                throw;
            }
            finally
            {
                dalObj = null;
            }
        }

        /// <param name="salesChannelID"></param>
        /// <returns></returns>
        public DataSet GetDetailData(object salesChannelID)
        {
            IDEMasterDetailDALExtended dalObj = null;

            try
            {
                dalObj = CreateDALInstance();

                // This is the same DAL call as the parameterless overload below, except that the
                // caller's key is passed instead of null.
                return dalObj.GetDetailData(salesChannelID);
            }
            catch
            {
                throw;
            }
            finally
            {
                dalObj = null;
            }
        }

        /// <returns></returns>
        public DataSet GetDetailData()
        {
            IDEMasterDetailDALExtended dalObj = null;

            try
            {
                dalObj = CreateDALInstance();

                // Passes a null key, and the DAL decides what a null key yields.
                return dalObj.GetDetailData(null);
            }
            catch
            {
                throw;
            }
            finally
            {
                dalObj = null;
            }
        }

        /// <param name="salesChannelRow"></param>
        /// <param name="salesChannelTelephoneData"></param>
        /// <returns></returns>
        public bool SaveMasterDetail(DataRow salesChannelRow, DataSet salesChannelTelephoneData)
        {
            IDEMasterDetailDALExtended dalObj = null;

            try
            {
                // Validation
                dalObj = CreateDALInstance();
                // Only the master row is passed to validation. If validation throws, the exception
                // propagates before SaveMasterDetail is reached, so nothing is saved.
                dalObj.ValidateMasterDetail(salesChannelRow);

                // Save data
                return dalObj.SaveMasterDetail(salesChannelRow, salesChannelTelephoneData);
            }
            catch
            {
                throw;
            }
            finally
            {
                dalObj = null;
            }

        }

        /// <summary>
        /// Encrypt the user password
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="userPassword"></param>
        /// <returns></returns>
        private string EncryptPassword(string userName, string userPassword)
        {
            Security objSecurity = null;

            try
            {
                // Encryption
                objSecurity = new Security();
                // A new Security object is created on each call. The user name and password go to
                // Encrypt256 in that order, and its result is returned unchanged.
                string encryptPassword = objSecurity.Encrypt256(userName, userPassword);

                return encryptPassword;
            }
            catch
            {
                throw;
            }
            finally
            {
                objSecurity = null;
            }
        }

        /// <summary>
        /// Decrypt the user password
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="userPassword"></param>
        /// <returns></returns>
        private string DecryptPassword(string userName, string userPassword)
        {
            Security objSecurity = null;

            try
            {
                // Decryption
                objSecurity = new Security();
                // Mirrors EncryptPassword, calling Decrypt256 with the same argument order.
                string decryptPassword = objSecurity.Decrypt256(userName, userPassword);

                return decryptPassword;
            }
            catch
            {
                throw;
            }
            finally
            {
                objSecurity = null;
            }
        }

        /// <param name="salesChannelID"></param>
        /// <returns></returns>
        public bool DeleteMasterDetail(object salesChannelID)
        {
            IDEMasterDetailDALExtended dalObj = null;

            try
            {
                dalObj = CreateDALInstance();
                // The boolean result comes straight from the DAL, and this layer adds no checks of
                // its own on the key.
                return dalObj.DeleteMasterDetail(salesChannelID);
            }
            catch
            {
                throw;
            }
            finally
            {
                dalObj = null;
            }
        }

        /// <param name="parameters"></param>
        /// <returns></returns>
        public DataSet GetLookUpViewData(DBParameters parameters)
        {
            IDEMasterDetailDALExtended dalObj = null;

            try
            {
                dalObj = CreateDALInstance();
                // The lookup query parameters are forwarded unchanged inside the DBParameters
                // object.
                return dalObj.GetLookUpViewData(parameters);
            }
            catch
            {
                throw;
            }
            finally
            {
                dalObj = null;
            }
        }

        /// <returns></returns>
        private IDEMasterDetailDALExtended CreateDALInstance()
        {
            IDEMasterDetailDALExtended dalObj = null;
            DEMasterDetailDALFactory dalFactory = null;

            try
            {
                // A new factory, and therefore a new DAL object, is built on every call. Nothing
                // is cached between calls, so each public method works with its own DAL instance.
                dalFactory = new DEMasterDetailDALFactory(dataLibrary);

                if (dalObj == null)
                {
                    // dalObj is a local that starts as null, so this branch runs on every call.
                    // The SalesChannel value selects the sales channel implementation of the
                    // shared master-detail interface.
                    dalObj = dalFactory.GetDEMasterDetailDALExtended(DEMasterDetails.SalesChannel);
                }
            }
            catch
            {
                throw;
            }

            return dalObj;
        }
    }
}

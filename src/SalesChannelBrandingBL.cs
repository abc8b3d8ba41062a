/*
 * Smaller business-layer wrapper for sales channel branding that offers only saving and detail
 * retrieval through the same master-detail DAL interface, with the DAL chosen by the
 * SalesChannelBranding value. Each method builds a new DAL object through CreateDALInstance and
 * rethrows any exception unchanged.
 */
using System.Data;
using Bralerio.Shared.VMGold;
using Bralerio.Shared.DataAccess;
using Bralerio.AppServices.DataAccess.IDAL.VMGold;
using Bralerio.AppServices.DataAccess.DALFactory.VMGold;


namespace Bralerio.AppServices.BusinessLogic.VMGold
{
    // SalesChannel Branding Master Detail

    public class SalesChannelBrandingBL
    {
        DataLib dataLibrary = null;


        public SalesChannelBrandingBL(DataLib dataLib)
        {
            dataLibrary = dataLib;

        }

        /// <param name="salesChannelRow"></param>
        /// <param name="salesChannelTelephoneData"></param>
        /// <returns></returns>
        public bool SaveMasterDetail(DataRow salesChannelRow, DataSet salesChannelTelephoneData)
        {
            IDEMasterDetailDALExtended dalObj = null;

            try
            {
                // Save data
                dalObj = CreateDALInstance();
                // Unlike SalesChannelBL.SaveMasterDetail, no ValidateMasterDetail call comes
                // before the save, so the DAL receives the row and the detail set directly.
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

        /// <param name="salesChannelID"></param>
        /// <returns></returns>
        public DataSet GetDetailData(object salesChannelID)
        {
            IDEMasterDetailDALExtended dalObj = null;

            try
            {
                dalObj = CreateDALInstance();

                // The key is forwarded as given, and the returned DataSet is whatever the branding
                // DAL produces.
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
        private IDEMasterDetailDALExtended CreateDALInstance()
        {
            IDEMasterDetailDALExtended dalObj = null;
            DEMasterDetailDALFactory dalFactory = null;

            try
            {
                dalFactory = new DEMasterDetailDALFactory(dataLibrary);

                if (dalObj == null)
                {
                    // Built the same way as in SalesChannelBL; only the DEMasterDetails value
                    // differs, and it routes calls to the branding implementation.
                    dalObj = dalFactory.GetDEMasterDetailDALExtended(DEMasterDetails.SalesChannelBranding);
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

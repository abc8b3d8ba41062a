/*
 * Forwards group-to-sale-channel mapping data to a master-detail accessor for
 * DEMasterDetails.GroupSaleChannelMapp, returning results unchanged. Detail loading, saving and
 * deleting each use a fresh accessor from CreateDALInstance. It keeps no cached blank row, so the
 * DataLib from the constructor is its only state.
 */
using System.Data;
using Bralerio.Shared.DataAccess;
using Bralerio.AppServices.DataAccess.IDAL.VMGold;
using Bralerio.AppServices.DataAccess.DALFactory.VMGold;


using Bralerio.Shared.VMGold;

namespace Bralerio.AppServices.BusinessLogic.VMGold
{
    public class GroupSaleChannelMappBL
    {
        /// <summary>
        /// Set by the constructor and passed to each factory this class creates.
        /// </summary>
        DataLib dataLibrary = null;

        public GroupSaleChannelMappBL(DataLib dataLib)
        {
            dataLibrary = dataLib;
        }

        /// <summary>
        /// Loads the mapping detail set for the given ID.
        /// </summary>
        public DataSet GetDetailData(object groupSaleChannelMappID)
        {
            IDEMasterDetailDALExtended dalInstance = null;
            try
            {
                dalInstance = CreateDALInstance();
                return dalInstance.GetDetailData(groupSaleChannelMappID);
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
        /// Saves the mapping row and its detail set in one accessor call, with no validation step
        /// first.
        /// </summary>
        public bool SaveMasterDetail(DataRow groupSaleChannelMappRow, DataSet groupSaleChannelMappData)
        {
            IDEMasterDetailDALExtended dalInstance = null;
            try
            {
                dalInstance = CreateDALInstance();
                return dalInstance.SaveMasterDetail(groupSaleChannelMappRow, groupSaleChannelMappData);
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
        /// Deletes the mapping with the given ID; the accessor's boolean is the result.
        /// </summary>
        public bool DeleteMasterDetail(object groupSaleChannelMappID)
        {
            IDEMasterDetailDALExtended dalInstance = null;
            try
            {
                dalInstance = CreateDALInstance();
                return dalInstance.DeleteMasterDetail(groupSaleChannelMappID);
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
        /// Creates a new factory on each call and requests the extended accessor bound to
        /// GroupSaleChannelMapp.
        /// </summary>
        private IDEMasterDetailDALExtended CreateDALInstance()
        {
            IDEMasterDetailDALExtended dalInstance = null;
            DEMasterDetailDALFactory dalFactory = null;

            try
            {
                dalFactory = new DEMasterDetailDALFactory(dataLibrary);
                if (dalInstance == null)
                    dalInstance = dalFactory.GetDEMasterDetailDALExtended(DEMasterDetails.GroupSaleChannelMapp);
            }
            catch
            {
                throw;
            }
            return dalInstance;
        }
    }
}

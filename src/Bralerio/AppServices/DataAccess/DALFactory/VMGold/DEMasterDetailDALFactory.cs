using Bralerio.Shared.DataAccess;
using Bralerio.Shared.VMGold;
using Bralerio.AppServices.DataAccess.DAL.VMGold;
using Bralerio.AppServices.DataAccess.IDAL.VMGold;

namespace Bralerio.AppServices.DataAccess.DALFactory.VMGold
{
    /// <summary>
    /// DEMasterDetailDALFactory builds the data-access object of a master-detail screen.
    /// </summary>
    public class DEMasterDetailDALFactory
    {
        // PRIVATE MEMBER VARIABLES ***********************************************

        private DataLib dataLibrary = null;

        // CONSTRUCTOR ************************************************************

        /// <summary>
        /// parameterized constructor that takes data library as parameter.
        /// </summary>
        /// <param name="dataLib">DataLib object</param>
        public DEMasterDetailDALFactory(DataLib dataLib)
        {
            dataLibrary = dataLib;
        }

        // FUNCTIONS ************************************************************

        /// <summary>
        /// GetDEMasterDetailDAL function is used to get the data-access object of a screen.
        /// </summary>
        /// <param name="masterDetail">screen whose tables the object uses</param>
        /// <returns>an instance of IDEMasterDetailDAL</returns>
        public IDEMasterDetailDAL GetDEMasterDetailDAL(DEMasterDetails masterDetail)
        {
            return GetDEMasterDetailDALExtended(masterDetail);
        }

        /// <summary>
        /// GetDEMasterDetailDALExtended function is used to get the data-access object of a screen,
        /// with its lookup view.
        /// </summary>
        /// <param name="masterDetail">screen whose tables the object uses</param>
        /// <returns>an instance of IDEMasterDetailDALExtended</returns>
        public IDEMasterDetailDALExtended GetDEMasterDetailDALExtended(DEMasterDetails masterDetail)
        {
            return new DEMasterDetailDAL(dataLibrary, masterDetail);
        }
    }
}

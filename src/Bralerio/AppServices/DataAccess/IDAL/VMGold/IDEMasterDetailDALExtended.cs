using System.Data;
using Bralerio.Shared;

namespace Bralerio.AppServices.DataAccess.IDAL.VMGold
{
    /// <summary>
    /// IDEMasterDetailDALExtended adds the lookup view to a master-detail data-access object.
    /// </summary>
    public interface IDEMasterDetailDALExtended : IDEMasterDetailDAL
    {
        /// <summary>
        /// GetLookUpViewData function is used to get the master rows that match all parameters.
        /// </summary>
        /// <param name="parameters">column name and value pairs</param>
        /// <returns>dataset containing the matching master rows</returns>
        DataSet GetLookUpViewData(DBParameters parameters);
    }
}

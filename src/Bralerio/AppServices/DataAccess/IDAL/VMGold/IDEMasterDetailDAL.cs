using System.Data;

namespace Bralerio.AppServices.DataAccess.IDAL.VMGold
{
    /// <summary>
    /// IDEMasterDetailDAL is the data-access object of one master-detail screen.
    /// </summary>
    public interface IDEMasterDetailDAL
    {
        /// <summary>
        /// GetMasterKeyData function is used to get the master's key and name columns.
        /// </summary>
        /// <param name="sortColumn">column the rows are ordered by</param>
        /// <returns>datatable containing master key column data</returns>
        DataTable GetMasterKeyData(string sortColumn);

        /// <summary>
        /// GetMasterRow function is used to get the master row of a key, or a new row for a null key.
        /// </summary>
        /// <param name="key">primary key, parameters that select the row, or null</param>
        /// <returns>master row, or null when no row has that key</returns>
        DataRow GetMasterRow(object key);

        /// <summary>
        /// GetDetailData function is used to get the master row and its detail rows.
        /// </summary>
        /// <param name="key">primary key, parameters that select the row, or null for empty tables</param>
        /// <returns>dataset containing the master table and every detail table</returns>
        DataSet GetDetailData(object key);

        /// <summary>
        /// ValidateMasterDetail function is used to check the master row before it is saved.
        /// </summary>
        /// <param name="masterRow">master row to check</param>
        void ValidateMasterDetail(DataRow masterRow);

        /// <summary>
        /// SaveMasterDetail function is used to save the master row and its detail rows in one transaction.
        /// </summary>
        /// <param name="masterRow">master row to insert or update</param>
        /// <param name="detailData">dataset containing the detail tables</param>
        /// <returns>true, if saved successfully</returns>
        bool SaveMasterDetail(DataRow masterRow, DataSet detailData);

        /// <summary>
        /// DeleteMasterDetail function is used to delete the master row and its detail rows in one transaction.
        /// </summary>
        /// <param name="key">primary key, or parameters that select the row</param>
        /// <returns>true, if a master row was deleted</returns>
        bool DeleteMasterDetail(object key);
    }
}

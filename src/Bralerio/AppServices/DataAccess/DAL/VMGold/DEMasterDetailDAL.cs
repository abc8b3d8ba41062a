using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using Bralerio.Shared;
using Bralerio.Shared.DataAccess;
using Bralerio.Shared.VMGold;
using Bralerio.AppServices.DataAccess.IDAL.VMGold;

namespace Bralerio.AppServices.DataAccess.DAL.VMGold
{
    /// <summary>
    /// DEMasterDetailDAL is the data-access object of every master-detail screen; the table map of
    /// DEMasterDetailTable tells it which tables a screen uses. Values go into SQL as parameters.
    /// </summary>
    internal class DEMasterDetailDAL : IDEMasterDetailDALExtended
    {
        // CONSTANT **************************************

        // A new row under a detail table that has no parent key yet takes the key of the parent row
        // with the same row index.
        private const string ROW_INDEX_COLUMN = "MemberRowIndex";

        // PRIVATE MEMBER VARIABLES ***********************************************

        private DataLib dataLibrary = null;
        private DEMasterDetailTable masterTable = null;
        private DEMasterDetailTable[] detailTables = null;

        // CONSTRUCTOR ************************************************************

        /// <summary>
        /// parameterized constructor that takes data library and screen as parameters.
        /// </summary>
        /// <param name="dataLib">DataLib object</param>
        /// <param name="masterDetail">screen whose tables this object uses</param>
        internal DEMasterDetailDAL(DataLib dataLib, DEMasterDetails masterDetail)
        {
            DEMasterDetailTable[] tables = DEMasterDetailTable.GetTables(masterDetail);
            dataLibrary = dataLib;
            masterTable = tables[0];
            detailTables = tables[1..];
        }

        // FUNCTIONS ************************************************************

        /// <summary>
        /// GetMasterKeyData function is used to get the master's key and name columns.
        /// </summary>
        /// <param name="sortColumn">column the rows are ordered by</param>
        /// <returns>datatable containing master key column data</returns>
        public DataTable GetMasterKeyData(string sortColumn)
        {
            SQLiteConnection connection = null;
            string columns = masterTable.NameColumn == null ? masterTable.KeyColumn : masterTable.KeyColumn + ", " + masterTable.NameColumn;
            try
            {
                connection = dataLibrary.OpenConnection();
                return FillTable(connection, masterTable, "SELECT " + columns + " FROM " + masterTable.TableName + " ORDER BY " + sortColumn);
            }
            catch
            {
                throw;
            }
            finally
            {
                CloseConnection(connection);
                connection = null;
            }
        }

        /// <summary>
        /// GetMasterRow function is used to get the master row of a key, or a new, detached row for a null key.
        /// </summary>
        /// <param name="key">primary key, parameters that select the row, or null</param>
        /// <returns>master row, or null when no row has that key</returns>
        public DataRow GetMasterRow(object key)
        {
            SQLiteConnection connection = null;
            DataTable masterData = null;
            try
            {
                connection = dataLibrary.OpenConnection();
                if (key == null)
                {
                    return FillTable(connection, masterTable, "SELECT * FROM " + masterTable.TableName + " WHERE 0 = 1").NewRow();
                }
                masterData = FillTable(connection, masterTable, "SELECT * FROM " + masterTable.TableName + " WHERE " + masterTable.KeyColumn + " = @p0", ResolveKey(connection, key));
                return masterData.Rows.Count > 0 ? masterData.Rows[0] : null;
            }
            catch
            {
                throw;
            }
            finally
            {
                CloseConnection(connection);
                connection = null;
                masterData = null;
            }
        }

        /// <summary>
        /// GetDetailData function is used to get the master row and the detail rows that belong to it.
        /// </summary>
        /// <param name="key">primary key, parameters that select the row, or null for empty tables</param>
        /// <returns>dataset containing the master table and every detail table</returns>
        public DataSet GetDetailData(object key)
        {
            SQLiteConnection connection = null;
            DataSet detailData = new DataSet();
            try
            {
                connection = dataLibrary.OpenConnection();
                key = ResolveKey(connection, key);
                detailData.Tables.Add(FillTable(connection, masterTable, "SELECT * FROM " + masterTable.TableName + " WHERE " + masterTable.KeyColumn + " = @p0", key));
                foreach (DEMasterDetailTable detailTable in detailTables)
                {
                    detailData.Tables.Add(FillTable(connection, detailTable, "SELECT * FROM " + detailTable.TableName + " WHERE " + GetDetailFilter(detailTable), key));
                }
                return detailData;
            }
            catch
            {
                throw;
            }
            finally
            {
                CloseConnection(connection);
                connection = null;
            }
        }

        /// <summary>
        /// ValidateMasterDetail function is used to check that the master row has a name.
        /// </summary>
        /// <param name="masterRow">master row to check</param>
        public void ValidateMasterDetail(DataRow masterRow)
        {
            if (masterTable.NameColumn != null && string.IsNullOrWhiteSpace(Convert.ToString(masterRow[masterTable.NameColumn])))
            {
                throw new ArgumentException(masterTable.NameColumn + " must not be empty.");
            }
        }

        /// <summary>
        /// SaveMasterDetail function is used to insert or update the master row, then write the added,
        /// changed and deleted rows of each detail table, in one transaction.
        /// </summary>
        /// <param name="masterRow">master row; a row without a key is inserted and gets its new key</param>
        /// <param name="detailData">dataset containing the detail tables</param>
        /// <returns>true, if saved successfully</returns>
        public bool SaveMasterDetail(DataRow masterRow, DataSet detailData)
        {
            SQLiteConnection connection = null;
            SQLiteTransaction transaction = null;
            DataTable table = null;
            try
            {
                connection = dataLibrary.OpenConnection();
                transaction = connection.BeginTransaction();
                WriteRow(connection, masterTable, masterRow);
                foreach (DEMasterDetailTable detailTable in detailTables)
                {
                    table = detailData.Tables[detailTable.TableName];
                    foreach (DataRow detailRow in table.Rows)
                    {
                        if (detailRow.RowState == DataRowState.Added)
                        {
                            SetParentKey(detailTable, detailRow, masterRow, detailData);
                        }
                        if (detailRow.RowState != DataRowState.Unchanged)
                        {
                            WriteRow(connection, detailTable, detailRow);
                        }
                    }
                }
                transaction.Commit();
                if (detailData != null)
                {
                    detailData.AcceptChanges();
                }
                return true;
            }
            catch
            {
                throw;
            }
            finally
            {
                CloseConnection(connection);
                connection = null;
                transaction = null;
                table = null;
            }
        }

        /// <summary>
        /// DeleteMasterDetail function is used to delete the detail rows, then the master row, in one transaction.
        /// </summary>
        /// <param name="key">primary key, or parameters that select the row</param>
        /// <returns>true, if a master row was deleted</returns>
        public bool DeleteMasterDetail(object key)
        {
            SQLiteConnection connection = null;
            SQLiteTransaction transaction = null;
            bool isDeleted = false;
            try
            {
                connection = dataLibrary.OpenConnection();
                transaction = connection.BeginTransaction();
                key = ResolveKey(connection, key);
                for (int index = detailTables.Length - 1; index >= 0; index--)
                {
                    ExecuteNonQuery(connection, "DELETE FROM " + detailTables[index].TableName + " WHERE " + GetDetailFilter(detailTables[index]), key);
                }
                isDeleted = ExecuteNonQuery(connection, "DELETE FROM " + masterTable.TableName + " WHERE " + masterTable.KeyColumn + " = @p0", key) > 0;
                transaction.Commit();
                return isDeleted;
            }
            catch
            {
                throw;
            }
            finally
            {
                CloseConnection(connection);
                connection = null;
                transaction = null;
            }
        }

        /// <summary>
        /// GetLookUpViewData function is used to get the master rows that match all parameters.
        /// </summary>
        /// <param name="parameters">column name and value pairs</param>
        /// <returns>dataset containing the matching master rows</returns>
        public DataSet GetLookUpViewData(DBParameters parameters)
        {
            SQLiteConnection connection = null;
            DataSet lookUpData = new DataSet();
            List<object> values = new List<object>();
            try
            {
                connection = dataLibrary.OpenConnection();
                lookUpData.Tables.Add(FillTable(connection, masterTable, "SELECT * FROM " + masterTable.TableName + " WHERE " + GetParametersFilter(parameters, values), values.ToArray()));
                return lookUpData;
            }
            catch
            {
                throw;
            }
            finally
            {
                CloseConnection(connection);
                connection = null;
                values = null;
            }
        }

        /// <summary>
        /// ResolveKey function is used to turn parameters that select a master row into that row's key.
        /// </summary>
        /// <param name="connection">open connection</param>
        /// <param name="key">primary key, or parameters that select the row</param>
        /// <returns>the primary key, or null when no row matches the parameters</returns>
        private object ResolveKey(SQLiteConnection connection, object key)
        {
            List<object> values = new List<object>();
            if (key is DBParameters parameters)
            {
                using (SQLiteCommand command = CreateCommand(connection, "SELECT " + masterTable.KeyColumn + " FROM " + masterTable.TableName + " WHERE " + GetParametersFilter(parameters, values) + " LIMIT 1", values.ToArray()))
                {
                    return command.ExecuteScalar();
                }
            }
            return key;
        }

        /// <summary>
        /// GetParametersFilter function is used to build a condition that all parameter pairs hold.
        /// </summary>
        /// <param name="parameters">column name and value pairs</param>
        /// <param name="values">list the parameter values are added to, in @p order</param>
        /// <returns>condition for a WHERE clause</returns>
        private static string GetParametersFilter(DBParameters parameters, List<object> values)
        {
            string filter = "1 = 1";
            foreach (KeyValuePair<string, object> parameter in parameters)
            {
                filter += " AND " + parameter.Key + " = @p" + values.Count;
                values.Add(parameter.Value);
            }
            return filter;
        }

        /// <summary>
        /// GetDetailFilter function is used to build the condition that selects the rows of a detail
        /// table belonging to the master key @p0.
        /// </summary>
        /// <param name="detailTable">detail table</param>
        /// <returns>condition for a WHERE clause</returns>
        private string GetDetailFilter(DEMasterDetailTable detailTable)
        {
            DEMasterDetailTable parentTable = GetParentTable(detailTable);
            if (parentTable == masterTable)
            {
                return masterTable.KeyColumn + " = @p0";
            }
            return parentTable.KeyColumn + " IN (SELECT " + parentTable.KeyColumn + " FROM " + parentTable.TableName + " WHERE " + GetDetailFilter(parentTable) + ")";
        }

        /// <summary>
        /// GetParentTable function is used to get the table a detail table hangs under.
        /// </summary>
        /// <param name="detailTable">detail table</param>
        /// <returns>the master table, or the parent detail table</returns>
        private DEMasterDetailTable GetParentTable(DEMasterDetailTable detailTable)
        {
            return detailTable.ParentTableName == null ? masterTable : Array.Find(detailTables, table => table.TableName == detailTable.ParentTableName);
        }

        /// <summary>
        /// SetParentKey function is used to give a new detail row the key of the row it belongs to.
        /// </summary>
        /// <param name="detailTable">detail table of the row</param>
        /// <param name="detailRow">new detail row</param>
        /// <param name="masterRow">saved master row</param>
        /// <param name="detailData">dataset containing the parent tables</param>
        private void SetParentKey(DEMasterDetailTable detailTable, DataRow detailRow, DataRow masterRow, DataSet detailData)
        {
            DEMasterDetailTable parentTable = GetParentTable(detailTable);
            DataRow[] parentRows = null;
            if (parentTable == masterTable)
            {
                detailRow[masterTable.KeyColumn] = masterRow[masterTable.KeyColumn];
            }
            else if (detailRow[parentTable.KeyColumn] == DBNull.Value)
            {
                parentRows = detailData.Tables[parentTable.TableName].Select(ROW_INDEX_COLUMN + " = " + Convert.ToInt32(detailRow[ROW_INDEX_COLUMN]));
                if (parentRows.Length > 0)
                {
                    detailRow[parentTable.KeyColumn] = parentRows[0][parentTable.KeyColumn];
                }
            }
        }

        /// <summary>
        /// WriteRow function is used to delete, insert or update one row; an inserted row gets its new key.
        /// </summary>
        /// <param name="connection">open connection</param>
        /// <param name="table">table of the row</param>
        /// <param name="row">row to write</param>
        private static void WriteRow(SQLiteConnection connection, DEMasterDetailTable table, DataRow row)
        {
            List<string> columns = new List<string>();
            List<object> values = new List<object>();
            string assignments = "";
            if (row.RowState == DataRowState.Deleted)
            {
                ExecuteNonQuery(connection, "DELETE FROM " + table.TableName + " WHERE " + table.KeyColumn + " = @p0", row[table.KeyColumn, DataRowVersion.Original]);
                return;
            }
            foreach (DataColumn column in row.Table.Columns)
            {
                if (column.ColumnName != table.KeyColumn && !table.IsDisplayColumn(column.ColumnName))
                {
                    assignments += (columns.Count == 0 ? "" : ", ") + column.ColumnName + " = @p" + columns.Count;
                    columns.Add(column.ColumnName);
                    values.Add(row[column]);
                }
            }
            if (row.RowState == DataRowState.Added || row[table.KeyColumn] == DBNull.Value)
            {
                ExecuteNonQuery(connection, "INSERT INTO " + table.TableName + " (" + string.Join(", ", columns) + ") VALUES (" + GetParameterNames(columns.Count) + ")", values.ToArray());
                row[table.KeyColumn] = Convert.ToInt32(connection.LastInsertRowId);
            }
            else
            {
                values.Add(row[table.KeyColumn]);
                ExecuteNonQuery(connection, "UPDATE " + table.TableName + " SET " + assignments + " WHERE " + table.KeyColumn + " = @p" + columns.Count, values.ToArray());
            }
        }

        /// <summary>
        /// GetParameterNames function is used to list the parameter names @p0 to @p(count - 1).
        /// </summary>
        /// <param name="count">number of parameters</param>
        /// <returns>comma-separated parameter names</returns>
        private static string GetParameterNames(int count)
        {
            string[] names = new string[count];
            for (int index = 0; index < count; index++)
            {
                names[index] = "@p" + index;
            }
            return string.Join(", ", names);
        }

        /// <summary>
        /// FillTable function is used to load the rows of a query into a table with the display columns added first.
        /// </summary>
        /// <param name="connection">open connection</param>
        /// <param name="table">table the rows come from</param>
        /// <param name="commandText">SELECT statement</param>
        /// <param name="values">values of the parameters @p0, @p1, ...</param>
        /// <returns>datatable named after the table</returns>
        private static DataTable FillTable(SQLiteConnection connection, DEMasterDetailTable table, string commandText, params object[] values)
        {
            DataTable data = new DataTable(table.TableName);
            foreach (string columnName in table.DisplayNumberColumns)
            {
                data.Columns.Add(columnName, typeof(Int32));
            }
            foreach (string columnName in table.DisplayFlagColumns)
            {
                data.Columns.Add(columnName, typeof(Boolean)).DefaultValue = false;
            }
            using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(CreateCommand(connection, commandText, values)))
            {
                adapter.Fill(data);
            }
            return data;
        }

        /// <summary>
        /// ExecuteNonQuery function is used to run a statement with parameters.
        /// </summary>
        /// <param name="connection">open connection</param>
        /// <param name="commandText">statement</param>
        /// <param name="values">values of the parameters @p0, @p1, ...</param>
        /// <returns>number of rows changed</returns>
        private static int ExecuteNonQuery(SQLiteConnection connection, string commandText, params object[] values)
        {
            using (SQLiteCommand command = CreateCommand(connection, commandText, values))
            {
                return command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// CreateCommand function is used to build a command whose values are the parameters @p0, @p1, ...
        /// </summary>
        /// <param name="connection">open connection</param>
        /// <param name="commandText">statement</param>
        /// <param name="values">parameter values; null stands for DBNull</param>
        /// <returns>command</returns>
        private static SQLiteCommand CreateCommand(SQLiteConnection connection, string commandText, object[] values)
        {
            SQLiteCommand command = connection.CreateCommand();
            command.CommandText = commandText;
            for (int index = 0; index < values.Length; index++)
            {
                command.Parameters.AddWithValue("@p" + index, values[index] ?? DBNull.Value);
            }
            return command;
        }

        /// <summary>
        /// CloseConnection function is used to close a connection; an open transaction is rolled back.
        /// </summary>
        /// <param name="connection">connection, or null</param>
        private static void CloseConnection(SQLiteConnection connection)
        {
            if (connection != null)
            {
                connection.Dispose();
            }
        }
    }
}

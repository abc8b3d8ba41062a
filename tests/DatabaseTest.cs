using System;
using System.Data;
using System.IO;
using System.Linq;
using Bralerio.Shared.DataAccess;
using Xunit;

namespace VMGold.Tests
{
    /// <summary>
    /// Base of the tests that need a database: each test gets a new file made from the schema.
    /// </summary>
    public abstract class DatabaseTest : IDisposable
    {
        private readonly string databaseFileName = Path.Combine(Path.GetTempPath(), "vmgold-" + Guid.NewGuid() + ".db");

        protected DataLib DataLib { get; }

        protected DatabaseTest()
        {
            DataLib = new DataLib("Data Source=" + databaseFileName);
            DataLib.ExecuteScript(Path.Combine(AppContext.BaseDirectory, "VMGold.sql"));
        }

        public void Dispose()
        {
            File.Delete(databaseFileName);
        }

        /// <summary>
        /// Adds to a table a new row with the given column name and value pairs.
        /// </summary>
        protected static DataRow AddRow(DataTable table, params object[] columnNamesAndValues)
        {
            DataRow row = table.NewRow();
            for (int index = 0; index < columnNamesAndValues.Length; index += 2)
            {
                row[(string)columnNamesAndValues[index]] = columnNamesAndValues[index + 1];
            }
            table.Rows.Add(row);
            return row;
        }

        /// <summary>
        /// Saves through a screen's class a new master row with a name and one detail row per value,
        /// as a front end does, and returns the saved master row.
        /// </summary>
        protected static DataRow SaveNew(dynamic screen, string nameColumn, string name, string detailTableName = null, string detailColumn = null, params string[] detailValues)
        {
            DataRow masterRow = screen.GetMasterRow();
            DataSet detailData = screen.GetDetailData();
            masterRow[nameColumn] = name;
            foreach (string value in detailValues)
            {
                AddRow(detailData.Tables[detailTableName], detailColumn, value);
            }
            Assert.True(screen.SaveMasterDetail(masterRow, detailData));
            return masterRow;
        }

        /// <summary>
        /// Lists the values of one column of a table, in row order.
        /// </summary>
        protected static object[] ColumnValues(DataTable table, string columnName)
        {
            return table.Rows.Cast<DataRow>().Select(row => row[columnName]).ToArray();
        }
    }
}

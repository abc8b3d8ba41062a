using System.Data;
using System.Data.SQLite;
using System.IO;

namespace Bralerio.Shared.DataAccess
{
    /// <summary>
    /// DataLib is the database handle every business class is built with; it opens the SQLite
    /// connections of the data layer and runs scripts such as the schema file.
    /// </summary>
    public class DataLib
    {
        // PRIVATE MEMBER VARIABLES ***********************************************

        private string connectionString = null;

        // CONSTRUCTOR ************************************************************

        /// <summary>
        /// parameterized constructor that takes the SQLite connection string as parameter.
        /// </summary>
        /// <param name="connectionString">connection string, e.g. "Data Source=vmgold.db"</param>
        public DataLib(string connectionString)
        {
            this.connectionString = connectionString;
        }

        // FUNCTIONS ************************************************************

        /// <summary>
        /// ExecuteScript function is used to run every statement of a SQL script file, such as the schema.
        /// </summary>
        /// <param name="scriptFileName">path of the script file</param>
        public void ExecuteScript(string scriptFileName)
        {
            SQLiteConnection connection = null;
            SQLiteCommand command = null;
            try
            {
                connection = OpenConnection();
                command = connection.CreateCommand();
                command.CommandText = File.ReadAllText(scriptFileName);
                command.ExecuteNonQuery();
            }
            catch
            {
                throw;
            }
            finally
            {
                if (command != null)
                {
                    command.Dispose();
                }
                if (connection != null)
                {
                    connection.Dispose();
                }
                command = null;
                connection = null;
            }
        }

        /// <summary>
        /// OpenConnection function is used to open a connection that reads INTEGER columns as Int32
        /// and BIT columns as Boolean, as SQL Server's int and bit would give.
        /// </summary>
        /// <returns>an open connection</returns>
        internal SQLiteConnection OpenConnection()
        {
            SQLiteConnection connection = new SQLiteConnection(connectionString);
            connection.Flags |= SQLiteConnectionFlags.UseConnectionTypes;
            connection.Open();
            connection.AddTypeMapping("INTEGER", DbType.Int32, true);
            return connection;
        }
    }
}

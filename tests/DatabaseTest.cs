using System;
using System.IO;
using Bralerio.Shared.DataAccess;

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
    }
}

using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Data.Sqlite;

namespace QUAVADOR.DotNetUtils.DB
{
    /// <summary>
    /// The SQLite database the program works on.
    /// </summary>
    public static class SQLiteHelper
    {
        internal static string ConnectionString { get; private set; }

        public static void SetDBPath(string dbPath)
        {
            ConnectionString = new SqliteConnectionStringBuilder { DataSource = dbPath }.ToString();
        }

        internal static SqliteConnection OpenConnection()
        {
            var connection = new SqliteConnection(ConnectionString);
            connection.Open();
            return connection;
        }

        /// <summary>
        /// Runs a statement whose values are given as parameters (@name -> value); returns the rows
        /// changed.
        /// </summary>
        public static int ExecuteNonQuery(string sql, IDictionary<string, object> parameters = null)
        {
            using (var connection = OpenConnection())
            using (var command = CreateCommand(connection, sql, parameters))
            {
                return command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Runs a query whose values are given as parameters and returns its rows.
        /// </summary>
        public static DataTable ExecuteDataTable(string sql, IDictionary<string, object> parameters = null)
        {
            using (var connection = OpenConnection())
            using (var command = CreateCommand(connection, sql, parameters))
            using (var reader = command.ExecuteReader())
            {
                var table = new DataTable();
                table.Load(reader);
                return table;
            }
        }

        static SqliteCommand CreateCommand(SqliteConnection connection, string sql, IDictionary<string, object> parameters)
        {
            var command = new SqliteCommand(sql, connection);
            foreach (var parameter in parameters ?? new Dictionary<string, object>())
                command.Parameters.AddWithValue(parameter.Key, parameter.Value ?? System.DBNull.Value);
            return command;
        }
    }

    /// <summary>
    /// Brings the database up to the newest version of a version file:
    /// &lt;SqliteVersion&gt;&lt;Version No="1"&gt;SQL...&lt;/Version&gt;...&lt;/SqliteVersion&gt;.
    /// </summary>
    public static class SQLiteUpdateUtil
    {
        /// <summary>
        /// Runs, in order of their numbers, the scripts newer than the database's user_version, each in
        /// one transaction that also sets user_version to its number.
        /// </summary>
        public static void UpdateDb(string versionXmlPath)
        {
            var versions = XDocument.Load(versionXmlPath).Root.Elements("Version")
                .Select(t => new { No = (int)t.Attribute("No"), Sql = t.Value })
                .OrderBy(t => t.No);
            using (var connection = SQLiteHelper.OpenConnection())
            {
                long current;
                using (var command = new SqliteCommand("PRAGMA user_version", connection))
                    current = (long)command.ExecuteScalar();
                foreach (var version in versions.Where(t => t.No > current))
                {
                    using (var transaction = connection.BeginTransaction())
                    using (var command = new SqliteCommand(version.Sql, connection, transaction))
                    {
                        command.ExecuteNonQuery();
                        command.CommandText = $"PRAGMA user_version = {version.No}";
                        command.ExecuteNonQuery();
                        transaction.Commit();
                    }
                }
            }
        }
    }
}

/*
 * Holds one SQLite connection to Launcher.db3 in the app's files directory. getInstance creates it
 * under a static lock, and the constructor makes sure the MyAppsModel table exists before any
 * read. GetMyAllApps steps through rows with the low-level SQLite3 statement calls, locking on the
 * connection while it does, and builds each model by column position. The column order of the
 * SELECT must match the indexes used when reading.
 */
using System.Collections.Generic;
using System.IO;
using EventApp.Core.Model;
using SQLite;

namespace RenleDex.LauncherLib.DB
{
    /// <summary>
    /// The launcher's database: the event apps added to the launcher, each with its own sign-in.
    /// </summary>
    public class LauncherSQLClient
    {
        static LauncherSQLClient instance;
        static readonly object instanceLock = new object();
        readonly SQLiteConnection conn;

        public static LauncherSQLClient getInstance()
        {
            // The lock makes concurrent first calls share one instance and one connection.
            lock (instanceLock)
            {
                if (instance == null)
                {
                    instance = new LauncherSQLClient();
                }
                return instance;
            }
        }

        private LauncherSQLClient()
        {
            conn = new SQLiteConnection(Path.Combine(Android.App.Application.Context.FilesDir.AbsolutePath, "Launcher.db3"));
            // sqlite-net creates the table if it's missing and keeps rows that already exist.
            conn.CreateTable<MyAppsModel>();
        }

        /// <summary>
        /// The launcher's apps by name. MyAppsModel has no parameterless constructor, so the rows are read
        /// column by column.
        /// </summary>
        public List<MyAppsModel> GetMyAllApps()
        {
            // This keeps other code that also locks on conn from using the connection during the
            // read.
            lock (conn)
            {
                var apps = new List<MyAppsModel>();
                var stmt = SQLite3.Prepare2(conn.Handle, "SELECT Id, Name, EncryptId, IconUrl, AuthToken, IsActive FROM MyAppsModel ORDER BY Name;");
                try
                {
                    // Step gives Row for each result row; Done, or any error result, ends the
                    // loop.
                    while (SQLite3.Step(stmt) == SQLite3.Result.Row)
                    {
                        // A NULL Id stays null instead of being read as 0.
                        var id = SQLite3.ColumnType(stmt, 0) == SQLite3.ColType.Null ? (int?)null : SQLite3.ColumnInt(stmt, 0);
                        apps.Add(new MyAppsModel(id, SQLite3.ColumnString(stmt, 1), SQLite3.ColumnString(stmt, 2), SQLite3.ColumnString(stmt, 3))
                        {
                            AuthToken = SQLite3.ColumnString(stmt, 4),
                            IsActive = SQLite3.ColumnInt(stmt, 5) != 0
                        });
                    }
                }
                finally
                {
                    // The statement is released even when a step or the model's constructor
                    // throws.
                    SQLite3.Finalize(stmt);
                }
                return apps;
            }
        }
    }
}

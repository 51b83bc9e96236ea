/*
 * Supports the reader's tests against a local MySQL database. Reset truncates the tables and seeds
 * hubs, and Query returns rows as pipe-joined strings for direct comparison. Instance builds
 * settings that point at that database. Open shows a FormMain with those settings and returns once
 * its loading worker is idle, and Read runs the datafeed worker on given files and returns once it
 * is idle.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using dummyReader;
using MySql.Data.MySqlClient;

namespace ReaderTests
{
    /// <summary>
    /// The local test database (superticker, user Updater, password in READER_DB_PASSWORD, made
    /// from src/schema.sql) and instances pointed at it.
    /// </summary>
    static class Db
    {
        /// <summary>
        /// Falls back to a fixed password when READER_DB_PASSWORD is unset, so Instance and the
        /// connection string below always agree.
        /// </summary>
        public static readonly string Password = Environment.GetEnvironmentVariable("READER_DB_PASSWORD") ?? "reader-ci";
        /// <summary>
        /// The password is concatenated into the string, so a ';' in it would end the password key
        /// early.
        /// </summary>
        static readonly string connectionString = "server=127.0.0.1;user id=Updater;password=" + Password + ";database=superticker;port=3306";

        /// <summary>
        /// Every instance uses the same local server and channel Circle, ignores rating bugs and
        /// keeps times as read. Only the content group varies, and it is Global by default.
        /// </summary>
        public static Instance Instance(string contentGroup = "Global")
        {
            return new Instance
            {
                name = "test",
                MySQLServer = "127.0.0.1",
                MySQLUserid = "Updater",
                MySQLPassword = Password,
                MySQLPort = 3306,
                DatabaseName = "superticker",
                flowURL = "localhost/chameleon",
                channel = "Circle",
                ignoreRatingsBugs = true,
                convertFromUTC = false,
                contentGroup = contentGroup
            };
        }

        /// <summary>Empties every table, then adds the given hubs.</summary>
        public static void Reset(params string[] hubs)
        {
            // TRUNCATE also restarts each table's auto-increment IDs, so every test starts from
            // the same numbering.
            foreach (string table in new[] { "sr_users_hub", "channel", "named_asset", "channel_segment_schedule", "named_asset_schedule_master", "named_asset_schedule", "data_source" })
            {
                Execute("TRUNCATE TABLE " + table);
            }
            foreach (string hub in hubs)
            {
                // Each hub is passed as @p0, which Query binds by position.
                Execute("INSERT INTO sr_users_hub (hub_name) VALUES (@p0)", hub);
            }
        }

        private static void Execute(string sql, params object[] values)
        {
            // Runs the statement through Query and discards any rows.
            Query(sql, values);
        }

        /// <summary>Each row's columns joined with '|', NULL as "NULL".</summary>
        public static List<string> Query(string sql, params object[] values)
        {
            List<string> rows = new List<string>();
            using (MySqlConnection connection = new MySqlConnection(connectionString))
            using (MySqlCommand command = new MySqlCommand(sql, connection))
            {
                for (int i = 0; i < values.Length; i++)
                {
                    // Values bind by position: the first is @p0, the second @p1.
                    command.Parameters.AddWithValue("@p" + i, values[i]);
                }
                connection.Open();
                using (MySqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Columns are joined in select order: a channel named Circle with no hub
                        // becomes "Circle|NULL".
                        rows.Add(string.Join("|", Enumerable.Range(0, reader.FieldCount).Select(c => reader.IsDBNull(c) ? "NULL" : reader.GetValue(c).ToString())));
                    }
                }
            }
            return rows;
        }

        /// <summary>Opens an instance as the main window does and waits for its database check.</summary>
        public static FormMain Open(Instance instance)
        {
            FormMain form = new FormMain();
            form.Settings(instance);
            form.Show();
            // Returns only once the loading worker is idle, so the database check has finished and
            // set the form's fields.
            Ui.PumpUntil(() => !Ui.Get<BackgroundWorker>(form, "bgWorkerLoading").IsBusy);
            return form;
        }

        /// <summary>Hands the files to the datafeed worker as Choose Schedule Files does, and waits.</summary>
        public static void Read(FormMain form, params string[] filenames)
        {
            BackgroundWorker worker = Ui.Get<BackgroundWorker>(form, "bgWorkerDatafeed");
            // The whole array is the worker's single argument.
            worker.RunWorkerAsync(filenames);
            // Reading is over once the worker is no longer busy, and callers assert on the tables
            // straight after.
            Ui.PumpUntil(() => !worker.IsBusy);
        }
    }
}

// Stand-in for the ReaderUtils library that FormMain uses: SourceTracking, which gives every data
// source that writes schedule rows an ID kept in the data_source table (see src/schema.sql).
// Only the members FormMain calls are here.
using MySql.Data.MySqlClient;

namespace ReaderUtils
{
    public class SourceTracking
    {
        public enum SourceType
        {
            Flow
        }

        private readonly MySqlConnection connection;
        private readonly string table;

        /// <param name="connection">An open connection.</param>
        /// <param name="database">The database that holds data_source; empty for the connection's own.</param>
        public SourceTracking(MySqlConnection connection, string database)
        {
            this.connection = connection;
            table = string.IsNullOrEmpty(database) ? "data_source" : "`" + database + "`.data_source";
        }

        /// <summary>
        /// The ID of the source row holding exactly these values; the row is created when there is
        /// none.
        /// </summary>
        public int GetSourceId(string name, string shortName, SourceType type, string url, string description)
        {
            using (MySqlCommand command = connection.CreateCommand())
            {
                command.Parameters.AddWithValue("@name", name);
                command.Parameters.AddWithValue("@shortName", shortName);
                command.Parameters.AddWithValue("@type", type.ToString());
                command.Parameters.AddWithValue("@url", url);
                command.Parameters.AddWithValue("@description", description);
                command.CommandText = "SELECT ID FROM " + table + " WHERE name <=> @name AND short_name <=> @shortName AND type <=> @type AND url <=> @url AND description <=> @description ORDER BY ID LIMIT 1";
                object id = command.ExecuteScalar();
                if (id != null)
                {
                    return System.Convert.ToInt32(id);
                }
                command.CommandText = "INSERT INTO " + table + " (name, short_name, type, url, description) VALUES (@name, @shortName, @type, @url, @description)";
                command.ExecuteNonQuery();
                return (int)command.LastInsertedId;
            }
        }
    }
}

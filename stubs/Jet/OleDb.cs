// Stand-in for the Jet 4.0 OLE DB engine, which Mono lacks: OleDbConnection, OleDbCommand and
// OleDbDataAdapter, with the members that DatabaseProcess calls, handing on to SQLite
// (Mono.Data.Sqlite). The tests compile src/DatabaseProcess/*.cs with these types in place of
// System.Data.OleDb's. The file name comes from "Data Source=" of the connection string; a
// database file that doesn't exist yet is made from the SQL file of the same name beside it
// (Configuration\RecordTemplate.sql for Configuration\RecordTemplate.mdb), if there is one.
using System.Data;
using System.IO;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    public sealed class OleDbConnection : IDisposable
    {
        private readonly string fileName;

        public OleDbConnection(string connectionString)
        {
            string dataSource = connectionString.Substring(connectionString.IndexOf("Data Source=") + "Data Source=".Length);
            fileName = dataSource.Trim().Replace('\\', Path.DirectorySeparatorChar);
        }

        internal SqliteConnection Connection { get; private set; }

        public void Open()
        {
            bool isNew = !File.Exists(fileName);
            string schemaFile = Path.ChangeExtension(fileName, ".sql");
            Connection = new SqliteConnection("Data Source=" + fileName);
            Connection.Open();
            if (isNew && File.Exists(schemaFile))
            {
                using (var command = new SqliteCommand(File.ReadAllText(schemaFile), Connection))
                {
                    command.ExecuteNonQuery();
                }
            }
        }

        public void Close()
        {
            if (Connection != null)
            {
                Connection.Close();
            }
        }

        public void Dispose()
        {
            Close();
        }
    }

    public sealed class OleDbCommand : IDisposable
    {
        private readonly SqliteCommand command;

        public OleDbCommand(string sql, OleDbConnection connection)
        {
            command = new SqliteCommand(sql, connection.Connection);
        }

        public int ExecuteNonQuery()
        {
            return command.ExecuteNonQuery();
        }

        public void Dispose()
        {
            command.Dispose();
        }
    }

    /// <summary>
    /// Opens its connection for Fill if it is closed, as the OLE DB adapter does.
    /// </summary>
    public sealed class OleDbDataAdapter
    {
        private readonly string sql;
        private readonly OleDbConnection connection;

        public OleDbDataAdapter(string sql, OleDbConnection connection)
        {
            this.sql = sql;
            this.connection = connection;
        }

        public int Fill(DataTable table)
        {
            if (connection.Connection == null)
            {
                connection.Open();
            }
            return new SqliteDataAdapter(sql, connection.Connection).Fill(table);
        }
    }
}

/*
 * Runs one SQL query through OLE DB against ConnectionString and returns its rows as a DataTable,
 * disposing the connection after each query.
 */
using System.Data;
using System.Data.OleDb;

namespace DatabaseProcess
{
    /// <summary>
    /// A file that tables are read from.
    /// </summary>
    public class HistoryDatabase
    {
        public string ConnectionString { get; set; }

        public DataTable Query(string sql)
        {
            using (var connection = new OleDbConnection(ConnectionString))
            {
                var table = new DataTable();
                new OleDbDataAdapter(sql, connection).Fill(table);
                return table;
            }
        }
    }
}

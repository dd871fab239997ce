using System.Data.OleDb;

namespace DatabaseProcess
{
    /// <summary>
    /// A record file that rows are inserted into. The connection opens from ConnectionString
    /// at the first insert after OleDbConn has been set to null.
    /// </summary>
    public class ArrayDatabase
    {
        public string ConnectionString { get; set; }

        public OleDbConnection OleDbConn { get; set; }

        /// <summary>
        /// Runs the INSERT; false when the file can't be opened or the statement fails. It never
        /// throws, as SaveCanMessage calls it on the UI thread without a catch.
        /// </summary>
        public bool Insert(string sql)
        {
            try
            {
                if (OleDbConn == null)
                {
                    OleDbConn = new OleDbConnection(ConnectionString);
                    OleDbConn.Open();
                }

                using (var command = new OleDbCommand(sql, OleDbConn))
                {
                    command.ExecuteNonQuery();
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        public void DisconnectDb()
        {
            if (OleDbConn != null)
            {
                OleDbConn.Close();
            }
        }
    }
}

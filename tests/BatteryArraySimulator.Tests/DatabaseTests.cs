/*
 * Copies Access database templates from the Configuration folder beside the test binaries into
 * temporary files, writes rows through ArrayDatabase and counts them back through
 * HistoryDatabase.Query. It also loads the history segment tables into a BatteryPackViewModel and
 * checks how the pack sizes its history byte buffer and unpacks one 4-byte count per segment from
 * it.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using DatabaseProcess;
using ViewModel;
using Xunit;

namespace BatteryArraySimulator.Tests
{
    public class DatabaseTests
    {
        private const string Provider = "Provider=Microsoft.Jet.OLEDB.4.0; Data Source=";
        /// <summary>
        /// Ends with a backslash so that file names can be appended by plain concatenation.
        /// </summary>
        private static readonly string ConfigurationFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Configuration") + @"\";
        private static readonly string HistorySegmentsFile = ConfigurationFolder + "HistorySegments.mdb";

        /// <summary>
        /// A fresh copy of a template, as CreateNewDbFile makes it.
        /// </summary>
        private static string CopyTemplate(string template, string table)
        {
            string templateFile = ConfigurationFolder + template + ".mdb";
            // Queries the table in the template itself before any copy is made; the result is not
            // used.
            new HistoryDatabase { ConnectionString = Provider + templateFile }.Query("SELECT * FROM " + table);
            // A GUID name gives every call its own file, so the two copies in a test never share
            // rows.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".mdb");
            File.Copy(templateFile, file, true);
            return file;
        }

        /// <summary>
        /// Opens a separate HistoryDatabase for each read, independent of the connection that wrote
        /// the rows.
        /// </summary>
        private static DataTable ReadAll(string file, string table)
        {
            return new HistoryDatabase { ConnectionString = Provider + file }.Query("SELECT * FROM " + table);
        }

        [Fact]
        public void ArrayDatabaseRecordsIntoItsFileUntilItIsSwitchedToANewOne()
        {
            // Two copies of the same template let the rows written before and after the switch be
            // counted per file.
            string first = CopyTemplate("RecordTemplate", "Message");
            string second = CopyTemplate("RecordTemplate", "Message");
            const string Sql = "INSERT INTO Message ([TimeStamp], MsgGroup, MsgId, DevId, Data, StringId, Sender) VALUES " +
                               "('14.12.2026 10:00:00', '4', '51', '00', '01 02', '2', 'Pcs')";
            // The Message insert is expected to land in the file named by the connection string at
            // that moment.
            var db = new ArrayDatabase { ConnectionString = Provider + first };
            Assert.True(db.Insert(Sql));

            // As CreateNewDbFile switches the alarm/warning file.
            db.DisconnectDb();
            // The connection object is cleared and the connection string is rebuilt in two steps,
            // provider first and then file; after this the inserts are expected to go only to the
            // second file.
            db.OleDbConn = null;
            db.ConnectionString = Provider;
            db.ConnectionString += second;
            Assert.True(db.Insert(Sql));
            Assert.True(db.Insert(Sql));
            // Insert reports a statement the file does not accept by returning false; the test
            // expects no exception.
            Assert.False(db.Insert("INSERT INTO Voltage (StrNum) VALUES ('1')"));
            // Closes the connection before both files are read back through new connections.
            db.DisconnectDb();

            // One insert before the switch and two after give counts of 1 and 2.
            Assert.Equal(1, ReadAll(first, "Message").Rows.Count);
            Assert.Equal(2, ReadAll(second, "Message").Rows.Count);
        }

        [Fact]
        public void UpdateHistoryDataGivesEachSegmentItsCount()
        {
            var historyDb = new HistoryDatabase { ConnectionString = Provider + HistorySegmentsFile };
            var pack = new BatteryPackViewModel(0);
            // Tables are loaded in the order CurrentX, Power, Temperature, Voltage, each sorted by
            // ID; the concatenation below assumes the same segment order.
            pack.InitCurrentHistorySegments(historyDb.Query("SELECT * FROM CurrentX ORDER BY ID ASC"));
            pack.InitPowerHistorySegments(historyDb.Query("SELECT * FROM Power ORDER BY ID ASC"));
            pack.InitTemperatureHistorySegments(historyDb.Query("SELECT * FROM Temperature ORDER BY ID ASC"));
            pack.InitVoltageHistorySegments(historyDb.Query("SELECT * FROM Voltage ORDER BY ID ASC"));
            // Sizes HistoryMsgAmount, IsHistoryDataReceived and HistoryBytes from the loaded
            // segments, so it must run before the buffer is filled.
            pack.UpdateHistoryIndexValue();
            var segments = pack.CurrentHistory.Concat(pack.PowerHistory).Concat(pack.TemperatureHistory)
                               .Concat(pack.VoltageHistory).ToList();
            // Writes bytes 1 to 112: four consecutive bytes for each of the 28 segments.
            for (int k = 0; k < segments.Count * 4; k++)
            {
                pack.HistoryBytes[k] = (byte)(k + 1);
            }
            pack.UpdateHistoryData();

            // 28 segments take 112 bytes; at 6 bytes per message that rounds up to (112 + 5) / 6 =
            // 19 messages and a 114-byte buffer.
            Assert.Equal(28, segments.Count);
            Assert.Equal((28 * 4 + 5) / 6, pack.HistoryMsgAmount);
            Assert.Equal(pack.HistoryMsgAmount, pack.IsHistoryDataReceived.Length);
            Assert.Equal(pack.HistoryMsgAmount * 6, pack.HistoryBytes.Length);
            // Each count is read big-endian from its four bytes: segment 0 gets 0x01020304 and
            // segment 1 gets 0x05060708.
            Assert.Equal(Enumerable.Range(0, 28).Select(k => (uint)(((4 * k + 1) << 24) | ((4 * k + 2) << 16) | ((4 * k + 3) << 8) | (4 * k + 4))),
                         segments.Select(s => s.Count));
        }
    }
}

/*
 * Builds a new SQLite data file for each instance in its own temp folder and fills the ERP tables
 * with one customer, one staff member, three articles with a colour each, two code rows, three
 * texts and six sample orders. Every insert goes through the same RunSQL path that the document's
 * query uses, so the schema script runs before each statement. Parameters gives what SetUp
 * receives, and Query fills the three-column filter row and merges what BuildCYBENOData returns
 * into a new DataSet.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OracleClient;
using System.IO;
using System.Linq;
using System.Text;
using WPFExcelReport;

namespace WPFExcelReport.Tests
{
    /// <summary>
    /// A temporary ERP data file with sample orders, and the document's parameters and query as
    /// the host and CYBENO join them.
    /// </summary>
    public class ErpData
    {
        /// <summary>
        /// A new GUID folder for each instance keeps tests from sharing a data file, and it also
        /// serves as ROOTDRIVE, so exports land under it.
        /// </summary>
        public readonly string Folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        public readonly IntexReptServBLClient Proxy;

        public ErpData()
        {
            Directory.CreateDirectory(Folder);
            Proxy = new IntexReptServBLClient(Path.Combine(Folder, "erp.db"));
            Insert("KDSTAMM", "00", "000001", Erp("上海客户"));
            Insert("HRSTAMM", "00", "ZHANG", Erp("张三"));
            Insert("VAART", "00", "K1", "A1", Erp("涤纶A100"), "G01");
            // A2's stored name differs from every other text, so a result row for A2 shows which
            // source its description came from.
            Insert("VAART", "00", "K1", "A2", Erp("旧名"), "G01");
            Insert("VAART", "00", "K1", "B1", Erp("丝绸B200"), "G01");
            foreach (string art in new[] { "A1", "A2", "B1" })
            {
                // Each article gets colour 001, the colour that every Order uses.
                Insert("VAFARBEN", "00", "K1", art, "001", Erp("红色"));
            }
            // Keys are padded to 23 characters before the final "V", and each stored value starts
            // with "A" before the encoded text.
            Insert("SDDAT", "0253", "00SMP".PadRight(23) + "V", "A" + Erp("手样"));
            Insert("SDDAT", "0178", "00G01".PadRight(23) + "V", "A" + Erp("面料"));
            Insert("TXTIND", "00", "VAD", "P1", "K1A2");
            Insert("TXTKON", "00", "P1", Erp("棉布A100"));
            // P2 and P3 share one key, so STRAGG joins both texts, and the tests expect them in
            // insert order, "加急,样布".
            Insert("TXTIND", "00", "VKT", "P2", "H1000001001IVVT");
            Insert("TXTKON", "00", "P2", Erp("加急"));
            Insert("TXTIND", "00", "VKT", "P3", "H1000001001IVVT");
            Insert("TXTKON", "00", "P3", Erp("样布"));
            // The description comes from the VAD text for A2 and from VAABEZ for A1.
            Order("H1", "000001", 20240110, "A2", "NA");
            // Of these orders the tests expect only H1/000001 and Y1/000002; each later order
            // differs from those in one field: article, date, order kind or sa value.
            Order("Y1", "000002", 20240120, "A1", "NA");
            Order("H1", "000003", 20240115, "B1", "NA");
            Order("H1", "000004", 20231231, "A1", "NA");
            Order("K1", "000005", 20240115, "A1", "NA");
            Order("H1", "000006", 20240115, "A1", "AJ");
        }

        /// <summary>Text as the ERP stores it: one character for each GB2312 byte.</summary>
        public static string Erp(string text)
        {
            // Each GB2312 byte becomes the Latin-1 character with the same code, so "张三", two
            // characters and four bytes, is stored as four characters.
            return Encoding.GetEncoding("ISO-8859-1").GetString(Encoding.GetEncoding("gb2312").GetBytes(text));
        }

        private void Order(string krs, string lfd, int neudat, string art, string sa)
        {
            // Besides the five arguments, every order has position 001, kind SMP, customer 000001,
            // staff ZHANG, colour 001, 20240201 and a final "N".
            Insert("VKPOS", "00", krs, lfd, "001", "SMP", neudat, "000001", "ZHANG", "K1", art, "001", sa,
                0, 20240201, 0, 0, 0, 0, "N");
        }

        private void Insert(string table, params object[] values)
        {
            // Values are bound in order as :P0, :P1 and so on, so they must follow the column
            // order of the table in schema.sql; Insert("TXTKON", "00", "P1", x) runs INSERT INTO
            // TXTKON VALUES (:P0,:P1,:P2).
            Proxy.RunSQL("INSERT INTO " + table + " VALUES (" + string.Join(",", values.Select((v, i) => ":P" + i)) + ")",
                values.Select((v, i) => new { v, i }).ToDictionary(p => "P" + p.i, p => p.v));
        }

        /// <summary>The parameters that the host hands to SetUp.</summary>
        public Dictionary<string, object> Parameters()
        {
            // ExcelFile has no folder here, and ROOTDRIVE is the temp folder, so the export
            // creates its folder there.
            return new Dictionary<string, object>
            {
                { "OracleDB", new OracleConnection() },
                { "proxy", Proxy },
                { "Company", "EVBEREL" },
                { "ExcelFile", "EVBERELReport.xls" },
                { "ROOTDRIVE", Folder },
            };
        }

        /// <summary>Runs the query as btnQuery_Click does, on the filter row as SetUp builds it.</summary>
        public DataSet Query(IntexReptServBLClient proxy, string descr, string from, string end)
        {
            // The proxy is set by hand, so a test can hand in a client whose data file cannot be
            // opened.
            CYBENOData data = new CYBENOData();
            data.OracleDB = new OracleConnection();
            data.proxy = proxy;
            DataTable tableUI = new DataTable("UIData");
            tableUI.Columns.Add("DESCR", typeof(string));
            tableUI.Columns.Add("FROMDNDATE", typeof(string));
            tableUI.Columns.Add("ENDDNDATE", typeof(string));
            DataRow dwUI = tableUI.NewRow();
            dwUI["DESCR"] = descr;
            dwUI["FROMDNDATE"] = from;
            dwUI["ENDDNDATE"] = end;
            DataSet setUI = new DataSet();
            setUI.Merge(data.BuildCYBENOData(dwUI));
            return setUI;
        }
    }
}

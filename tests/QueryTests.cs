/*
 * Checks GetDate's formatting and the document's query: which sample orders pass the description
 * and date filters, that their ERP text comes back decoded, and that a data file that cannot be
 * opened gives an empty DataSet instead of an exception.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using WPFExcelReport;
using Xunit;

namespace WPFExcelReport.Tests
{
    public class QueryTests
    {
        /// <summary>
        /// GetDate reads SelectedDate through dynamic, so this class works in place of a
        /// DatePicker.
        /// </summary>
        public class Picker
        {
            public DateTime? SelectedDate;
        }

        [Fact]
        public void GetDateGivesEightDigitsOrEmpty()
        {
            CYBENOData data = new CYBENOData();
            Assert.Equal("20240105", data.GetDate(new Picker { SelectedDate = new DateTime(2024, 1, 5) }));
            Assert.Equal("", data.GetDate(new Picker()));
        }

        [Fact]
        public void QueryReturnsDecodedOrdersInRangeMatchingTheDescription()
        {
            ErpData erp = new ErpData();
            DataTable table = erp.Query(erp.Proxy, "A100", "20240101", "20240131").Tables["WASTAMM"];

            // Left out: B200's description, the order of 2023, the K order and the AJ order.
            Assert.Equal(new[] { "H1", "Y1" }, table.Rows.Cast<DataRow>().Select(r => r["VKPAUFKRS"].ToString()));
            DataRow first = table.Rows[0];
            // The only row of the second query below is also numbered 1, so ORDERNO counts from 1
            // within each result.
            Assert.Equal("1", first["ORDERNO"].ToString());
            Assert.Equal("手样", first["TYPE"]);
            Assert.Equal("上海客户", first["CUNAME"]);
            Assert.Equal("棉布A100", first["DESCR"]);
            Assert.Equal("面料", first["ARTNAME"]);
            // STAFF holds the colour name, not a person's.
            Assert.Equal("红色", first["STAFF"]);
            Assert.Equal("张三", first["SACHB"]);
            Assert.Equal("加急,样布", first["REMARK"]);
            Assert.Equal("涤纶A100", table.Rows[1]["DESCR"]);
            // No text rows belong to the Y1 order, and REMARK comes back as "" rather than DBNull.
            Assert.Equal("", table.Rows[1]["REMARK"]);

            // A description typed in Chinese matches the text as the ERP stores it.
            table = erp.Query(erp.Proxy, "棉布", "20240101", "20240131").Tables["WASTAMM"];
            Assert.Equal(new[] { "1" }, table.Rows.Cast<DataRow>().Select(r => r["ORDERNO"].ToString()));
        }

        [Fact]
        public void FailingServiceGivesEmptyDataSet()
        {
            ErpData erp = new ErpData();
            // The folder "missing" is never created, so the data file cannot be opened, and the
            // query yields a DataSet with no tables.
            IntexReptServBLClient broken = new IntexReptServBLClient(Path.Combine(erp.Folder, "missing", "erp.db"));
            Assert.Equal(0, erp.Query(broken, "", "20000000", "99999999").Tables.Count);
        }
    }
}

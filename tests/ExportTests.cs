/*
 * Runs the export the way the button does, on query results or on an empty set, then reads the
 * written .xls back with NPOI to check the caption row and the rows below it. The expected path is
 * built from today's date, as the file name is.
 */
using System;
using System.Data;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Xunit;

namespace WPFExcelReport.Tests
{
    public class ExportTests
    {
        /// <summary>Exports as btnEXCEL_Click does and reads back sheet 1 of the file.</summary>
        private static ISheet Export(ErpData erp, DataSet setUI)
        {
            CYBENOData m_DataX = new CYBENOData(erp.Parameters());
            m_DataX.exAgent._app.Visible = false;
            CYBENOReport m_Export = new CYBENOReport(erp.Parameters());
            m_Export.dsSource = setUI;
            m_Export.PrintType = "OpenExcel";
            // The report writes through the agent that the data layer's constructor created, since
            // BaseReport's constructors create none.
            m_Export.exAgent = m_DataX.exAgent;
            m_Export.WriteExcelReport("OpenExcel");

            string file = Path.Combine(erp.Folder, "手样订单", "手样订单" + DateTime.Now.ToString("yyyyMMdd") + ".xls");
            using (FileStream stream = File.OpenRead(file))
            {
                ISheet sheet = new HSSFWorkbook(stream).GetSheetAt(0);
                // Row 0 holds the captions from TYPE in column A to REMARK in column R, eighteen
                // columns, as many as the expected values below.
                Assert.Equal("TYPE", sheet.GetRow(0).GetCell(0).StringCellValue);
                Assert.Equal("REMARK", sheet.GetRow(0).GetCell(17).StringCellValue);
                return sheet;
            }
        }

        [Fact]
        public void ExportWritesQueriedRowsBelowTheCaptions()
        {
            ErpData erp = new ErpData();
            ISheet sheet = Export(erp, erp.Query(erp.Proxy, "A100", "20240101", "20240131"));

            string[] expected = { "手样", "20240110", "上海客户", "H1", "1", "1", "棉布A100", "面料", "20240201",
                "0", "0", "0", "0", "红色", "张三", "NORMAL", "N", "加急,样布" };
            for (int i = 0; i < expected.Length; i++)
            {
                Assert.Equal(expected[i], sheet.GetRow(1).GetCell(i).StringCellValue);
            }
            Assert.Equal("Y1", sheet.GetRow(2).GetCell(3).StringCellValue);
            // Only two orders pass the filter, so no fourth row is written.
            Assert.Null(sheet.GetRow(3));
        }

        [Fact]
        public void ExportBeforeAnyQueryGivesCaptionsOnly()
        {
            ErpData erp = new ErpData();
            // An empty DataSet still gives the caption row, but nothing at row 1.
            Assert.Null(Export(erp, new DataSet()).GetRow(1));
        }
    }
}

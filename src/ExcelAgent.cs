using System.Data;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace WPFExcelReport
{
    /// <summary>
    /// Writes the .xls reports: opens a template, adds the report's sheet, fills a sheet from a
    /// table and saves the workbook. Sheets, rows and columns count from 1, as in Excel.
    /// </summary>
    public class ExcelAgent
    {
        public Microsoft.Office.Interop.Excel.Application _app = new Microsoft.Office.Interop.Excel.Application();
        public string Company;
        public string strExcelFile;
        /// <summary>Where Save("") writes the workbook; set by CreateNewSheet.</summary>
        public string FileName;
        private IWorkbook workbook;
        private ISheet sheet;

        /// <summary>Releases the open workbook when it is the one named name.</summary>
        public void CheckWorkBook(string name)
        {
            if (workbook != null && Path.GetFileNameWithoutExtension(FileName) == name)
            {
                Close();
            }
        }

        public void Open(string path)
        {
            using (FileStream stream = File.OpenRead(path))
            {
                workbook = new HSSFWorkbook(stream);
            }
        }

        /// <summary>
        /// Adds a sheet named for the report and sets FileName to fileName in the working folder.
        /// </summary>
        public void CreateNewSheet(string fileName, string standard, string sheetName, string abptype, string remark)
        {
            workbook.CreateSheet(sheetName);
            FileName = Path.Combine(Path.GetTempPath(), fileName);
        }

        public void SetCurrentSheet(int index)
        {
            sheet = workbook.GetSheetAt(index - 1);
        }

        /// <summary>Writes each row's values from the cell (row, column) on, with no header.</summary>
        public void DataTableToExcel(DataTable table, int row, int column)
        {
            foreach (DataRow dataRow in table.Rows)
            {
                IRow sheetRow = sheet.GetRow(row - 1) ?? sheet.CreateRow(row - 1);
                for (int i = 0; i < table.Columns.Count; i++)
                {
                    sheetRow.CreateCell(column - 1 + i).SetCellValue(dataRow[i].ToString());
                }
                row++;
            }
        }

        public void Save(string path)
        {
            using (FileStream stream = File.Create(path == "" ? FileName : path))
            {
                workbook.Write(stream);
            }
        }

        public void Close()
        {
            workbook.Close();
            workbook = null;
            sheet = null;
        }
    }
}

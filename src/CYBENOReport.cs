/*
 * Writes the current query result into a copy of an Excel template and stores it as a dated file
 * in a fixed folder below the report root. WriteExcelReport sets the template and sheet settings,
 * picks the folder, and calls ServerShareFile. ServerShareFile has CreateFile open the template,
 * add a sheet, fill it through FillInExcelData, save and close it, and return the saved path.
 * ServerShareFile then moves that file to the final name, replacing any older copy, and can open
 * it in Excel. exAgent and dsSource must be set before WriteExcelReport runs, because these steps
 * use them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OracleClient;
using System.IO;
using System.Windows;
using ReflectionStudio.Core;
using ReflectionStudio.Core.Events;
using ReflectionStudio.Core.Helpers;

namespace WPFExcelReport
{
    #region CYBENOReport
    class CYBENOReport : BaseReport
    {
        public OracleConnection OracleDB;
        public IntexReptServBLClient proxy;
        public OracleCommand orlReadCommand = new OracleCommand();
        private Dictionary<string, object> dicParamater;
        public DataSet setUI = new DataSet();
        public DataSet dsResult;


        private string ABPAUFFKRS;
        private string ABPAUFFLFD;
        private string ABPAUFFPOS;
        private string DocType;

        private string CellName = "";
        private string CellValue = "";
        private string strCompany;
        private string strExcelFile;

        private Dictionary<string, int> qpplan = new Dictionary<string, int>();
        #region Constructor
        //basic Construct
        public CYBENOReport()
        {
        }
        /// <summary>
        /// Company and ExcelFile must be in the dictionary, or the indexer throws. ROOTDRIVE is
        /// optional and falls back to C:\IntexReport as the base for the output folder.
        /// </summary>
        public CYBENOReport(Dictionary<string, object> dicParamater)
            : base(dicParamater)
        {
            strCompany = dicParamater["Company"].ToString().Trim();
            strExcelFile = dicParamater["ExcelFile"].ToString().Trim();
            if (dicParamater.ContainsKey("ROOTDRIVE"))
            {
                Root = dicParamater["ROOTDRIVE"].ToString();
            }
            else
            {
                Root = @"C:\IntexReport";
            }
        }
        /// <summary>
        /// The data is always written starting at row 2, column 1, whatever xStart and yStart are.
        /// </summary>
        public void FillInExcelData(DataSet setSource, int xStart = 2, int yStart = 1)
        {
            try
            {
                DataTable dtSource = setSource.Tables["WASTAMM"];
                // The column list fixes which query columns reach the sheet and the order in which
                // they are handed to DataTableToExcel. Merging with MissingSchemaAction.Ignore
                // copies only source columns whose names match, so columns such as VKPPOSTYP,
                // CUSTOMER or ARTGRP are left out. A listed column that the source lacks stays
                // empty.
                DataTable dtSheet = new DataTable();
                dtSheet.Columns.Add("TYPE", typeof(string));
                dtSheet.Columns.Add("VKPNEUDAT", typeof(string));
                dtSheet.Columns.Add("CUNAME", typeof(string));
                dtSheet.Columns.Add("VKPAUFKRS", typeof(string));
                dtSheet.Columns.Add("ORDERNO", typeof(string));
                dtSheet.Columns.Add("ITEM", typeof(string));
                dtSheet.Columns.Add("DESCR", typeof(string));
                dtSheet.Columns.Add("ARTNAME", typeof(string));
                dtSheet.Columns.Add("VKPLIEFTERM", typeof(string));
                dtSheet.Columns.Add("VKPVERZTERM1", typeof(string));
                dtSheet.Columns.Add("VKPVERZTERM2", typeof(string));
                dtSheet.Columns.Add("VKPVERZTERM3", typeof(string));
                dtSheet.Columns.Add("VKPVERZTERM4", typeof(string));
                dtSheet.Columns.Add("STAFF", typeof(string));
                dtSheet.Columns.Add("SACHB", typeof(string));
                dtSheet.Columns.Add("STATUS", typeof(string));
                dtSheet.Columns.Add("VKPERL", typeof(string));
                dtSheet.Columns.Add("REMARK", typeof(string));
                dtSheet.Merge(dtSource, false, MissingSchemaAction.Ignore);

                exAgent.DataTableToExcel(dtSheet, 2, 1);
            }
            catch (Exception ex)
            {

                Tracer.Error(ex.StackTrace, ex);

            }
        }
        #endregion

        #region WriteExcelReport
        /// <summary>
        /// WriteExcelReport
        /// </summary>
        public override void WriteExcelReport(string fileType)
        {

            bool OpenWBFlag = false;
            try
            {
                // These values replace whatever the constructor read, so every report uses this
                // template and the VK02YF standard that CreateFile passes to CreateNewSheet.
                strCompany = "EVBEREL";
                strExcelFile = @"EVBEREL\EVBERELReport.xls";
                this.Standard = "VK02YF";
                TemplatePath = Path.Combine(PathHelper.ApplicationPath, @"Report\EVBEREL\EVBERELReport.xls");
                
                destfolder = SetFolder(Root, "手样订单");
                // Eight digits, yyyyMMdd, so that no two dates give the same name.
                string date = System.DateTime.Now.ToString("yyyyMMdd");
    
                // The sheet and the final file share this name, so running the export again on the
                // same day replaces that day's file.
                string shareFileName = "手样订单" + date;
                
                exAgent.CheckWorkBook(shareFileName);
                ServerShareFile("", year, month, shareFileName, fileType);
                 
            }
            catch (Exception ex)
            {

                Tracer.Error(ex.StackTrace, ex);

            }
        }
        #endregion

        #region ServerShareFile
        /// <summary>
        /// ServerShareFile 
        /// </summary>
        /// <param name="KRS"></param>
        /// <param name="year"></param>
        /// <param name="month"></param>
        private void ServerShareFile(string KRS, string year, string month, string shareFileName, string fileType)
        {
            string oldFileName = "";
            try
            {
                filename = destfolder + "\\" + shareFileName + ".xls";
                oldFileName = CreateFile(shareFileName);
                // File.Move does not overwrite, so an existing file with the final name is deleted
                // first.
                if (File.Exists(filename))
                {
                    File.Delete(filename);
                }
                File.Move(oldFileName, filename);

                // Excel is started only when fileType is exactly "OpenExcel"; any other value just
                // leaves the file in the folder.
                if (fileType == "OpenExcel")
                {
                    System.Diagnostics.Process.Start(@"EXCEL.EXE", filename);
                }
            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }
            finally
            {
                // After a successful move the old path no longer exists, so this only removes a
                // copy left behind when the move failed. If CreateFile returned "", File.Exists is
                // false and nothing is deleted.
                if (File.Exists(oldFileName))
                {
                    File.Delete(oldFileName);
                }
            }
        }
        #endregion

        #region CreateFile
        private string CreateFile(string shareFileName)
        {
            string fileName = "";
            try
            {
                string abptype = "";
                // The template must be open before the sheet is created, FileName is read right
                // after CreateNewSheet, and sheet 1 is selected before filling. On an exception
                // the method returns whatever name it had by then, which is "" if the failure came
                // before FileName was read.
                exAgent.Open(TemplatePath);
                exAgent.Company = strCompany;
                exAgent.strExcelFile = strExcelFile;
                exAgent.CreateNewSheet(shareFileName + ".xls", this.Standard, shareFileName, abptype, "");
                fileName = exAgent.FileName;
                exAgent.SetCurrentSheet(1);
                FillInExcelData(dsSource, 3, 1);
                exAgent.Save("");
                exAgent.Close();
            }
            catch (Exception ex)
            {

                Tracer.Error(ex.StackTrace, ex);

            }
            return fileName;
        }
        #endregion
}
    #endregion
}

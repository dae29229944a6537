using System;
using System.Collections.Generic;
using System.Data;
using System.IO;

namespace WPFExcelReport
{
    /// <summary>
    /// Base of the Excel reports: the agent that writes the workbook, the data, and where the
    /// file goes.
    /// </summary>
    public class BaseReport
    {
        public ExcelAgent exAgent;
        public DataSet dsSource;
        public string PrintType;
        public string Root;
        public string Standard;
        public string TemplatePath;
        public string destfolder;
        public string filename;
        public string year = DateTime.Now.Year.ToString();
        public string month = DateTime.Now.Month.ToString();

        public BaseReport()
        {
        }

        public BaseReport(Dictionary<string, object> dicParamater)
        {
        }

        /// <summary>Creates the folder root\name when it is missing and returns its path.</summary>
        public string SetFolder(string root, string name)
        {
            string folder = Path.Combine(root, name);
            Directory.CreateDirectory(folder);
            return folder;
        }

        public virtual void WriteExcelReport(string fileType)
        {
        }
    }
}

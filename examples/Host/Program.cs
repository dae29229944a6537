// The start: does the report host program's part for the sample-order document. It creates the
// document, hands it its parameters with SetUp and shows it.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.OracleClient;
using System.Windows;
using WPFExcelReport;

namespace Host
{
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            CYBENO document = new CYBENO();
            document.SetUp(new Dictionary<string, object>
            {
                { "OracleDB", new OracleConnection() },
                { "proxy", new IntexReptServBLClient(ConfigurationManager.AppSettings["ReportData"]) },
                { "Company", "EVBEREL" },
                { "ExcelFile", @"EVBEREL\EVBERELReport.xls" },
                { "ROOTDRIVE", ConfigurationManager.AppSettings["ROOTDRIVE"] },
            });
            new Application().Run(new Window { Title = document.Name, Content = document });
        }
    }
}

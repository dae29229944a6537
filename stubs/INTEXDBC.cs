// Plain stand-in for the ERP database helper. The document only creates it in SetUp.
using System.Data.OracleClient;
using WPFExcelReport;

namespace INTEX.DataBase.Tools
{
    public class INTEXDBC
    {
        public INTEXDBC(OracleConnection OracleDB, IntexReptServBLClient proxy)
        {
        }
    }
}

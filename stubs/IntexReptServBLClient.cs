// Working replacement for the report service and the ERP's Oracle database behind it: it runs
// the SQL it is given, unchanged, on a SQLite data file, with the Oracle functions the SQL calls.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Mono.Data.Sqlite;

namespace WPFExcelReport
{
    public class IntexReptServBLClient
    {
        private static readonly string schema = File.ReadAllText(
            Path.Combine(ReflectionStudio.Core.Helpers.PathHelper.ApplicationPath, "schema.sql"));
        private readonly string dataFile;

        static IntexReptServBLClient()
        {
            SqliteFunction.RegisterFunction(typeof(Nvl));
            SqliteFunction.RegisterFunction(typeof(ToNumber));
            SqliteFunction.RegisterFunction(typeof(StrAgg));
        }

        /// <param name="dataFile">the SQLite file that holds the ERP's tables</param>
        public IntexReptServBLClient(string dataFile)
        {
            this.dataFile = dataFile;
        }

        /// <summary>
        /// Runs sql with the named parameters and returns the rows of a query as one table, column
        /// names in upper case as Oracle gives unquoted names.
        /// </summary>
        public DataSet RunSQL(string sql, Dictionary<string, object> parameters)
        {
            using (SqliteConnection connection = new SqliteConnection("Data Source=" + dataFile))
            {
                connection.Open();
                SqliteCommand command = connection.CreateCommand();
                // Oracle's LIKE is case sensitive.
                command.CommandText = "PRAGMA case_sensitive_like = ON;" + schema;
                command.ExecuteNonQuery();

                command = connection.CreateCommand();
                command.CommandText = sql;
                foreach (KeyValuePair<string, object> parameter in parameters)
                {
                    command.Parameters.Add(new SqliteParameter(":" + parameter.Key, parameter.Value));
                }
                DataSet result = new DataSet();
                new SqliteDataAdapter(command).Fill(result);
                foreach (DataTable table in result.Tables)
                {
                    foreach (DataColumn column in table.Columns)
                    {
                        column.ColumnName = column.ColumnName.ToUpperInvariant();
                    }
                }
                return result;
            }
        }

        [SqliteFunction(Name = "NVL", Arguments = 2, FuncType = FunctionType.Scalar)]
        private class Nvl : SqliteFunction
        {
            public override object Invoke(object[] args)
            {
                return args[0] is DBNull ? args[1] : args[0];
            }
        }

        [SqliteFunction(Name = "TO_NUMBER", Arguments = 1, FuncType = FunctionType.Scalar)]
        private class ToNumber : SqliteFunction
        {
            public override object Invoke(object[] args)
            {
                if (args[0] is DBNull || args[0].ToString().Trim() == "")
                {
                    return DBNull.Value;
                }
                return double.Parse(args[0].ToString().Trim(), System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        /// <summary>Joins the group's non-null values with commas.</summary>
        [SqliteFunction(Name = "STRAGG", Arguments = 1, FuncType = FunctionType.Aggregate)]
        private class StrAgg : SqliteFunction
        {
            public override void Step(object[] args, int stepNumber, ref object contextData)
            {
                List<string> values = (List<string>)(contextData ?? (contextData = new List<string>()));
                if (!(args[0] is DBNull))
                {
                    values.Add(args[0].ToString());
                }
            }

            public override object Final(object contextData)
            {
                List<string> values = (List<string>)contextData;
                return values == null || values.Count == 0 ? (object)DBNull.Value : string.Join(",", values);
            }
        }
    }
}

/*
 * Fetches sales order positions for a date range and a description filter from Oracle and returns
 * them as one table named WASTAMM. GetVK02 builds a parameterised query that joins the position
 * table with customer, staff, article and colour tables, and gets the result from Connect2Proxy.
 * It then turns seven text columns from one-character-per-byte form back into GB2312 Chinese.
 * BuildCYBENOData is the entry point the page calls; it wraps GetVK02 so that an exception ends in
 * a logged error and an empty DataSet instead of a throw.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Data.OracleClient;
using ReflectionStudio.Core.Events;


namespace WPFExcelReport
{
    #region CYBENOData
    /// <summary>
    /// OracleDB, orlReadCommand and Connect2Proxy are not declared here, so they come from
    /// BaseFunction; the page sets OracleDB and proxy on the instance before querying.
    /// </summary>
    public class CYBENOData : BaseFunction
    {
        #region -- constructor
        public CYBENOData()
        {
        }
        public CYBENOData(Dictionary<string, object> DicGlobalPara)
            : base(DicGlobalPara)
        {
        }
        #endregion
        /// <summary>
        /// GetVK02
        /// </summary>
        /// <returns></returns>
        public DataSet GetVK02(DataRow dwUI)
        {
            DataSet resDataSet;
            DataSet setData = new DataSet();
            string Tablename = "WASTAMM";
            // These three reads sit outside the try block, so a missing column in dwUI throws to
            // the caller, where BuildCYBENOData catches it. A DBNull value reads as an empty
            // string.
            string descr = dwUI["DESCR"].ToString().Trim();
            string FROMDNDATE = dwUI["FROMDNDATE"].ToString().Trim();
            string ENDDNDATE = dwUI["ENDDNDATE"].ToString().Trim();
            try
            {
                // A new command is created from the connection on every call, so parameters from
                // an earlier query never carry over.
                orlReadCommand = OracleDB.CreateCommand();
                // The inner query keeps positions whose VKPAUFKRS starts with H or Y and whose
                // VKPSA is not 'AJ', with VKPNEUDAT inside the inclusive range of the two bounds.
                // DESCR is computed from a text lookup with VAABEZ as fallback, so its LIKE filter
                // has to sit in the outer query, where the alias exists. STATUS tests DELAY first:
                // with VKPVERZTERM3 = 5 and VKPLIEFTERM = 0 the result is DELAY, not SCHEDULE.
                // TO_NUMBER turns a key such as '000123' into 123, so ORDERNO and ITEM sort
                // numerically.
                orlReadCommand.CommandText = " SELECT * FROM (SELECT A.VKPPOSTYP,(select substr(sddaten, 2, 20) " +
                                             "from sddat  where sdsa = '0253' and substr(sdkey, 24, 1) = 'V' " +
                                             "and substr(sddaten, 1, 1) = 'A'  and substr(sdkey, 3, 3) = A.VKPPOSTYP) AS TYPE, " +
                                             " A.VKPNEUDAT,to_number(A.VKPKUNDNR) as customer,trim(B.KDKNAME) as cuname, " +
                                             " A.VKPAUFKRS,TO_NUMBER(A.VKPAUFLFD) AS ORDERNO,to_number(A.VKPAUFPOS) AS ITEM, " +
                                             " NVL((SELECT MAX(TRIM(T2.TXTKTEXT)) AS YARN from txtind T1, TXTKON T2 " +
                                             " where T1.txtitxtart = 'VAD' AND T1.TXTIMANDANT = T2.TXTKMANDANT " +
                                             " AND T1.TXTIPIND = T2.TXTKPIND AND A.VKPKOLL || TRIM(A.VKPART) = TRIM(T1.TXTISIND)), " +
                                             " D.VAABEZ)AS DESCR,D.VAAARTGRP AS ARTGRP, " +
                                             " (select substr(sddaten, 2, 20) from sddat where sdsa = '0178' " +
                                             " and substr(sdkey, 24, 1) = 'V' and substr(sddaten, 1, 1) = 'A' " +
                                             " and substr(sdkey, 3, 3) = D.VAAARTGRP) as ARTNAME, " +
                                             " A.VKPWUTERM,A.VKPLIEFTERM,A.VKPVERZTERM1,A.VKPVERZTERM2,A.VKPVERZTERM3,A.VKPVERZTERM4, " +
                                             " E.VAFARTBEZ AS STAFF,TRIM(C.HRNNAME) AS SACHB, " +
                                             " (CASE WHEN A.VKPVERZTERM3>A.VKPLIEFTERM THEN 'DELAY' WHEN A.VKPLIEFTERM = 0 " +
                                             " THEN 'SCHEDULE' ELSE 'NORMAL' END) AS STATUS,A.VKPERL, " +
                                             " (SELECT STRAGG(trim(TXTKTEXT))   FROM TXTIND X, TXTKON Y WHERE X.TXTIMANDANT = Y.TXTKMANDANT " +
                                             " AND X.TXTITXTART = 'VKT' AND X.TXTIPIND = Y.TXTKPIND AND X.TXTISIND LIKE '%IVVT%' " +
                                             " AND SUBSTR(X.TXTISIND,1,11) = A.VKPAUFKRS||A.VKPAUFLFD||A.VKPAUFPOS) AS REMARK " +
                                             " FROM VKPOS A,KDSTAMM B,HRSTAMM C,VAART D,VAFARBEN E " +
                                             " WHERE A.VKPMANDANT = B.KDMANDANT AND A.VKPKUNDNR = B.KDKUNDNR " +
                                             " AND A.VKPMANDANT = C.HRMANDANT AND A.VKPSACHBE = C.HRBENID " +
                                             " AND A.VKPMANDANT = D.VAAMANDANT AND A.VKPKOLL = D.VAAKOLL " +
                                             " AND A.VKPART = D.VAAART AND A.VKPSA <>'AJ' " +
                                             " AND A.VKPMANDANT = E.VAFMANDANT AND A.VKPKOLL = E.VAFKOLL " +
                                             " AND A.VKPART = E.VAFART AND A.VKPFARBE = E.VAFFARBE  " +
                                             " AND (A.VKPAUFKRS LIKE 'H%' OR A.VKPAUFKRS LIKE 'Y%') " +
                                             " AND (A.VKPNEUDAT >= :FROMDNDATE AND " +
                                             " A.VKPNEUDAT <= :ENDDNDATE)) " +
                                             " WHERE DESCR LIKE '%' || :DESCR || '%' " +
                                             " ORDER BY VKPNEUDAT,VKPAUFKRS,ORDERNO,ITEM  ";
                // With an empty description the outer filter becomes LIKE '%%', which keeps every
                // row whose DESCR is not null. A row with neither lookup text nor VAABEZ is always
                // dropped.
                orlReadCommand.Parameters.Add("FROMDNDATE", OracleType.NVarChar).Value = FROMDNDATE;
                orlReadCommand.Parameters.Add("ENDDNDATE", OracleType.NVarChar).Value = ENDDNDATE;
                // The stored text holds one character for each GB2312 byte (see below), so the
                // description is sent in that same form for LIKE to match Chinese text.
                orlReadCommand.Parameters.Add("DESCR", OracleType.NVarChar).Value = Encoding.GetEncoding("ISO-8859-1").GetString(Encoding.GetEncoding("gb2312").GetBytes(descr));

                resDataSet = Connect2Proxy(orlReadCommand);
                // When Connect2Proxy returns no table, the renaming and decoding are skipped and
                // the caller gets an empty set.
                if (resDataSet.Tables.Count > 0)
                {
                    // The page binds its grid to WASTAMM and the Excel export reads that table by
                    // the same name, so both depend on this rename.
                    resDataSet.Tables[0].TableName = Tablename;
                    foreach (DataRow r in resDataSet.Tables[Tablename].Rows)
                    {
                        // Each text value is trimmed and turned into bytes with ISO-8859-1, which
                        // maps character codes 0 to 255 one to one onto bytes. Those bytes are
                        // then decoded as GB2312. Null values come back as empty strings rather
                        // than DBNull. Numeric and date columns are left untouched.
                        Byte[] btype = Encoding.GetEncoding("ISO-8859-1").GetBytes(r["TYPE"].ToString().Trim());
                        string str = Encoding.GetEncoding("gb2312").GetString(btype);
                        r["TYPE"] = str;

                        btype = Encoding.GetEncoding("ISO-8859-1").GetBytes(r["CUNAME"].ToString().Trim());
                        str = Encoding.GetEncoding("gb2312").GetString(btype);
                        r["CUNAME"] = str;

                        btype = Encoding.GetEncoding("ISO-8859-1").GetBytes(r["DESCR"].ToString().Trim());
                        str = Encoding.GetEncoding("gb2312").GetString(btype);
                        r["DESCR"] = str;

                        btype = Encoding.GetEncoding("ISO-8859-1").GetBytes(r["ARTNAME"].ToString().Trim());
                        str = Encoding.GetEncoding("gb2312").GetString(btype);
                        r["ARTNAME"] = str;

                        btype = Encoding.GetEncoding("ISO-8859-1").GetBytes(r["STAFF"].ToString().Trim());
                        str = Encoding.GetEncoding("gb2312").GetString(btype);
                        r["STAFF"] = str;

                        btype = Encoding.GetEncoding("ISO-8859-1").GetBytes(r["SACHB"].ToString().Trim());
                        str = Encoding.GetEncoding("gb2312").GetString(btype);
                        r["SACHB"] = str;

                        btype = Encoding.GetEncoding("ISO-8859-1").GetBytes(r["REMARK"].ToString().Trim());
                        str = Encoding.GetEncoding("gb2312").GetString(btype);
                        r["REMARK"] = str;
                         
                    }
                }
                // The merge is the last step in the try, so after any exception setData is still
                // empty and the method never returns null.
                setData.Merge(resDataSet);
            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }
            return setData;
        }
        /// <summary>
        /// BuildCYBENOData
        /// </summary>
        /// <param name="dwUI"></param>
        /// <returns></returns>
        public DataSet BuildCYBENOData(DataRow dwUI)
        {
            // The merge hands back a DataSet separate from the one GetVK02 built. An exception,
            // such as a missing dwUI column, leaves it empty.
            DataSet resDataSet = new DataSet();
            DataSet setData = new DataSet();
            try
            {                
                setData = GetVK02(dwUI);
                resDataSet.Merge(setData);
            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }
            return resDataSet;
        }
    }
    #endregion

}

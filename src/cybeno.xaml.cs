/*
 * Lets a user filter orders by description text and a date range, shows the result in a grid and
 * exports it to Excel. SetUp must run first: it takes the connection and proxy from the parameter
 * dictionary and creates the CYBENOData instance and the UIData table. Window_Loaded then creates
 * the single dwUI row from that table. Each query copies the filters into dwUI, passes it to
 * BuildCYBENOData and binds the grid to the WASTAMM table of setUI, which the Excel button later
 * hands to a CYBENOReport.
 */
using System;
using System.Collections.Generic;
using System.Data.OracleClient;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ReflectionStudio.Components.UserControls;
using ReflectionStudio.Core.Events;
using ReflectionStudio.Core.Helpers;
using INTEX.DataBase.Tools;


namespace WPFExcelReport
{
    /// <summary>
    /// CYBENO.xaml 的交互逻辑
    /// </summary>
    public partial class CYBENO : DocumentBase
    {
        #region "system common variables"
        public OracleConnection OracleDB;
        public IntexReptServBLClient proxy;
        private Dictionary<string, object> dicParamater;
        public DataSet dsResult;
        #region General Class
        private CYBENOData m_Data;             
        private CYBENOData m_DataX;
        #endregion
        #region General Paramaters
        public DataSet dsParamaters;
        public DataRow dwABPOS;
        public INTEXDBC INTEXDBC;
        #endregion
        #region "General Command"
        public OracleCommand orlReadCommand = new OracleCommand();
        #endregion
        #endregion

        public DataSet setUI = new DataSet();
        private DataRow dwUI;
        private DataTable tableUI;

        private string fromdndate = "";     //FROM_DN_DATE日期
        private string enddndate = "";      //END_DN_DATE日期
        public CYBENO()
        {
            InitializeComponent();
            this.Name = "手样订单";
        }

        public override void SetUp(Dictionary<string, object> dicParamater)
        {

            base.SetUp(dicParamater);
            InitializeComponent();
            this.dicParamater = dicParamater;
            // OracleDB and proxy must be present with these types, or the lookup or cast throws.
            // Both are handed to m_Data, so its queries use this same connection.
            OracleDB = (OracleConnection)dicParamater["OracleDB"];
            proxy = (IntexReptServBLClient)dicParamater["proxy"];
            orlReadCommand = OracleDB.CreateCommand();
            orlReadCommand.Parameters.Add("OrdNum", OracleType.NVarChar).Value = "";
            //类初始化            
            m_Data = new CYBENOData();
            m_Data.OracleDB = OracleDB;
            m_Data.proxy = proxy;
            INTEXDBC = new INTEXDBC(OracleDB, proxy);

            // Single-row holder for the query filters passed to CYBENOData. Its column names
            // must match what GetVK02 reads.
            tableUI = new DataTable("UIData");
            tableUI.Columns.Add("DESCR", typeof(string));
            tableUI.Columns.Add("FROMDNDATE", typeof(string));
            tableUI.Columns.Add("ENDDNDATE", typeof(string));
        }


        /// <summary>
        /// 数据绑定
        /// </summary>
        private void InitDataBinding()
        {

        }

      

        /// <summary>
        /// 当初始化加载的时候执行
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {

                // dwUI is created once and never added to tableUI; every query overwrites this
                // same detached row.
                dwUI = tableUI.NewRow();
                InitDataBinding();

            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }

        }
        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnQuery_Click(object sender, EventArgs e)
        {
            try
            {
                using (LongOperation Long = new LongOperation(this, "读取符合条件的记录"))
                {
                    // Clearing first keeps a new result from being merged onto the previous rows,
                    // which would otherwise mix the two queries.
                    setUI.Clear();
                    setUI.AcceptChanges();

                    //取得查询条件
                    string descr = txtDESCR.Text.Trim();

                    // An unset start date becomes "00000000" and an unset end date becomes
                    // "99999999", so the string range in SQL covers every date. These defaults
                    // then stay in the fields for later queries.
                    if (fromdndate == "")
                    {
                        fromdndate = "00000000";
                    }
                    if (enddndate == "")
                    {
                        enddndate = "99999999";
                    }

                    dwUI["DESCR"] = descr;
                    dwUI["FROMDNDATE"] = fromdndate;
                    dwUI["ENDDNDATE"] = enddndate;

                    setUI.Merge(m_Data.BuildCYBENOData(dwUI));
                    // If the query returned no table, Tables["WASTAMM"] is null and the grid is
                    // left with no data.
                    MasterDg.DataContext = setUI.Tables["WASTAMM"];
    
                }
            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }
        }

      

        private void btnEXCEL_Click(object sender, RoutedEventArgs e)
        {

            // A new data object is built for each export from the full parameter dictionary. Its
            // exAgent is made invisible and handed to the report, so both work through the same
            // agent object.
            m_DataX = new CYBENOData(dicParamater);
            m_DataX.exAgent._app.Visible = false;
            m_DataX.OracleDB = OracleDB;
            m_DataX.proxy = proxy;
            CYBENOReport m_Export = new CYBENOReport(dicParamater);
            // The report writes whatever setUI holds: the last query result, or an empty set if no
            // query has run yet.
            m_Export.dsSource = setUI;
            m_Export.PrintType = "OpenExcel";
            m_Export.exAgent = m_DataX.exAgent;
            m_Export.WriteExcelReport("OpenExcel");
        }


        private void txtDESCR_KeyUp(object sender, KeyEventArgs e)
        {
            // Only Enter triggers a query. Passing null sender and arguments works because
            // btnQuery_Click uses neither.
            if (e.Key != Key.Return)
                return;

             btnQuery_Click(null, null);
        }

        
        private void FROM_DN_DATE_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // The field is cleared before GetDate, so if GetDate throws it stays empty and the
                // next query uses the open lower bound instead of an old date.
                fromdndate = "";
                fromdndate = m_Data.GetDate(sender);

            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }
        }
        private void END_DN_DATE_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Same pattern as the start date: a failed read leaves the field empty, so the
                // next query falls back to the open upper bound.
                enddndate = "";
                enddndate = m_Data.GetDate(sender);
            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }
        }

        
    }

 }

// Plain stand-in for Excel's application object, which the Excel agent's _app stands for.
// The workbook itself is written by the agent with NPOI; no Excel runs.
namespace Microsoft.Office.Interop.Excel
{
    public class Application
    {
        public bool Visible { get; set; }
    }
}

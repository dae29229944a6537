// Plain stand-ins for the report host program's library: the document base class, the grid,
// the tracer, the busy indicator and the application path. Only the members this document calls.
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;

namespace ReflectionStudio.Components.UserControls
{
    /// <summary>The base of the host's documents; the host calls SetUp before it shows one.</summary>
    public class DocumentBase : UserControl
    {
        public virtual void SetUp(Dictionary<string, object> dicParamater)
        {
        }
    }
}

namespace Labs.Filtering
{
    /// <summary>The host's grid.</summary>
    public class FilteringDataGrid : DataGrid
    {
    }
}

namespace ReflectionStudio.Core.Events
{
    public static class Tracer
    {
        public static void Error(string message, Exception ex)
        {
            Console.Error.WriteLine(ex.Message + Environment.NewLine + message);
        }
    }
}

namespace ReflectionStudio.Core.Helpers
{
    /// <summary>Shows the wait cursor while it lives.</summary>
    public class LongOperation : IDisposable
    {
        private readonly Cursor previous;

        public LongOperation(object owner, string message)
        {
            previous = Mouse.OverrideCursor;
            Mouse.OverrideCursor = Cursors.Wait;
        }

        public void Dispose()
        {
            Mouse.OverrideCursor = previous;
        }
    }

    public static class PathHelper
    {
        /// <summary>The folder that the running program was loaded from.</summary>
        public static string ApplicationPath
        {
            get { return AppDomain.CurrentDomain.BaseDirectory; }
        }
    }
}

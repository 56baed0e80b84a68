/*
 * A WPF user control for report package settings that keeps its UIContext in its own resource
 * dictionary and loads two hand cursors from the entry assembly's embedded resources.
 */
using System.IO;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Input;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Interaction logic for ReportPackageParametersView.xaml
    /// </summary>
    public partial class ReportPackageParametersView : UserControl, IView, IUIContextAware
    {
        public ReportPackageParametersView(UIContext uiContext)
        {
            // The context and cursors are put into Resources before InitializeComponent, so they
            // are already present when the XAML loads.
            UIContext = uiContext;
            LoadResource();
            InitializeComponent();
        }

        private void LoadResource()
        {
            // Read the cursor resource.
            Stream myStream = Assembly.GetEntryAssembly().GetManifestResourceStream("Belridor.Gulliver.QuantumResi.Resources.Images." + "OpenHandCursor.cur");
            // A missing embedded cursor is skipped silently. The stream is only needed to
            // construct the Cursor and is released right after.
            if (myStream != null)
            {
                var c = new Cursor(myStream);
                Resources.Add("OpenHandCursor", c);
                myStream.Close();
                myStream.Dispose();
            }
            myStream =
                 Assembly.GetEntryAssembly().GetManifestResourceStream("Belridor.Gulliver.QuantumResi.Resources.Images." + "CloseHandCursor.cur");
            if (myStream != null)
            {
                var c = new Cursor(myStream);
                Resources.Add("CloseHandCursor", c);
                myStream.Close();
                myStream.Dispose();
            }
        }

        public UIContext UIContext
        {
            get { return Resources["UIContext"] as UIContext; }
            private set { Resources["UIContext"] = value; }
        }
    }
}

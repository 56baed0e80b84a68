/*
 * Shows the BOM report parameters as a user control whose context and hand cursors live in its
 * resource dictionary. The constructor stores the UIContext and loads the cursors into Resources
 * before InitializeComponent, so the markup can find them by key when it loads. Focused text boxes
 * select their whole content, and a click on a group check box never leaves it in the mixed state.
 */
using System.IO;
using System.Reflection;
using System.Windows.Input;
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows.Controls;
using System.Windows;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Interaction logic for BOMReportParametersView.xaml
    /// </summary>
    public partial class BOMReportParametersView : UserControl, IView
    {
        #region Ctor
        public BOMReportParametersView(UIContext uiContext)
        {
            this.UIContext = uiContext;
            LoadResource();
            InitializeComponent();
        }
        #endregion

        #region IView Members

        public Belridor.Gulliver.UIFramework.WpfCore.UIContext UIContext
        {
            // Read from and written to the Resources entry keyed UIContext, so the markup reaches
            // the same object; the getter gives null if that entry holds something else.
            get
            {
                return this.Resources["UIContext"] as Belridor.Gulliver.UIFramework.WpfCore.UIContext;
            }
            private set
            {
                this.Resources["UIContext"] = value;
            }
        }

        #endregion

        #region Private Methods
        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            if (sender is TextBox)
            {
                ((TextBox)sender).SelectAll();
            }
        }

        private void ReportItemGroupCheckBox_Clicked(object sender, RoutedEventArgs e)
        {
            // A click that cycles a three-state box to null is turned to false, so the user only
            // ever checks or unchecks a group.
            CheckBox checkbox = e.Source as CheckBox;
            if(!checkbox.IsChecked.HasValue)
                checkbox.IsChecked = false;
        }
        
        private void LoadResource()
        {
            // A missing resource gives a null stream, and that cursor is then simply not added.
            using (Stream tempStream = System.Reflection.Assembly.GetEntryAssembly().GetManifestResourceStream("Belridor.Gulliver.QuantumResi.Resources.Images.OpenHandCursor.cur"))
            {
                if (tempStream != null)
                {
                    Cursor cursorOpenHand = new Cursor(tempStream);
                    Resources.Add("OpenHandCursor", cursorOpenHand);
                    tempStream.Close();
                    tempStream.Dispose();
                }
            }
            using (Stream tempStream = System.Reflection.Assembly.GetEntryAssembly().GetManifestResourceStream("Belridor.Gulliver.QuantumResi.Resources.Images.CloseHandCursor.cur"))
            {
                if (tempStream != null)
                {
                    Cursor cursorCloseHand = new Cursor(tempStream);
                    Resources.Add("CloseHandCursor", cursorCloseHand);
                    tempStream.Close();
                    tempStream.Dispose();
                }
            }
        }
        #endregion


    }
}

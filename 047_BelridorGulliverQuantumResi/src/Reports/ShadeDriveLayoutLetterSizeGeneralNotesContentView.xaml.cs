/*
 * Letter-size general notes view whose constructor loads its markup and then stores the given
 * UIContext in its own resources under the key UIContext, where the markup can reach it.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Interaction logic for ShadeDriveLayoutLetterSizeGeneralNotesContentView.xaml
    /// </summary>
    public partial class ShadeDriveLayoutLetterSizeGeneralNotesContentView : UserControl, IView, IUIContextAware
    {
        #region Constructor

        public ShadeDriveLayoutLetterSizeGeneralNotesContentView(UIContext uiContext)
        {
            InitializeComponent();

            this.UIContext = uiContext;
        }

        #endregion

        #region Properties

        public UIContext UIContext
        {
            get
            {
                // Reads back through the resource entry; the as cast returns null if the entry is
                // missing or holds another type.
                return this.Resources["UIContext"] as UIContext;
            }
            private set
            {
                this.Resources["UIContext"] = value;
            }
        }

        #endregion
    }
}

/*
 * Hosts the details part of the where-programmed screen: it keeps the UI context it is constructed
 * with in its own resources and exposes its DataContext through IView.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// This represents the WhereProgrammedDetailsView class
    /// </summary>
    public sealed partial class WhereProgrammedDetailsView : UserControl, IView, IUIContextAware
    {
        /// <summary>
        /// Constructor WhereProgrammedDetailsView
        /// </summary>
        /// <param name="uiContext">uiContext</param>
        public WhereProgrammedDetailsView(UIContext uiContext)
        {
            InitializeComponent();
            UIContext = uiContext;
        }

        /// <summary>
        /// Gets UIContext
        /// </summary>
        public UIContext UIContext
        {
            get
            {
                // The as cast returns null when the "UIContext" entry is missing or holds
                // something other than a UIContext.
                return Resources["UIContext"] as UIContext;
            }

            private set
            {
                // Every read goes back to this dictionary entry, so the resource is the only store
                // for the context.
                Resources["UIContext"] = value;
            }
        }

        /// <summary>
        /// Gets or sets DataContext
        /// </summary>
        object IView.DataContext
        {
            get { return DataContext; }
            set { DataContext = value; }
        }
    }
}

/*
 * Code-behind for a small pop-up view that holds two text boxes, QuoteLabel and
 * DescriptionTextBox. CPQQuoteViewComposer registers it under the name QuoteInfoView so that it
 * shares the quote screen's view model, and its only work here is loading the XAML.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Quotes
{
    /// <summary>
    /// This class is used for interacting with offline quotes and associated projects.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Toolbox views will have high coupling according to the Gulliver Coding Standards Document. No other way around this.")]
    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Toolbox views will have high complexity according to the Gulliver Coding Standards Document. No other way around this.")]
    public partial class QuoteInfoView : UserControl, IView
    {
        #region Constructor(s)

        /// <summary>
        /// Initializes a new instance of the <see cref="QuoteInfoView"/> class.
        /// </summary>
        /// <param name="uiContext">Name of the UI Context.</param>
        public QuoteInfoView(UIContext uiContext)
        {            
            // Loads the stack of two text boxes declared in the XAML, which is all the setup this
            // view does.
            InitializeComponent();
        }

        #endregion
    }
}

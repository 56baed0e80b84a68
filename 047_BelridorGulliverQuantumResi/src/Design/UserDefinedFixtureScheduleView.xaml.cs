/*
 * Hosts the fixture schedule grid and moves keyboard focus within it. The constructor subscribes
 * to the BringNewFixtureScheduleIntoView event. The standalone view model publishes that event
 * after a delete with a row index and a column, and the handler forwards both to the grid. Through
 * the Loaded EventSetter in the XAML style, each cell text box focuses and selects its own text
 * when it loads. The last one opened is remembered so Dispose can detach that handler.
 */
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Interaction logic for UserDefinedFixtureScheduleView.xaml
    /// </summary>
    public partial class UserDefinedFixtureScheduleView : UserControl, IView, IDisposable
    {
        #region Fields

        /// <summary>
        /// Holds only the most recently loaded cell text box; earlier ones are replaced and not
        /// tracked.
        /// </summary>
        private TextBox lastOpendTextBox;

        #endregion Fields

        #region Ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="UserDefinedFixtureScheduleView"/> class.
        /// </summary>
        public UserDefinedFixtureScheduleView() : base()
        {
            InitializeComponent();

            Singleton<ServiceLocator>.Instance.GetEventMessenger().SubscribeToUICommunicationEvent<UICommunicationEvent>(this, BringCellIntoFocus, (UICommunicationType)QuantumResiUICommunicationType.BringNewFixtureScheduleIntoView);
        }

        #endregion Ctor

        #region Methods

        /// <summary>
        /// Handles the Loaded event of the FixtureScheduleCellTextBox control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void FixtureScheduleCellTextBox_Loaded(object sender, RoutedEventArgs e)
        {
            this.lastOpendTextBox = sender as TextBox;
            // Focus lands on whichever cell loaded last, so a newly shown editing cell receives
            // input straight away.
            lastOpendTextBox.FocusTextBoxWithSelection();
        }

        /// <summary>
        /// Brings the cell into focus.
        /// </summary>
        /// <param name="args">The <see cref="Belridor.Gulliver.UIFramework.WpfCore.Events.UIEventArgs"/> instance containing the event data.</param>
        private void BringCellIntoFocus(UIEventArgs args)
        {
            // If Data is null or not an object array, nothing is focused; otherwise both elements
            // must be boxed ints, as the view model sends {index, 0}.
            object[] fixtureIds = ((UIEventArgs<object>)args).Data as object[];

            if (fixtureIds != null) FixtureScheduleViewDataGrid.BringCellIntoFocus((int)fixtureIds[0], (int)fixtureIds[1]);
        }

        #endregion Methods

        #region IView Members

        /// <summary>
        /// Explicit implementation forwarding to the control's own DataContext, so a view model
        /// assigned through IView reaches the XAML bindings.
        /// </summary>
        object IView.DataContext { get => this.DataContext; set => this.DataContext = value; }

        #endregion IView Members

        #region IDisposable Members
        private bool disposed = false;

        /// <summary>
        /// disposes if not already disposed otherwise just marks disposed
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose off the resources, if and as required.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // A second Dispose call does nothing; only the explicit path detaches the handler from
            // the remembered text box.
            if (!this.disposed)
            {
                if (disposing)
                {
                    if (this.lastOpendTextBox != null)
                    {
                        this.lastOpendTextBox.Loaded -= this.FixtureScheduleCellTextBox_Loaded;
                        this.lastOpendTextBox = null;
                    }
                }
            }
            this.disposed = true;
        }

        #endregion IDisposable Members
    }
}

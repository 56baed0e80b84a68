/*
 * Code-behind of the Belridor fixture schedule grid, built the same way as the LSI view. It listens
 * for the BringNewFixtureScheduleIntoView message and focuses the grid cell at the published row
 * and column.
 */
using System;
using System.Windows.Controls;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Interaction logic for BelridorFixturesScheduleView.xaml
    /// </summary>
    public partial class BelridorFixturesScheduleView : UserControl, IView
    {
        public BelridorFixturesScheduleView()
        {
            this.InitializeComponent();

            ServiceLocator.Instance.GetEventMessenger().SubscribeToUICommunicationEvent<UICommunicationEvent>(this, FocusCellAndBringIntoView, QuantumResiUICommunicationType.BringNewFixtureScheduleIntoView);
        }

        private void FocusCellAndBringIntoView(UIEventArgs args)
        {
            // Data must be an object array with the int row at index 0 and the int column at index
            // 1. A payload that is not an array is skipped.
            object[] dataArray = ((UIEventArgs<Object>)args).Data as object[];

            if (dataArray != null)
            {
                this.BelridorFixtureScheduleViewDataGrid.FocusCellAndBringIntoView((int)dataArray[0],(int)dataArray[1]);
            }
        }

        #region IView Members
        /// <summary>
        /// This explicit IView member reads and writes the control's own DataContext, so a context
        /// assigned through IView is the one the XAML bindings use.
        /// </summary>
        object IView.DataContext
        {
            get { return base.DataContext; }
            set { base.DataContext = value; }
        }

        #endregion
    }
}

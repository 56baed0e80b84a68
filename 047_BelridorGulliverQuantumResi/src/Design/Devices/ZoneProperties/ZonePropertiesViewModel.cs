/*
 * Drives the zone properties popup. An ObjectSelectedEvent for the ZoneProperties context that
 * carries a zone stores that zone, and its area is then published as selected. Picking another
 * area moves the stored zone into that area, or into the next leaf below it, and publishes the
 * selection again. Done and Close both clear the stored zone, and Done also closes the popup.
 * Dispose clears it as well.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using System;
using System.Windows;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.Design.Devices.ZoneProperties
{
    #region Documentation

    /// Class Header section

    /// This class acts as the BindingContext for the ZonePropertiesView class.

    #endregion

    #region Class ZonePropertiesViewModel

    public partial class ZonePropertiesViewModel : ViewModelBase
    {
        #region Delegate Commands

        /// <summary>
        /// Gets the Done view delegate command
        /// </summary>
        public ICommand DoneCommand { get; private set; }

        public ICommand SelectedAreaChangedCommand { get; private set; }

        /// <summary>
        /// Gets the Close view delegate command
        /// </summary>
        public ICommand CloseCommand { get; private set; }

        #endregion

        /// <summary>
        ///  Intializes new instance of the delegate commands for ZonePropertiesViewModel
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();

            DoneCommand = new DelegateCommand<object>(SaveAndCloseZonePropertiesView);

            SelectedAreaChangedCommand = new DelegateCommand<object>(OnSelectedAreaChanged);

            CloseCommand = new DelegateCommand<object>(OnZonePropertiesClosed);
        }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // Only events for the ZoneProperties context whose data is a ZoneModelView reach
            // OnZonePropertiesSelected, because the filter runs before the handler.
            SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(OnZonePropertiesSelected,
                                                       (UIEventArgs args) =>
                                                       {
                                                           return args.UIContext == QuantumResiUIContext.ZoneProperties &&
                                                                  args.Data is ZoneModelView;
                                                       }, false);
        }

        protected void OnSelectedAreaChanged(object parameter)
        {
            if (parameter == null)
            {
                return;
            }
            AreaModelView temp = parameter as AreaModelView;
            // A non-leaf area is replaced by the leaf that GetNextLeafNode returns, and if that is
            // null the chosen area itself is used.
            if (!temp.IsLeaf)
            {
                AreaModelView leaf = temp.GetNextLeafNode();
                if (leaf != null)
                {
                    temp = leaf;
                }
            }

            MoveAssociatedZoneForControlStationDevice(temp);
        }

        private void MoveAssociatedZoneForControlStationDevice(AreaModelView newAreaZoneToBeMoved)
        {
            if (AssignedZoneModelView != null && newAreaZoneToBeMoved != null)
            {
                try
                {
                    // The target index is the last position in the destination's current zone
                    // list, e.g. 2 for an area that holds three zones.
                    newAreaZoneToBeMoved.MoveZone(newAreaZoneToBeMoved.ZoneModelViewCollection.Count - 1, AssignedZoneModelView);
                }
                catch (PreValidationException ex)
                {
                    // A PreValidationException is shown to the user instead of propagating, while
                    // any other exception still propagates after the finally block.
                    MessageDialogService.ShowError(ex.Message);
                }
                finally
                {
                    // Runs whether or not the move succeeded, so the selection is always
                    // republished from the zone's current area.
                    RaiseEventForSelectedArea();
                }
            }
        }

        private void SaveAndCloseZonePropertiesView(object parameter)
        {
            // Closes the popup by its view name and then clears the zone; the move itself already
            // happened when the area was picked.
            ClosePopupView("ZonePropertiesView");
            CleanUp();
        }

        private void OnZonePropertiesSelected(UIEventArgs args)
        {
            // The subscription filter ensures Data is a ZoneModelView, so SelectedArea can be read
            // straight after this assignment.
            AssignedZoneModelView = (args as UIEventArgs<object>).Data as ZoneModelView;
            RaiseEventForSelectedArea();
        }

        private void RaiseEventForSelectedArea()
        {
            // SelectedArea dereferences AssignedZoneModelView, so this is called only once a zone
            // has been assigned, either here or behind the null check in the move.
            UIEventArgs eventArgs = new UIEventArgs(UIContext, SelectedArea);
            EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(eventArgs);
            SelectedArea.IsSelected[UIContext] = true;
            RaisePropertyChangedEvent(nameof(SelectedArea));
        }

        private void OnZonePropertiesClosed(object parameter)
        {
            CleanUp();
        }

        private void CleanUp()
        {
           AssignedZoneModelView = null; 
        }

        protected override void Dispose(bool isDisposing)
        {
            CleanUp();
            base.Dispose(isDisposing);
        }
    }
    #endregion
}

/*
 * Handles the closing of the drag-selectable text popup host, provides a hook for the devices a
 * manipulator edits directly, and applies default engravings. The open host is kept in
 * currentURLDragSelectableTextBoxHost and is shared by the escape and closed handlers. Each
 * handler detaches itself, closes the stored host and clears the field. Only the closed handler
 * then calls SubscribeTo205UIEvents again, so escaping alone does not restore those subscriptions.
 * SetModelInfoObjectDefaultEngraving works out the application type from the UI context name. It
 * always sets engravings in PlacementManager, and in PanelBuilder only when
 * ApplyDefaultEngravingForPanelBasedDevices agrees.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Documents;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.ModelViews.Utilities;
using Belridor.Gulliver.Quote.Common;
using Belridor.Gulliver.QuantumResi.Programming.TimeClock;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using FamilyCategoryPlaceholderModelView = Belridor.Gulliver.ModelViews.FamilyCategoryPlaceholderModelView;
using Belridor.Gulliver.QuantumResi.Programming;
using Belridor.Gulliver.DomainObjects.Preferences;
using System.Windows.Controls;
using Belridor.Gulliver.QuantumResi.Programming.Designer.Tools;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public partial class DeviceLocationsViewModel : DomainDeviceViewModelBase
    {
        #region EventHandler

        //Handling ESC key press event of the popup.
        void ControlStationURLDragSelectableTextHostEscapedEventHandler(object sender, EventArgs e)
        {
            // The `as` cast gives null for any sender of another type, and then the handler does
            // nothing.
            URLDragSelectableTextBoxHost host = sender as URLDragSelectableTextBoxHost;
            if (host != null)
            {
                // Detaching first means a later escape on this same host instance will not run
                // this handler again.
                host.EscapedEvent -= ControlStationURLDragSelectableTextHostEscapedEventHandler;
                // The field can already be null, for example after the closed handler has run and
                // cleared it.
                if (this.currentURLDragSelectableTextBoxHost != null)
                {
                    this.currentURLDragSelectableTextBoxHost.Close();
                    this.currentURLDragSelectableTextBoxHost = null;
                }
            }


        }

        /// <summary>
        /// Event subscriptions are enabled once the popup is closed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ControlStationURLDragSelectableTextHostClosedEventHandler(object sender, EventArgs e)
        {
            URLDragSelectableTextBoxHost host = sender as URLDragSelectableTextBoxHost;
            if (host != null)
            {
                host.ClosedEvent -= ControlStationURLDragSelectableTextHostClosedEventHandler;
                currentURLDragSelectableTextBoxHost.Close();
                currentURLDragSelectableTextBoxHost = null;
                // Restoring subscriptions is done only on this closed path, not in the escape
                // handler.
                SubscribeTo205UIEvents();
            }


        }
        #endregion EventHandler

        #region Public Methods
        /// <summary>
        /// Gets the devices that are edited directly for the given manipulator event.
        /// </summary>
        /// <param name="manipulatorArgs"></param>
        /// <returns>An empty list by default.</returns>
        public virtual List<DeviceModelViewBase> GetDevicesToDirectEdit(ManipulatorMouseEventArgs manipulatorArgs)
        {
            // Each call returns a new empty list, so callers can fill or change it without
            // touching shared state. Derived view models override this to supply real devices.
            return new List<DeviceModelViewBase>();
        }

        public void CopyDeviceLocationCitpList()
        {
        }

        public void SetModelInfoObjectDefaultEngraving(ModelInfo attachedDeviceModelInfo)
        {
            ApplicationType applicationType = UIContextApplicationTypeMapping.Instance.GetApplicationType(this.UIContext.Name);
            // Short-circuit evaluation calls ApplyDefaultEngravingForPanelBasedDevices only in
            // PanelBuilder. Any other application type skips the whole block.
            if ((applicationType == ApplicationType.PlacementManager) || ((applicationType == ApplicationType.PanelBuilder) && this.ApplyDefaultEngravingForPanelBasedDevices(attachedDeviceModelInfo)))
            {
                // Only control-station devices flagged IsModule get a default engraving. Other
                // device model views are left as they are.
                var csdMVs = this.DesignModelHost.ObjectSpaceViewManager.AllObjectSpaceViewModelViews.OfType<ControlStationDeviceModelView>().Where(csdMV => csdMV.IsModule);

                csdMVs.ForEach(csdMV => csdMV.SetDefaultEngraving());
                // The design host is assigned before InitializeDomainObjectModelViewColleciton, so
                // the station colour collection is built against this view model's host.
                this.DesignModelHost.ObjectSpaceViewManager.AllObjectSpaceViewModelChildren.Where(mv => mv is ColorPositionTemplateModelView).ForEach(mv =>
                {
                    ((ColorPositionTemplateModelView)mv).StationColor.DesignModelHost = this.DesignModelHost;
                    ((ColorPositionTemplateModelView)mv).StationColor.InitializeDomainObjectModelViewColleciton();
                });
            }
        }
        #endregion
    }
}

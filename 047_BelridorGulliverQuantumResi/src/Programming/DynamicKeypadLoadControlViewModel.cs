using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class DynamicKeypadLoadControlViewModel : TreeViewModel
    {
        #region Field Members

        private DynamicKeypadLoadControlModelView selectedLoadControl;

        #endregion

        #region Properties

        #region Source Collection

        /// <summary>
        /// Get all the areas in the system
        /// </summary>
        public override ICollection SourceCollection
        {
            get
            {
                return ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView.AreaModelViewCollection;
            }
        }
        #endregion

        #region Selected Load Control

        /// <summary>
        /// Get the selected load control model view
        /// </summary>
        public DynamicKeypadLoadControlModelView SelectedLoadControl
        {
            get
            {
                return selectedLoadControl;
            }

            private set
            {
                if (selectedLoadControl != value)
                {
                    selectedLoadControl = value;
                    RaisePropertyChangedEvent("SelectedLoadControl");
                }
            }
        }

        #endregion

        #endregion

        #region Commands

        public ICommand IncludeExcludeTouchZoneCommand { get; private set; }

        public ICommand UpdateAssignableObjectCommand { get; private set; }

        #endregion

        #region Bridge Event Handlers

        /// <summary>
        /// On selection of dynamicKeypad function group
        /// unselect previously selected area or dynamic keypad load control or zone or shadegroup
        /// select this area or dynamic keypad load control or zone or shadegroup
        /// </summary>
        /// <param name="eventArguments"></param>
        protected override void OnObjectSelected(UIEventArgs eventArguments)
        {
            base.OnObjectSelected(eventArguments);

            if (eventArguments.UIContext == UIContext.Programming)
            {
                if ((eventArguments.Data == null || eventArguments.Data is DynamicKeypadLoadControlModelView))
                {
                    OnLoadControlSelected(eventArguments);
                }
            }
        }

        /// <summary>
        /// On deselection of dynamicKeypad function group
        /// deselect the dynamic keypad load control or zone or shadegroup
        /// </summary>
        /// <param name="eventArguments"></param>
        protected override void OnObjectDeSelected(UIEventArgs eventArguments)
        {
            base.OnObjectDeSelected(eventArguments);

            if (eventArguments.UIContext == UIContext.Programming)
            {
                if (eventArguments.Data == null || eventArguments.Data is DynamicKeypadLoadControlModelView)
                {
                    OnLoadControlDeSelected(eventArguments);
                }
            }
        }

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();

            IncludeExcludeTouchZoneCommand = new DelegateCommand<DomainObjectModelViewBase>(IncludeExcludeTouchZone);
            UpdateAssignableObjectCommand = new DelegateCommand<ModelViewBase>(UpdateAssignableObject);
        }

        public override void Initialize()
        {
            base.Initialize();
        }

        /// <summary>
        /// Performs common operations when the selection changes in the tree view.
        /// </summary>
        protected override void SelectedItemChanged(object parameter)
        {
            base.SelectedItemChanged(parameter);
        }

        /// <summary>
        /// Update the status of assignableObject from existing to update
        /// </summary>
        private void UpdateAssignableObject(ModelViewBase assignableObject)
        {
            if (assignableObject != null && assignableObject.Mode == ModelViewModes.Existing)
            {
                assignableObject.Mode = ModelViewModes.Update;
            }
        }

        /// <summary>
        /// Select or unselect the touchscreen zone of every zone or shade group in the function group
        /// </summary>
        /// <param name="functionGroup"></param>
        /// <param name="selecting"></param>
        private void UpdateAllZonesOrShades(TouchscreenFunctionGroupModelView functionGroup, bool selecting)
        {
            foreach (TouchScreenZoneUserInterfaceModelView tuiz in functionGroup.TouchScreenZoneUserInterfaceModelViewCollection)
            {
                switch (functionGroup.FunctionGroupType)
                {
                    case InfoObjects.ModelInfo.TouchscreenFunctionGroupType.LightingZone:
                        if (selecting)
                        {
                            tuiz.AssociatedZone.CurrentTouchScreenZone = tuiz;
                            ((AreaModelView)tuiz.AssociatedZone.ParentModelView).UpdateTouchScreenZoneUICount(1);
                        }
                        else
                        {
                            tuiz.AssociatedZone.CurrentTouchScreenZone = null;
                        }
                        break;
                    case InfoObjects.ModelInfo.TouchscreenFunctionGroupType.ShadeGroup:
                        if (selecting)
                        {
                            tuiz.AssociatedShadeGroup.CurrentTouchScreenZone = tuiz;
                            ((AreaModelView)tuiz.AssociatedShadeGroup.ParentModelView).UpdateTouchScreenShadeGroupUICount(1);
                        }
                        else
                        {
                            tuiz.AssociatedShadeGroup.CurrentTouchScreenZone = null;
                        }
                        break;
                    case InfoObjects.ModelInfo.TouchscreenFunctionGroupType.LightingControl:
                        if (selecting)
                        {
                            tuiz.AssociatedZone.CurrentTouchScreenZone = tuiz;
                            // No Count Update For LightingControl
                        }
                        else
                        {
                            tuiz.AssociatedZone.CurrentTouchScreenZone = null;
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        private void ResetCountForAllAreas()
        {
            ObjectType childObjectType = ObjectType.Zone;

            switch (SelectedLoadControl.ParentModelView.FunctionGroupType)
            {
                case InfoObjects.ModelInfo.TouchscreenFunctionGroupType.LightingZone:
                    childObjectType = ObjectType.Zone;
                    break;
                case InfoObjects.ModelInfo.TouchscreenFunctionGroupType.ShadeGroup:
                    childObjectType = ObjectType.ShadeGroup;
                    break;
                default:
                    break;
            }

            foreach (AreaModelView areaModelView in ModelViewCache.GetAllModelViewsByType(typeof(AreaModelView)))
            {
                if (!areaModelView.IsRoot)
                {
                    areaModelView.ResetTouchScreenZoneUIAndShadeGroupUICount(childObjectType);
                }
            }
        }

        /// <summary>
        /// On double click of an associated zone or shadegroup set it back to existing mode
        /// </summary>
        /// <param name="parameter">asscociated zone or shadegroup</param>
        protected override void MouseDoubleClick(object parameter)
        {
            ZoneModelView associatedZone = parameter as ZoneModelView;
            if (associatedZone != null && associatedZone.CurrentTouchScreenZone != null)
            {
                associatedZone.Mode = ModelViewModes.Existing;
            }

            ShadeGroupModelView associatedShadeGroup = parameter as ShadeGroupModelView;
            if (associatedShadeGroup != null && associatedShadeGroup.CurrentTouchScreenZone != null)
            {
                associatedShadeGroup.Mode = ModelViewModes.Existing;
            }
        }

        #endregion

        #region Include Exclude TouchZone Event Handlers

        /// <summary>
        /// IncludeExcludeTouchZone that forwards to appropriate specific object
        /// </summary>
        /// <param name="parameter"></param>
        private void IncludeExcludeTouchZone(DomainObjectModelViewBase parameter)
        {
            switch (parameter.ObjectType)
            {
                case ObjectType.Area:
                    IncludeExcludeTouchZoneForArea(parameter as AreaModelView);
                    break;
                case ObjectType.Zone:
                case ObjectType.SunnataZone:
                case ObjectType.SunnataFan:
                    IncludeExcludeTouchZoneForZone(parameter as ZoneModelView);
                    break;
                case ObjectType.ShadeGroup:
                    IncludeExcludeTouchZoneForShadeGroup(parameter as ShadeGroupModelView);
                    break;
                default:
                    break;
            }
        }



        private void IncludeExcludeTouchZoneForArea(AreaModelView areaModelView)
        {
            var exclude = false;

            switch (SelectedLoadControl.ParentModelView.FunctionGroupType)
            {
                case InfoObjects.ModelInfo.TouchscreenFunctionGroupType.LightingZone:
                    exclude = areaModelView.DescendantAllZones.Values.Count(
                        zone => zone.ControlType.IsLightingControlType()) == areaModelView.DescendantTouchScreenZoneUICount;
                    break;
                case InfoObjects.ModelInfo.TouchscreenFunctionGroupType.ShadeGroup:
                    exclude = areaModelView.DescendantShadeGroups.Count == areaModelView.DescendantTouchScreenShadeGroupUICount;
                    break;
                default:
                    break;
            }

			try
			{
                IncludeExcludeTouchZoneForArea(areaModelView, exclude);
			}
			catch (PreValidationException preValidationException)
			{
                MessageDialogService.ShowError(preValidationException.Message);

                switch (SelectedLoadControl.ParentModelView.FunctionGroupType)
                {
                    case InfoObjects.ModelInfo.TouchscreenFunctionGroupType.LightingZone:
                        this.RunOnUIThreadAsync(() => areaModelView.OnPropertyChanged("DescendantTouchScreenZoneUICount"));
                        break;
                    case InfoObjects.ModelInfo.TouchscreenFunctionGroupType.ShadeGroup:
                        this.RunOnUIThreadAsync(() => areaModelView.OnPropertyChanged("DescendantTouchScreenShadeGroupUICount"));
                        break;
                    default:
                        break;
                }
			}
		}

        private void IncludeExcludeTouchZoneForZone(ZoneModelView zone)
        {
            if (zone.CurrentTouchScreenZone != null)
            {
                var touchScreenZoneUserInterface = zone.CurrentTouchScreenZone;

                if (SelectedLoadControl.ParentModelView.FunctionGroupType == InfoObjects.ModelInfo.TouchscreenFunctionGroupType.LightingControl &&
                    SelectedLoadControl.ParentModelView.TouchScreenZoneUserInterfaceModelViewCollection.Count == 1)
                {
                    var deleteConfirmationMessage = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.MessageDeleteLastLightingEntityHitYesDeleteSettings, null);

                    if (MessageDialogService.ShowYesNo(deleteConfirmationMessage, UIFramework.WpfCore.Services.CustomDialogIcons.Question) == CustomDialogResults.No)
                    {
                        // Force the UI to update the selected zone.
                        this.RunOnUIThreadAsync(() => zone.OnPropertyChanged("CurrentTouchScreenZone"));
                        return;
                    }
                    else
                    {
                        touchScreenZoneUserInterface.Delete();
                        // Also uncheck include lighting entities
                        ((touchScreenZoneUserInterface.ParentModelView as TouchscreenFunctionGroupModelView).
                            ParentModelView as TouchscreenDeviceUserInterfaceModelView).TouchScreenFeatureGroupList.Find(
                            touchScreenFeatureGroup =>
                            touchScreenFeatureGroup.FeatureType == InfoObjects.ModelInfo.TouchscreenFunctionGroupType.LightingControl)
                            .IsFeatureIncluded = false;
                    }
                }
                else
                {
                    touchScreenZoneUserInterface.Delete();
                }

                // Update the includedZoneCount for the assosicated Area
                if (zone.ControlType.IsLightingControlType())
                {
                    zone.AreaModelView.UpdateTouchScreenZoneUICount(-1);
                }
            }
            else
            {
                try
                {
                    // Create a new zoneUserInterface and attach it to zone
                    TouchScreenZoneUserInterfaceModelView zoneUserInterface = SelectedLoadControl.ParentModelView.AddNewTouchscreenZoneUserInterface(zone);
                    zone.CurrentTouchScreenZone = zoneUserInterface;

                    // Update the includedZoneCount for the assosicated Area
                    if (zone.ControlType.IsLightingControlType())
                    {
                        zone.AreaModelView.UpdateTouchScreenZoneUICount(1);
                    }
                }
                catch (PreValidationException preValidationException)
                {
                    MessageDialogService.ShowError(preValidationException.Message);
                    this.RunOnUIThreadAsync(() => zone.OnPropertyChanged("CurrentTouchScreenZone"));
                }
            }
        }

        private void IncludeExcludeTouchZoneForArea(AreaModelView areaModelView, bool exclude)
        {
            if (!areaModelView.IsLeaf)
            {
                foreach (AreaModelView subArea in areaModelView.ChildLeafAreaModelViewList)
                {
                    IncludeExcludeTouchZoneForArea(subArea, exclude);
                }
            }
            else
            {
                IncludeExcludeTouchZoneInLeafArea(areaModelView, exclude);
            }
        }

        private void IncludeExcludeTouchZoneInLeafArea(AreaModelView areaModelView, bool exclude)
        {
            IEnumerable<ZoneModelView> lightingZoneModelViewCollection = null; // None for NonLighting scenario

            var dynamicKeypadModelView = SelectedLoadControl.ParentModelView.GetAncestorObject(ObjectType.LoadControl).ParentModelView as DynamicKeypadModelView;

            var availableCount = dynamicKeypadModelView.ModelInfo.TouchscreenDeviceInfo.MaxNumberOfTouchscreenZoneUserInterfaces -
                                 dynamicKeypadModelView.TouchscreenDeviceUserInterfaceModelView.TotalOutputs;

            switch (SelectedLoadControl.ParentModelView.FunctionGroupType)
            {
                case InfoObjects.ModelInfo.TouchscreenFunctionGroupType.LightingZone:
                    lightingZoneModelViewCollection = areaModelView.ZoneModelViewCollection.Where(zone => zone.ControlType.IsLightingControlType());
                    if (exclude)
                    {
                        areaModelView.UpdateTouchScreenZoneUICount(-lightingZoneModelViewCollection.Count());

                        ExcludeTouchZoneForCollection(areaModelView.ZoneModelViewCollection);
                    }
                    else
                    {
                        // Only Add the Available count
                        // If the count exceed the available count then add to available count.

                        var remainingCount = lightingZoneModelViewCollection.Count() - areaModelView.DescendantTouchScreenZoneUICount;
                        if (remainingCount > availableCount)
                        {
                            remainingCount = (int)availableCount;
                        }

                        areaModelView.UpdateTouchScreenZoneUICount(remainingCount);

                        IncludeTouchZoneForCollection(lightingZoneModelViewCollection);
                    }
                    break;
                case InfoObjects.ModelInfo.TouchscreenFunctionGroupType.ShadeGroup:
                    if (exclude)
                    {
                        areaModelView.UpdateTouchScreenShadeGroupUICount(-areaModelView.DescendantShadeGroups.Count);

                        ExcludeTouchZoneWithShadeGroupForCollection(areaModelView.ShadeGroupModelViewCollection);
                    }
                    else
                    {
                        // Only Add the Available count
                        // If the count exceed the available count then add to available count.

                        var remainingCount = areaModelView.DescendantShadeGroups.Count - areaModelView.DescendantTouchScreenShadeGroupUICount;
                        if (remainingCount > availableCount)
                        {
                            remainingCount = (int)availableCount;
                        }

                        areaModelView.UpdateTouchScreenShadeGroupUICount(remainingCount);

                        IncludeTouchZoneWithShadeGroupForCollection(areaModelView.ShadeGroupModelViewCollection);
                    }
                    break;
                default:
                    break;
            }
        }

        private void IncludeTouchZoneForCollection(IEnumerable<ZoneModelView> zoneModelViewCollection)
        {
            foreach (ZoneModelView zone in zoneModelViewCollection)
            {
                if (zone.CurrentTouchScreenZone == null)
                {
                    // Create a new zoneUserInterface and attach it to zone
                    TouchScreenZoneUserInterfaceModelView zoneUserInterface = SelectedLoadControl.ParentModelView.AddNewTouchscreenZoneUserInterface(zone);
                    zone.CurrentTouchScreenZone = zoneUserInterface;
                }
            }
        }

        private void ExcludeTouchZoneForCollection(IEnumerable<ZoneModelView> zoneModelViewCollection)
        {
            foreach (ZoneModelView zone in zoneModelViewCollection)
            {
                var touchScreenZoneUserInterface = zone.CurrentTouchScreenZone;
                if (touchScreenZoneUserInterface != null)
                {
                    touchScreenZoneUserInterface.Delete();
                }
            }
        }

        private void IncludeExcludeTouchZoneForShadeGroup(ShadeGroupModelView shadeGroupModelView)
        {
            if (shadeGroupModelView.CurrentTouchScreenZone != null)
            {
                shadeGroupModelView.CurrentTouchScreenZone.Delete();
                shadeGroupModelView.AreaModelView.UpdateTouchScreenShadeGroupUICount(-1);
            }
            else
            {
                try
                {
                    // Create a new shadeGroupUserInterface and attach it to shadeGroupModelView
                    TouchScreenZoneUserInterfaceModelView zoneUserInterface = SelectedLoadControl.ParentModelView.AddNewTouchscreenZoneUserInterface(shadeGroupModelView);
                    shadeGroupModelView.CurrentTouchScreenZone = zoneUserInterface;

                    shadeGroupModelView.AreaModelView.UpdateTouchScreenShadeGroupUICount(1);
                }
                catch (PreValidationException preValidationException)
                {
                    MessageDialogService.ShowError(preValidationException.Message);
                    this.RunOnUIThreadAsync(() => shadeGroupModelView.OnPropertyChanged("CurrentTouchScreenZone"));
                }
            }
        }

        private void IncludeTouchZoneWithShadeGroupForCollection(IEnumerable<ShadeGroupModelView> shadeGroupModelViewCollection)
        {
            foreach (ShadeGroupModelView shadegroup in shadeGroupModelViewCollection)
            {
                if (shadegroup.CurrentTouchScreenZone == null)
                {
                    // Create a new ShadeGroupUserInterface and attach it to ShadeGroup
                    TouchScreenZoneUserInterfaceModelView shadeGroupUserInterface = SelectedLoadControl.ParentModelView.AddNewTouchscreenZoneUserInterface(shadegroup);
                    shadegroup.CurrentTouchScreenZone = shadeGroupUserInterface;
                }
            }
        }

        private void ExcludeTouchZoneWithShadeGroupForCollection(IEnumerable<ShadeGroupModelView> shadeGroupModelViewCollection)
        {
            foreach (ShadeGroupModelView shadegroup in shadeGroupModelViewCollection)
            {
                var touchScreenZoneUserInterface = shadegroup.CurrentTouchScreenZone;
                if (touchScreenZoneUserInterface != null)
                {
                    touchScreenZoneUserInterface.Delete();
                }
            }
        }
        #endregion

        #region DynamicKeypadLoadControl Event Handlers

        private void OnLoadControlSelected(UIEventArgs args)
        {
            SelectedLoadControl = args.Data as DynamicKeypadLoadControlModelView;

            if (args.Data is DynamicKeypadLoadControlModelView)
            {
                DynamicKeypadLoadControlModelView loadControlModelView = (DynamicKeypadLoadControlModelView)args.Data;
                ResetCountForAllAreas();
                UpdateAllZonesOrShades(loadControlModelView.ParentModelView, true);
            }
        }

        private void OnLoadControlDeSelected(UIEventArgs args)
        {
            if (args.Data is DynamicKeypadLoadControlModelView)
            {
                DynamicKeypadLoadControlModelView loadControlModelView = (DynamicKeypadLoadControlModelView)args.Data;
                UpdateAllZonesOrShades(loadControlModelView.ParentModelView, false);
            }
        }
        #endregion
    }
}

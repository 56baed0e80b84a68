/*
 * Tracks whether one button group or control station device is ordered for engraving, and keeps
 * that choice in step with the engraving model views and the counts above them. The order flag
 * follows IsEngraved until the user sets it; after that the stored field wins, and IsUserChecked
 * records which of the two modes is active. The constructors attach change handlers and push the
 * initial status down. Every later change goes through PublishPropertyChange, which writes the
 * flag back to the wrapped model view and asks the control station and area ancestors to recount
 * ordered and engravable kits.
 */
using System.ComponentModel;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.UIFramework;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows;

namespace Belridor.Gulliver.ModelViews
{
    public class EngravingButtonKitHelper : NotifiableDependencyObjectBase
    {
        /// <summary>
        /// The names of the properties whose changes this helper raises and follows.
        /// </summary>
        private static class Property
        {
            public const string AppliedEngravingCode = "AppliedEngravingCode";
            public const string DescendantEngravableButtonKitCount = "DescendantEngravableButtonKitCount";
            public const string DescendantOrderedEngravableButtonKitCount = "DescendantOrderedEngravableButtonKitCount";
            public const string IsControlStationHavingOrderedCustomKeypad = "IsControlStationHavingOrderedCustomKeypad";
            public const string IsOrderedForEngraving = "IsOrderedForEngraving";
            public const string IsValid = "IsValid";
            public const string NumberOfEngravableButtonKits = "NumberOfEngravableButtonKits";
            public const string NumberOfOrderedButtonKits = "NumberOfOrderedButtonKits";
        }

        /// <summary>
        /// Holds the explicit order choice. The getter reads it only once isUserChecked is true;
        /// otherwise the order is derived from IsEngraved.
        /// </summary>
        private bool isOrderedForEngraving;
        private bool isUserChecked;

        public bool IsEngravable
        {
            get
            {
                // A button group takes its answer from its parent model view, which is cast to a
                // device view. Any other wrapped type is not engravable.
                if (DomainObjectModelViewBase is ButtonGroupModelView)
                {
                    return ((ControlStationDeviceModelView)DomainObjectModelViewBase.ParentModelView).IsEngravingSupported;
                }
                else if (DomainObjectModelViewBase is ControlStationDeviceModelView)
                {
                    return ((ControlStationDeviceModelView)DomainObjectModelViewBase).IsEngravingSupported;
                }

                return false;
            }
        }

        public bool IsParentControlStationShownToEngravingView
        {
            get
            {
                // Reads the visibility flag of the nearest control station ancestor.
                return (DomainObjectModelViewBase.GetAncestorObject(ObjectType.ControlStation) as ControlStationModelView).IsControlStationShownInEngravingView;
            }
        }

        public bool HideDeviceLocationsWithoutEngraving
        {
            get
            {
                // Project-wide setting read from the single ProjectModelView instance, so it is
                // the same for every helper.
                return ProjectModelView.GetInstance.HideDeviceLocationsWithoutEngraving;
            }
        }

        private DomainObjectModelViewBase domainObjectModelViewBase;
        public DomainObjectModelViewBase DomainObjectModelViewBase
        {
            get { return domainObjectModelViewBase; }
            set
            {
                // Only stores the new reference. It raises no change notification and does not
                // move the handlers that the constructor attached to the previous object.
                if (domainObjectModelViewBase != value)
                {
                    domainObjectModelViewBase = value;
                }
            }
        }
       
        public uint ButtonGroupNumber
        {
            get
            {
                // Stays zero for anything other than a button group.
                uint buttonGroupNumber = 0;
                if (DomainObjectModelViewBase is ButtonGroupModelView)
                {
                    buttonGroupNumber = ((ButtonGroupModelView)DomainObjectModelViewBase).ButtonGroup.ButtonGroupNumber;
                }
                return buttonGroupNumber;
            }
        }

        public bool IsOrderedForEngraving
        {
            get
            {
                // Until the user has set the flag, the order simply mirrors the current engraving
                // state.
                if (!IsUserChecked)
                {
                    return IsEngraved;
                }
                return isOrderedForEngraving;
            }
            set
            {
                // Marked as a user choice before anything else, so the getter returns the stored
                // value. This also keeps UpdateOrderStatus, called from PublishPropertyChange,
                // from overwriting the flags written just below with IsEngraved.
                IsUserChecked = true;
                if (DomainObjectModelViewBase is ButtonGroupModelView)
                {
                    ((ButtonGroupModelView)DomainObjectModelViewBase).IsOrderedForEngraving = value;
                }

                if (DomainObjectModelViewBase is ControlStationDeviceModelView)
                {
                    ((ControlStationDeviceModelView)DomainObjectModelViewBase).IsDeviceOrderedForEngraving = value;
                }

                isOrderedForEngraving = value;
                PublishPropertyChange();
            }
        }

        public bool IsEngraved
        {
            get
            {
                bool isEngraved = false;
                if (DomainObjectModelViewBase is ButtonGroupModelView)
                {
                    isEngraved = ((ButtonGroupModelView)DomainObjectModelViewBase).IsEngraved;
                }
                else if (DomainObjectModelViewBase is ControlStationDeviceModelView)
                {
                    // A device that cannot be ordered for engraving never counts as engraved,
                    // whatever its own IsEngraved says.
                    if (!((ControlStationDeviceModelView)DomainObjectModelViewBase).CanDeviceBeOrderedForEngraving)
                    {
                        isEngraved = false;
                    }
                    else
                    {
                        isEngraved = ((ControlStationDeviceModelView)DomainObjectModelViewBase).IsEngraved;
                    }
                }
                return isEngraved;
            }
        }

        
        public string ButtonKitModelNumber
        {
            get
            {
                if (DomainObjectModelViewBase is ButtonGroupModelView)
                {
                    ButtonGroupModelView buttonGroupModelView = (ButtonGroupModelView)DomainObjectModelViewBase;
                    ControlStationDeviceModelView controlStationDeviceModelView = DomainObjectModelViewBase.GetAncestorObject(ObjectType.ControlStationDevice) as ControlStationDeviceModelView;
                    if (controlStationDeviceModelView != null)
                    {
                        // For a button group the ordered argument is always true, whatever
                        // IsOrderedForEngraving holds. If no device ancestor is found, the code
                        // falls through and returns an empty string.
                        return FaceplateCalculator.GetButtonKitModelNumber(controlStationDeviceModelView.DeviceGroupModelView.FaceplateSystemInfo, buttonGroupModelView.ButtonKitInfo, true, controlStationDeviceModelView.ButtonColor);
                    }
                }

                if (DomainObjectModelViewBase is ControlStationDeviceModelView)
                {
                    ControlStationDeviceModelView controlStationDeviceModelView = (ControlStationDeviceModelView)DomainObjectModelViewBase;
                    // A device passes its live order state, so the model number changes as the
                    // order flag toggles.
                    return FaceplateCalculator.GetButtonKitModelNumber(controlStationDeviceModelView.DeviceGroupModelView.FaceplateSystemInfo, controlStationDeviceModelView.ModelInfo.ControlStationDeviceInfo.ButtonKitInfo,
                                    this.IsOrderedForEngraving, controlStationDeviceModelView.ButtonColor); 
                } 
                
                return string.Empty;
            }
        }

        /// <summary>
        /// Set true by the order setter, or by the constructor when the stored order disagrees with
        /// IsEngraved. Changing it raises no notification.
        /// </summary>
        public bool IsUserChecked
        {
            get
            {
                return isUserChecked;
            }
            set
            {
                isUserChecked = value;
            }
        }

        public bool CanRedeemCredits
        {
            get
            {
                bool canRedeemCredits = false;
                // A button group defers to its parent's CanRedeemCredits only when that parent is
                // a ControlStationDevice; otherwise the result stays false.
                if (DomainObjectModelViewBase is ButtonGroupModelView)
                {
                    ButtonGroup buttonGroup = ((ButtonGroupModelView)DomainObjectModelViewBase).ButtonGroup;
                    if (buttonGroup.BelridorParent is ControlStationDevice)
                    {
                        canRedeemCredits = (buttonGroup.BelridorParent as ControlStationDevice).CanRedeemCredits();
                    }
                }
                else if (DomainObjectModelViewBase is ControlStationDeviceModelView)
                {
                    canRedeemCredits = ((ControlStationDeviceModelView)DomainObjectModelViewBase).ControlStationDevice.CanRedeemCredits();
                }

                return canRedeemCredits;
            }
        }

        public bool IsValid
        {
            get
            {
                bool isValid = false;
                if (DomainObjectModelViewBase is ButtonGroupModelView)
                {
                    isValid = (DomainObjectModelViewBase as ButtonGroupModelView).ButtonGroup.IsValid;
                }
                else if (DomainObjectModelViewBase is ControlStationDeviceModelView)
                {
                    ControlStationDeviceModelView controlStationDeviceModelView = DomainObjectModelViewBase as ControlStationDeviceModelView;
                    // The device is invalid if any one of these conditions holds. Otherwise its
                    // validity is that of its first child button group.
                    if (!controlStationDeviceModelView.CanDeviceBeOrderedForEngraving || controlStationDeviceModelView.DeviceClassType == DeviceClass.RkvPaddle || !controlStationDeviceModelView.ModelInfo.IsShadeTableTopSupportEngraving ||  controlStationDeviceModelView.IsHomeownerKeypad || controlStationDeviceModelView.IsGrafikTHybridKeypad)
                    {
                        isValid = false;
                    }
                    else
                    {
                        isValid = controlStationDeviceModelView.ChildButtonGroupModelViewCollection[0].ButtonGroup.IsValid;
                    }
                }
                return isValid;
            }
        }

        /// <summary>
        /// Called when a button group's IsValid changes. It re-derives the order and then publishes
        /// again, so the ancestors recount after each validity change.
        /// </summary>
        private void SetupEngravingForValidButtonAndPublisPropertyChange()
        {
            SetupEngravingForValidButton();
            PublishPropertyChange();
        }

        private void SetupEngravingForValidButton()
        {
            if (IsValid)
            {
                // The order setter always marks the flag as a user choice, so the previous value
                // is saved and restored here. Example: an unchecked, engraved button becomes
                // valid; the order is set true and IsUserChecked returns to false, so the order
                // keeps following IsEngraved.
                bool userChecked = this.isUserChecked;
                this.IsOrderedForEngraving = this.IsEngraved;
                this.isUserChecked = userChecked;
            }
            else
            {
                // An invalid button becomes unordered. Because the setter marks the flag as
                // user-checked, it stays false instead of following IsEngraved, until the button
                // becomes valid again or the user sets it.
                this.IsOrderedForEngraving = false;
            }
        }

        public EngravingButtonKitHelper(DomainObjectModelViewBase domainObjectModelView, bool isDeviceEngravingOrdered)
        {
            this.DomainObjectModelViewBase = domainObjectModelView;
            this.isOrderedForEngraving = isDeviceEngravingOrdered;
            // The stored order counts as a user choice only when it disagrees with IsEngraved.
            // Example: not engraved but ordered true, or engraved but ordered false, both set
            // isUserChecked. When the two match, the flag stays false and the order tracks
            // IsEngraved from then on.
            if ((!this.IsEngraved && this.isOrderedForEngraving)
                || (!isDeviceEngravingOrdered && this.IsEngraved))
            {
                this.isUserChecked = true;
            }
            this.AttachPropertyChangeHandlers();
        }

        private void AttachPropertyChangeHandlers()
        {
            // A button group listens to its own domain ButtonGroup for IsValid and to the ancestor
            // device model view for AppliedEngravingCode. Any other wrapped view is listened to
            // directly.
            if (this.DomainObjectModelViewBase is ButtonGroupModelView)
            {
                (this.DomainObjectModelViewBase as ButtonGroupModelView).ButtonGroup.PropertyChanged += ButtonGroup_PropertyChanged;
                (this.DomainObjectModelViewBase.GetAncestorObject(ObjectType.ControlStationDevice) as ControlStationDeviceModelView).PropertyChanged += DomainObjectModelViewBase_PropertyChanged;
            }
            else
            {
                this.DomainObjectModelViewBase.PropertyChanged += new PropertyChangedEventHandler(DomainObjectModelViewBase_PropertyChanged);
            }

            // Pushes the initial derived order to the model view before any user input.
            this.UpdateOrderStatus();
        }

        public EngravingButtonKitHelper(DomainObjectModelViewBase domainObjectModelView)
        {
            // This constructor leaves both flags false, so the order follows IsEngraved from the
            // start.
            this.DomainObjectModelViewBase = domainObjectModelView;
            this.AttachPropertyChangeHandlers();
        }

        void ButtonGroup_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == Property.IsValid)
            {
                this.SetupEngravingForValidButtonAndPublisPropertyChange();
            }
        }
        private void DomainObjectModelViewBase_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only a change of applied engraving code triggers a republish; other properties are
            // ignored.
            if (e.PropertyName == Property.AppliedEngravingCode)
            {
                this.PublishPropertyChange();
            }
        }
        private void UpdateOrderStatus()
        {
            // Runs only while the order is derived. Once the user has chosen, the setter has
            // already written the model view flags.
            if (!this.IsUserChecked)
            {
                if (this.DomainObjectModelViewBase is ButtonGroupModelView)
                {
                    ((ButtonGroupModelView)DomainObjectModelViewBase).IsOrderedForEngraving = this.IsOrderedForEngraving;
                }

                ControlStationDeviceModelView device = this.DomainObjectModelViewBase as ControlStationDeviceModelView;
                if (device != null)
                {
                    // A GrafikT hybrid keypad device takes its order flag from its control
                    // station's faceplate order rather than from this helper.
                    if (device.IsGrafikTHybridKeypad)
                    {
                        device.IsDeviceOrderedForEngraving = device.ControlStationModelView.IsFaceplateOrderedForEngraving;
                    }
                    else
                    {
                        device.IsDeviceOrderedForEngraving = this.IsOrderedForEngraving;
                    }
                }
            }

        }
        private void PublishPropertyChange()
        {
            // Status is pushed first so that the ancestor counts raised next read the updated
            // model view flags.
            UpdateOrderStatus();
            OnPropertyChanged(Property.IsOrderedForEngraving);
            AreaModelView areaModelView = this.DomainObjectModelViewBase.GetAncestorObject(ObjectType.Area) as AreaModelView;

            (this.DomainObjectModelViewBase.GetAncestorObject(ObjectType.ControlStation) as ControlStationModelView).OnPropertyChanged(Property.NumberOfOrderedButtonKits);
            (this.DomainObjectModelViewBase.GetAncestorObject(ObjectType.ControlStation) as ControlStationModelView).OnPropertyChanged(Property.NumberOfEngravableButtonKits);
            (this.DomainObjectModelViewBase.GetAncestorObject(ObjectType.ControlStation) as ControlStationModelView).OnPropertyChanged(Property.IsControlStationHavingOrderedCustomKeypad);

            areaModelView.OnPropertyChanged(Property.DescendantEngravableButtonKitCount);
            areaModelView.OnPropertyChanged(Property.DescendantOrderedEngravableButtonKitCount);
            // Beyond raising change events, the area is also asked to recompute its ordered button
            // kits.
            areaModelView.UpdateButtonKitsOrdered();
        }
    }
}

/*
 * Tracks whether one touchscreen feature group, described by a TouchscreenFunctionGroupInfo, is
 * present on a touchscreen user interface, and lets a bound check box add or remove it. The area
 * or device user interface properties are assigned from outside. Each assignment scans that
 * interface's function groups for one of the same type and adopts it, or null if none is found.
 * Including a feature creates the group on the device interface when the info is global, and on
 * the area interface otherwise, so the matching interface must be set first. Excluding a feature
 * deletes the group and may delete an area interface that is left empty.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using System.ComponentModel;

namespace Belridor.Gulliver.ModelViews
{    
    public class TouchScreenFeatureGroupModelView : ModelViewBase
    {

        #region Private Fields

        /// <summary>
        /// Describes which feature this row stands for. It is set once in the constructor and used
        /// to match existing groups by type.
        /// </summary>
        private TouchscreenFunctionGroupInfo touchScreenFunctionGroupInfo;
        /// <summary>
        /// The live group, or null while the feature is not included. IsFeatureIncluded and
        /// IncludeZoneOrShades are both derived from it.
        /// </summary>
        private TouchscreenFunctionGroupModelView touchScreenFunctionGroup;

        /// <summary>
        /// Set only through the public properties, whose setters also re-resolve the current group.
        /// </summary>
        private TouchscreenAreaUserInterfaceModelView touchscreenAreaUserInterfaceModelView;
        private TouchscreenDeviceUserInterfaceModelView touchscreenDeviceUserInterfaceModelView;

        #endregion


        #region Constructors
        public TouchScreenFeatureGroupModelView(TouchscreenFunctionGroupInfo touchScreenFunctionGroupInfo)
        {
            InitializeMyself();
            this.touchScreenFunctionGroupInfo = touchScreenFunctionGroupInfo;
            // Starts as not included until an area or device interface is assigned and scanned.
            this.touchScreenFunctionGroup = null;
        }
        #endregion Constructors

        #region Methods
        /// <summary>
        /// Clears the reference when the group reports IsDeleted, for example when other code
        /// deletes it. Going through the setter unhooks this handler and makes IsFeatureIncluded
        /// read false.
        /// </summary>
        private void TouchScreenFunctionGroup_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if(e.PropertyName == "IsDeleted")
                TouchScreenFunctionGroup = null;
        }
        #endregion Methods

        #region Public Properties

        public TouchscreenFunctionGroupModelView TouchScreenFunctionGroup
        {
            get => touchScreenFunctionGroup;
            set
            {
                // Assigning the same group again skips the work, so the handler is never attached
                // twice to one group.
                if (value != touchScreenFunctionGroup)
                {
                    // The old group is unhooked first, so that its later deletion cannot clear the
                    // new reference.
                    if (touchScreenFunctionGroup != null)
                        touchScreenFunctionGroup.PropertyChanged -= TouchScreenFunctionGroup_PropertyChanged;
                    touchScreenFunctionGroup = value;
                    if (touchScreenFunctionGroup != null)
                        touchScreenFunctionGroup.PropertyChanged += TouchScreenFunctionGroup_PropertyChanged;

                    // The two derived properties are raised as well, because both read this field.
                    OnPropertyChanged(nameof(TouchScreenFunctionGroup));
                    OnPropertyChanged(nameof(IsFeatureIncluded));
                    OnPropertyChanged(nameof(IncludeZoneOrShades));
                }
            }
        }

        public string FeatureName
        {
            get
            {
                return touchScreenFunctionGroupInfo.TouchscreenFunctionGroupType.GetValueString();
            }
        }

        public TouchscreenFunctionGroupType FeatureType
        {
            get
            {
                return touchScreenFunctionGroupInfo.TouchscreenFunctionGroupType;
            }
        }

        /// <summary>
        /// Setting true creates the group and setting false deletes it. Setting the current value
        /// does nothing.
        /// </summary>
        public Boolean IsFeatureIncluded
        {
            get => TouchScreenFunctionGroup != null;
            set
            {

                if (value != IsFeatureIncluded)
                {
                    if (IsFeatureIncluded)
                    {
                        // The group is deleted before the reference is dropped. If the deletion
                        // raises IsDeleted, the handler has already cleared the field and the next
                        // assignment changes nothing.
                        TouchScreenFunctionGroup.Delete();
                        TouchScreenFunctionGroup = null;

                        // Runs after the group is gone, so the area interface's group count
                        // already reflects the removal.
                        RemoveAreaUserInterface();

                    }
                    else
                    {
                        // Global features live on the device interface and all others on the area
                        // interface. The chosen property must be non-null at this point.
                        if(touchScreenFunctionGroupInfo.IsGlobal)
                        {
                            TouchScreenFunctionGroup = TouchscreenDeviceUserInterfaceModelView.AddNewTouchscreenFunctionGroupModelView(touchScreenFunctionGroupInfo);
                        }
                        else
                        {
                            TouchScreenFunctionGroup = TouchscreenAreaUserInterfaceModelView.AddNewTouchScreenFunctionGroup(touchScreenFunctionGroupInfo);
                        }
                    }
                }

            }
        }

        public Boolean IncludeZoneOrShades
        {
            // Reads false when there is no group, so a bound control shows unchecked for an
            // excluded feature.
            get => TouchScreenFunctionGroup != null && TouchScreenFunctionGroup.IncludeZoneOrShades;
            set
            {
                // Assumes a group exists. The value is pushed to the group and then re-raised
                // here, because the group's pass-through raises nothing itself.
                if (value != TouchScreenFunctionGroup.IncludeZoneOrShades)
                {
                    TouchScreenFunctionGroup.IncludeZoneOrShades = value;
                    OnPropertyChanged(nameof(IncludeZoneOrShades));
                }
            }

        }

        public TouchscreenAreaUserInterfaceModelView TouchscreenAreaUserInterfaceModelView
        {
            get => touchscreenAreaUserInterfaceModelView;
            set
            {

                if (touchscreenAreaUserInterfaceModelView != value)
                {
                    touchscreenAreaUserInterfaceModelView = value;
                    TouchscreenFunctionGroupModelView currentTouchScreenFunctionGroup = null;
                    if (touchscreenAreaUserInterfaceModelView != null)
                    {
                        // Adopts the first group whose type equals this feature's type. For
                        // example, a Shade feature picks the area's Shade group and ignores its
                        // Lighting group. If no group matches, the reference stays null.
                        foreach (TouchscreenFunctionGroupModelView uiFunctionGroup in touchscreenAreaUserInterfaceModelView.TouchScreenFunctionGroupModelViewCollection)
                        {
                            if (uiFunctionGroup.FunctionGroupType == touchScreenFunctionGroupInfo.TouchscreenFunctionGroupType)
                            {
                                currentTouchScreenFunctionGroup = uiFunctionGroup;
                                break;
                            }
                        }
                    }
                    // Assigned through the property setter so the handler wiring and notifications
                    // happen. Setting the area and then the device interface leaves whichever scan
                    // ran last.
                    TouchScreenFunctionGroup = currentTouchScreenFunctionGroup;
                }
            }
        }

        public TouchscreenDeviceUserInterfaceModelView TouchscreenDeviceUserInterfaceModelView
        {
            get => touchscreenDeviceUserInterfaceModelView;
            set
            {
                if (touchscreenDeviceUserInterfaceModelView != value)
                {
                    touchscreenDeviceUserInterfaceModelView = value;
                    TouchscreenFunctionGroupModelView currentTouchScreenFunctionGroup = null;
                    if (touchscreenDeviceUserInterfaceModelView != null)
                    {
                        foreach (TouchscreenFunctionGroupModelView uiFunctionGroup in touchscreenDeviceUserInterfaceModelView.TouchScreenFunctionGroupModelViewCollection)
                        {
                            if (uiFunctionGroup.FunctionGroupType == touchScreenFunctionGroupInfo.TouchscreenFunctionGroupType)
                            {
                                currentTouchScreenFunctionGroup = uiFunctionGroup;
                                break;
                            }
                        }
                    }
                    TouchScreenFunctionGroup = currentTouchScreenFunctionGroup;
                }

            }
        }

        public TouchscreenFunctionGroupInfo TouchscreenFunctionGroupInfo 
        {
            get
            {
                return this.touchScreenFunctionGroupInfo;
            }
        }

        /// <summary>
        /// When the feature is already on, a new page is added from the info's default keypad
        /// layout. When it is off, enabling the feature creates the group, and the group's first
        /// existing page is returned instead of adding one, or null if the group has no pages.
        /// </summary>
        public TouchscreenKeypadUserInterfaceModelView AddNewTouchscreenKeypadUserInterface()
        {
            TouchscreenKeypadUserInterfaceModelView returnValue = null;
            if (IsFeatureIncluded)
            {
                returnValue = TouchScreenFunctionGroup.AddNewTouchscreenKeypadUserInterface(touchScreenFunctionGroupInfo.DefaultTouchscreenKeypadInfo);
            }
            else
            {
                IsFeatureIncluded = true;
                if (TouchScreenFunctionGroup.TouchScreenKeypadUserInterfaceModelViewCollection.Count > 0)
                {
                    returnValue = TouchScreenFunctionGroup.TouchScreenKeypadUserInterfaceModelViewCollection[0];
                }
            }
            return returnValue;
        }
        /// <summary>
        /// Deletes the page, then turns the whole feature off when no keypad pages remain and zone
        /// or shade inclusion is off. For example, removing the only page while IncludeZoneOrShades
        /// is false deletes the group.
        /// </summary>
        public void DeleteTouchscreenKeypadUserInterface(TouchscreenKeypadUserInterfaceModelView touchScreenKeypadUserInterface)
        {
            touchScreenKeypadUserInterface.Delete();
            if (TouchScreenFunctionGroup.TouchScreenKeypadUserInterfaceModelViewCollection.Count == 0 && !IncludeZoneOrShades)
            {
                IsFeatureIncluded = false;
            }

        }
        /// <summary>
        /// Cleans up area interfaces left with no function groups after a group is removed.
        /// </summary>
        private void RemoveAreaUserInterface()
        {
            if (TouchscreenAreaUserInterfaceModelView != null)
            {
                TouchscreenAreaUserInterfaceModelView currentAreaUi = TouchscreenAreaUserInterfaceModelView;
                // Relies on a fixed parent chain: the area interface's parent is a device
                // interface, whose parent is a DynamicKeypadModelView. Either cast throws
                // InvalidCastException if the chain differs.
                DynamicKeypadModelView keypadModelView = (DynamicKeypadModelView)((TouchscreenDeviceUserInterfaceModelView)currentAreaUi.ParentModelView).ParentModelView;
                if (currentAreaUi.TouchScreenFunctionGroupModelViewCollection.Count == 0)
                {
                    // An empty area interface is deleted only when other areas exist or the device
                    // holds no global groups. For example, the only area is kept while the device
                    // still has a global Climate group.
                    if (keypadModelView.TouchscreenDeviceUserInterfaceModelView.TouchScreenAreaUserInterfaceModelViewCollection.Count > 1 ||
                        keypadModelView.TouchscreenDeviceUserInterfaceModelView.TouchScreenFunctionGroupModelViewCollection.Count == 0)
                    {
                        currentAreaUi.Delete();
                    }
                }
            }

            if (TouchscreenDeviceUserInterfaceModelView != null)
            {
                TouchscreenDeviceUserInterfaceModelView currentDeviceUi = TouchscreenDeviceUserInterfaceModelView;
                DynamicKeypadModelView keypadModelView = (DynamicKeypadModelView)currentDeviceUi.ParentModelView;
                // Device-level path: when the device has no global groups and exactly one area,
                // that single area is deleted if it also has no groups.
                if (currentDeviceUi.TouchScreenFunctionGroupModelViewCollection.Count == 0 && keypadModelView.TouchscreenDeviceUserInterfaceModelView.TouchScreenAreaUserInterfaceModelViewCollection.Count == 1)
                {
                    TouchscreenAreaUserInterfaceModelView currentAreaUi = keypadModelView.TouchscreenDeviceUserInterfaceModelView.TouchScreenAreaUserInterfaceModelViewCollection[0];

                    if (currentAreaUi.TouchScreenFunctionGroupModelViewCollection.Count == 0)
                    {
                        currentAreaUi.Delete();
                    }
                }
            }

        }
        #endregion Public Properties

    }
}

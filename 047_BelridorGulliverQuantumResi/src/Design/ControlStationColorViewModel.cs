/*
 * Drives the appearance part of the device location properties view. When an ObjectSelectedEvent
 * delivers a control station device or a sensor, SelectedCSOrSensor moves its change listeners to
 * the new object and rebuilds the grouped color lists, the faceplate style list and the visibility
 * flags that the view binds to. Color and faceplate choices are written straight to the selected
 * model view, and finish changes are announced through the event messenger. Two commands copy the
 * selected appearance to every station or sensor in the same area, or in every leaf area of the
 * project, and each target is checked for the colors and styles it accepts. A flag set and cleared
 * by a pair of communication events stops dictionary rebuilds while a device is moving to another
 * station.
 */
namespace Belridor.Gulliver.QuantumResi.Design
{
    using Belridor.Gulliver.CoreInfrastructure;
    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.DomainObjects.Preferences;
    using Belridor.Gulliver.FeatureFlagServiceProvider;
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
    using Belridor.Gulliver.Infrastructure.Configuration;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.Infrastructure.Utilities;
    using Belridor.Gulliver.InfoObjects.ModelInfo;
    using Belridor.Gulliver.InfoObjects.ReferenceInfo;
    using Belridor.Gulliver.ModelViews;
    using Belridor.Gulliver.ModelViews.Collections;
    using Belridor.Gulliver.QuantumResi.Common;
    using Belridor.Gulliver.UIFramework.WpfCore;
    using Belridor.Gulliver.UIFramework.WpfCore.Events;
    using Belridor.Gulliver.UIFramework.WpfCore.Services;

    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Input;

    using CollectionChangeEventArgs = Belridor.Gulliver.UIFramework.WpfCore.CollectionChangeEventArgs;
    using ColorFinish = Belridor.Gulliver.InfoObjects.ModelInfo.ColorFinish;

    /// <summary>
    /// View Model that is responsible for control station color and faceplate
    /// </summary>
    public class ControlStationColorViewModel : ViewModelBase
    {
        #region Constant(s)

        /// <summary>
        /// Colors that are removed for TJ Palladiom accessories
        /// </summary>
        public static IReadOnlyList<string> FilteredColorsForTJPalladiom { get; } = new[] { "CP", "GP" };

        #endregion

        #region Private Field(s)

        /// <summary>
        /// Backing field of IsGrafikEye. SetSelectedControlType sets it for stations, and it is
        /// forced to false when a sensor is selected.
        /// </summary>
        private bool isGrafikEyeSelected;
        /// <summary>
        /// The station or sensor now shown. Only ControlStationModelView and SensorBaseModelView
        /// instances drive the color logic; any other type only raises the visibility
        /// notifications.
        /// </summary>
        private DomainObjectModelViewBase selectedCSOrSensor;
        /// <summary>
        /// The color the picker shows. UpdateColorForControlStationDevice and the error path of the
        /// ControlStationColor setter write it directly, bypassing the public setter, so that its
        /// own validation does not run again.
        /// </summary>
        private ColorInfo controlStationColor;
        /// <summary>
        /// Color groups ordered by ColorGroupInfoListSorter, each holding its colors sorted by
        /// ColorInfoListSorter. It is null when the selection offers no colors.
        /// </summary>
        private SortedDictionary<ColorGroupInfo, List<ColorInfo>> colorInfoDictionary;
        /// <summary>
        /// Button colors per group for the first device of the station. It is null unless that part
        /// can be customized on that device.
        /// </summary>
        private Dictionary<ColorGroupInfo, List<ColorInfo>> buttonColorInfoDictionary;
        /// <summary>
        /// Adapter colors per group, built and cleared under the same rule as the button
        /// dictionary.
        /// </summary>
        private Dictionary<ColorGroupInfo, List<ColorInfo>> adapterColorInfoDictionary;
        private ColorInfo selectedButtonColor;
        private ColorInfo selectedAdapterColor;
        private bool isTranslucentCover;
        /// <summary>
        /// Styles copied from the selected station's FaceplateStyleList by
        /// UpdateFaceplateStyleList. Selecting a sensor does not refresh it.
        /// </summary>
        private IList<FaceplateStyle> supportedFaceplateStyles;
        /// <summary>
        /// Set after a project-wide apply that updated faceplate system groups.
        /// OnPropertiesViewClosed reads it and clears it, and asks for a device picker refresh at
        /// that point.
        /// </summary>
        private bool isFaceplateAndColorUpdatedForProject;
        /// <summary>
        /// True between the moving and moved communication events. While it is true,
        /// UpdateColorInfoDictionary returns before touching any dictionary.
        /// </summary>
        private bool isControlStationDeviceChangingParent;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets a value indicating whether IsGrafikEye
        /// </summary>
        public bool IsGrafikEye
        {
            get
            {
                return this.isGrafikEyeSelected;
            }

            private set
            {
                // Notifies only on a real change, so repeated selections of the same kind raise
                // nothing.
                if (this.isGrafikEyeSelected != value)
                {
                    this.isGrafikEyeSelected = value;
                    this.OnPropertyChanged("IsGrafikEye");
                }
            }
        }

        /// <summary>
        /// Gets or sets SelectedCSOrSensor
        /// </summary>
        public DomainObjectModelViewBase SelectedCSOrSensor
        {
            get
            {
                return this.selectedCSOrSensor;
            }

            // The setter runs only when the reference changes. Listeners are detached from the old
            // selection before the field is replaced, so a station that is no longer selected
            // stops driving this view model.
            internal set
            {
                if (this.selectedCSOrSensor != value)
                {
                    if (this.selectedCSOrSensor is ControlStationModelView)
                    {
                        this.RemovePropertyChangeListener((INotifyPropertyChanged)this.selectedCSOrSensor, this.SelectedControlStation_PropertyChanged);
                    }

                    // A station that is also a device group has its device collection watched, so
                    // adding or removing devices refreshes the styles and colors.
                    DeviceGroupModelViewBase dgModelView = this.selectedCSOrSensor as DeviceGroupModelViewBase;
                    if (dgModelView is not null)
                    {
                        this.RemoveCollectionChangeListener((System.Collections.Specialized.INotifyCollectionChanged)dgModelView.DeviceModelViewCollection, this.DeviceModelViewCollection_CollectionChanged);
                    }

                    this.selectedCSOrSensor = value;
                    dgModelView = this.selectedCSOrSensor as DeviceGroupModelViewBase;
                    if (dgModelView is not null)
                    {
                        // Removing before adding keeps exactly one subscription, even if the same
                        // collection was already hooked.
                        this.RemoveCollectionChangeListener((System.Collections.Specialized.INotifyCollectionChanged)dgModelView.DeviceModelViewCollection, this.DeviceModelViewCollection_CollectionChanged);
                        this.AddCollectionChangeListener((System.Collections.Specialized.INotifyCollectionChanged)dgModelView.DeviceModelViewCollection, this.DeviceModelViewCollection_CollectionChanged);
                    }

                    // For a station, the grouped colors, the control type flag and the style list
                    // are rebuilt from the new station first. IsTranslucentCover and
                    // SelectedFaceplateStyle are raised only after that, so those bindings read
                    // the new station's values.
                    if (this.selectedCSOrSensor is ControlStationModelView)
                    {
                        this.RemovePropertyChangeListener((INotifyPropertyChanged)this.selectedCSOrSensor, this.SelectedControlStation_PropertyChanged);
                        this.AddPropertyChangeListener((INotifyPropertyChanged)this.selectedCSOrSensor, this.SelectedControlStation_PropertyChanged);
                        this.OnPropertyChanged("SelectedControlStation");
                        this.UpdateColorInfoDictionary();
                        this.SetSelectedControlType();
                        this.UpdateFaceplateStyleList();
                        this.OnPropertyChanged("IsTranslucentCover");
                        this.RaisePropertyChangedEvent("SelectedFaceplateStyle");
                    }
                    else if (this.selectedCSOrSensor is SensorBaseModelView)
                    {
                        // Sensors have no faceplate styles, so only their color groups are
                        // rebuilt.
                        this.UpdateColorInfoDictionaryforSensorGroup();
                        this.IsGrafikEye = false;
                    }

                    // These notifications are raised for every new selection, including values
                    // that match neither branch, so the three visibility getters evaluate again.
                    this.OnPropertyChanged("SelectedCSOrSensor");
                    this.OnPropertyChanged("DoesFaceplateSystemVisible");
                    this.OnPropertyChanged("DoesFaceplateSystemEnable");
                    this.OnPropertyChanged("DoesFaceplateModelVisible");
                }
            }
        }

        private bool IsControlStationDeviceChangingParent
        {
            get
            {
                return this.isControlStationDeviceChangingParent;
            }

            set
            {
                this.isControlStationDeviceChangingParent = value;
            }
        }

        /// <summary>
        /// Reacts to changes on the selected station. A change to the button kit or the button
        /// groups can change which colors the station supports, so the full re-grouping and
        /// reselection runs. A change to the IR keypad button affects glass eligibility in
        /// IsGlassFaceplateSupported, so the groups are rebuilt and the default color is applied
        /// again.
        /// </summary>
        private void SelectedControlStation_PropertyChanged(PropertyChangeEventArgs eventArgs)
        {
            if (eventArgs.Value.PropertyName == "ButtonKitStyle")
            {
                this.UpdateColorInfosWhenModelChanged();
            }
            else if (eventArgs.Value.PropertyName == "AllButtonGroupCollection")
            {
                this.UpdateColorInfosWhenModelChanged();
            }
            else if (eventArgs.Value.PropertyName == "IsControlStationHavingIRKeypadButton")
            {
                this.UpdateColorInfoDictionary();
                this.SetDefaultColorInColorGroup();
            }
            else if (eventArgs.Value.PropertyName == "ColorInfo")
            {
                ControlStationModelView controlStationModelView = this.selectedCSOrSensor as ControlStationModelView;
                // When the value already matches, the setter is skipped. This is the case when
                // UpdateColorForControlStationDevice has set the field before writing the model,
                // so its own write does not echo back into a second update.
                if ((controlStationModelView is not null) && (this.ControlStationColor != controlStationModelView.ColorInfo))
                {
                    this.ControlStationColor = controlStationModelView.ColorInfo;
                }
            }
        }

        /// <summary>
        /// Adding, removing or replacing a device can change the styles, the colors and the
        /// visibility of the faceplate combo, so all of them are recalculated.
        /// </summary>
        private void DeviceModelViewCollection_CollectionChanged(CollectionChangeEventArgs eventArgs)
        {
            this.UpdateFaceplateStyleList();
            this.UpdateColorInfosWhenModelChanged();
            this.OnPropertyChanged("DoesFaceplateSystemVisible");
            this.OnPropertyChanged("DoesFaceplateSystemEnable");
            this.OnPropertyChanged("DoesFaceplateModelVisible");
        }

        /// <summary>
        /// Gets SelectedControlStation
        /// </summary>
        protected ControlStationModelView SelectedControlStation
        {
            get
            {
                // Null whenever a sensor or nothing is selected. Members that dereference it
                // assume that a station is selected.
                return this.SelectedCSOrSensor as ControlStationModelView;
            }
        }

        /// <summary>
        /// Gets or sets ControlStationColor
        /// </summary>
        public ColorInfo ControlStationColor
        {
            get
            {
                return this.controlStationColor;
            }

            set
            {
                // A null value is ignored, so clearing the picker never clears the model color.
                if (value == null)
                {
                    return;
                }

                if (this.SelectedControlStation is not null)
                {
                    try
                    {
                        // For a station, the whole update, including any confirmation dialog, is
                        // delegated to UpdateColorForControlStationDevice.
                        this.UpdateColorForControlStationDevice(value);
                    }
                    catch (PreValidationException ex)
                    {
                        MessageDialogService.ShowError(ex.Message);
                        // On a validation failure, the field goes back to the model's color and
                        // the async notification pushes that value back to the view, so the
                        // rejected pick does not stay shown.
                        this.controlStationColor = this.SelectedControlStation.ColorInfo;

                        this.RaisePropertyChangedEventAsync("ControlStationColor");
                    }
                }
                else if (this.selectedCSOrSensor is SensorBaseModelView sensorModelView)
                {
                    // Sensors skip validation: the field, the notification and then the model are
                    // updated in that order.
                    this.controlStationColor = value;
                    this.OnPropertyChanged("ControlStationColor");
                    sensorModelView.ColorInfo = value;
                }
            }
        }

        public bool IsTranslucentCover
        {
            get
            {
                return (this.SelectedCSOrSensor as ControlStationModelView).HasTranslucentCover;
            }

            set
            {
                // The cover flag is written to the station. The first device then raises a change
                // for its model number, so any binding to that number reads it again after the
                // cover changes.
                this.isTranslucentCover = value;
                if (this.SelectedControlStation != null)
                {
                    this.SelectedControlStation.HasTranslucentCover = value;
                }

                this.OnPropertyChanged("IsTranslucentCover");
                this.SelectedControlStation.DeviceModelViewCollection[0].OnPropertyChanged("BelridorModelNumber");
            }
        }

        /// <summary>
        /// Gets or sets ColorInfoDictionary
        /// </summary>
        public SortedDictionary<ColorGroupInfo, List<ColorInfo>> ColorInfoDictionary
        {
            get
            {
                return this.colorInfoDictionary;
            }

            set
            {
                // Notifies only on a change of reference. That is why the rebuild methods always
                // assign a new dictionary instead of changing the current one.
                if (this.colorInfoDictionary != value)
                {
                    this.colorInfoDictionary = value;
                    this.OnPropertyChanged("ColorInfoDictionary");
                }
            }
        }

        public Dictionary<ColorGroupInfo, List<ColorInfo>> ButtonColorInfoDictionary
        {
            get
            {
                return this.buttonColorInfoDictionary;
            }

            private set
            {
                if (this.buttonColorInfoDictionary != value)
                {
                    this.buttonColorInfoDictionary = value;
                    this.OnPropertyChanged("ButtonColorInfoDictionary");
                }
            }
        }

        public Dictionary<ColorGroupInfo, List<ColorInfo>> AdapterColorInfoDictionary
        {
            get
            {
                return this.adapterColorInfoDictionary;
            }

            private set
            {
                if (this.adapterColorInfoDictionary != value)
                {
                    this.adapterColorInfoDictionary = value;
                    this.OnPropertyChanged("AdapterColorInfoDictionary");
                }
            }
        }

        public ColorInfo SelectedButtonColor
        {
            get
            {
                return this.selectedButtonColor;
            }

            set
            {
                // A non-null pick is pushed to every ControlStationDeviceModelView in the station.
                // Assigning null, as happens when the part cannot be customized, only clears the
                // selection and leaves the device colors as they are.
                if (this.selectedButtonColor != value)
                {
                    this.selectedButtonColor = value;
                    this.OnPropertyChanged("SelectedButtonColor");

                    if (this.selectedButtonColor != null && this.SelectedControlStation != null)
                    {
                        foreach (var devicemodelView in this.SelectedControlStation.DeviceModelViewCollection.OfType<ControlStationDeviceModelView>())
                        {
                            devicemodelView.ButtonColor = value;
                        }
                    }
                }
            }
        }

        public ColorInfo SelectedAdapterColor
        {
            get
            {
                return this.selectedAdapterColor;
            }

            set
            {
                // Follows the same rule as SelectedButtonColor: non-null values are written to
                // every device of the station, and null only clears the selection.
                if (this.selectedAdapterColor != value)
                {
                    this.selectedAdapterColor = value;
                    this.OnPropertyChanged("SelectedAdapterColor");

                    if (this.selectedAdapterColor != null && this.SelectedControlStation != null)
                    {
                        foreach (var devicemodelView in this.SelectedControlStation.DeviceModelViewCollection.OfType<ControlStationDeviceModelView>())
                        {
                            devicemodelView.AdapterColor = value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets SelectedFaceplateStyle
        /// </summary>
        public FaceplateStyle SelectedFaceplateStyle
        {
            get
            {
                // Read from the station, not cached here, so it always reflects the model.
                return this.SelectedControlStation.SelectedFaceplateStyle;
            }

            set
            {
                if (this.SelectedControlStation.SelectedFaceplateStyle != value)
                {
                    // The new style is written through the first device's properties model view
                    // rather than on the station. FaceplateStyleChanged is then published for
                    // subscribers before this view model raises its own notification.
                    this.SelectedControlStation.DeviceModelViewCollection[0].PropertiesModelView.SelectedFaceplateStyle = value;

                    UICommunicationEventArgs arg = new UICommunicationEventArgs(QuantumResiUICommunicationType.FaceplateStyleChanged);
                    this.EventMessenger.PublishUICommunicationEvent(arg);

                    this.RaisePropertyChangedEvent("SelectedFaceplateStyle");
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether faceplate System combo should be visible or not
        /// </summary>
        public bool DoesFaceplateSystemVisible
        {
            get
            {
                return this.DoesDeviceGroupSupportFaceplateCombo();
            }
        }

        /// <summary>
        /// Gets a value indicating whether faceplate combo should be enabled or not
        /// </summary>
        public bool DoesFaceplateSystemEnable
        {
            get
            {
                return this.DoesDeviceGroupContainsFaceplateStyleCounterPart();
            }
        }

        /// <summary>
        /// Gets a value indicating whether faceplate model name should be visible or not
        /// </summary>
        public bool DoesFaceplateModelVisible
        {
            get
            {
                // When the style combo is hidden, the model name still shows if any device passes
                // one of four checks: a particular keypad flag, a third-party accessory, a
                // momentary switch, or the KeypadInMRCoveRDistributedMGSE type. With no station
                // selected, it stays hidden.
                if (!this.DoesFaceplateSystemVisible)
                {
                    if (this.SelectedControlStation is not null)
                    {
                        return this.SelectedControlStation.DeviceModelViewCollection
                            .Any(device => device.IsPalladiomKeypad || device.IsThirdPartyAccessory || device.ControlStationDeviceInfo.IsMomentarySwitch || device.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.KeypadInMRCoveRDistributedMGSE);
                    }
                    else
                    {
                        return false;
                    }
                }

                // A visible style combo always brings the model name with it.
                return true;
            }
        }

        /// <summary>
        /// Gets Supported faceplate styles.
        /// </summary>
        public IList<FaceplateStyle> SupportedFaceplateStyle
        {
            get
            {
                return this.supportedFaceplateStyles;
            }

            private set
            {
                // Both notifications are raised even when the same list is assigned again, so
                // SelectedFaceplateStyle is read again after every refresh of the list.
                this.supportedFaceplateStyles = value;
                this.RaisePropertyChangedEvent("SupportedFaceplateStyle");
                this.RaisePropertyChangedEvent("SelectedFaceplateStyle");
            }
        }

        /// <summary>
        /// Gets ChangeFaceplateAndColorInAreaCommand
        /// </summary>
        public ICommand ChangeFaceplateAndColorInAreaCommand { get; private set; }

        /// <summary>
        /// Gets ChangeFaceplateAndColorInProjectCommand
        /// </summary>
        public ICommand ChangeFaceplateAndColorInProjectCommand { get; private set; }

        /// <summary>
        /// Gets OpenMyProjectUrlCommand
        /// </summary>
        public ICommand OpenMyProjectUrlCommand { get; private set; }

        #endregion

        #region Private Methods

        /// <summary>
        /// Applies a picked color to the station. An architectural glass color on an engraved
        /// faceplate first needs the user's OK; on Cancel nothing changes and the picker is told to
        /// read its old value again. A PreValidationException thrown from here is handled by the
        /// ControlStationColor setter.
        /// </summary>
        private void UpdateColorForControlStationDevice(ColorInfo newColor)
        {
            if (((BelridorColors)newColor.Id).IsArchitecturalGlassColor() && this.SelectedControlStation.IsFaceplateEngraved)
            {
                string message = VisualIdManager.GetManager().GetI18NManager().GetString(QuantumResiApplicationResourceKeys.ConfirmChangingControlStationGlassAppearance);
                if (this.MessageDialogService.ShowOkCancel(message, CustomDialogIcons.Warning) == CustomDialogResults.Cancel)
                {
                    this.RaisePropertyChangedEventAsync("ControlStationColor");
                    return;
                }
            }

            // The finish is captured before the new color is assigned, so that
            // PublishFaceplateStyleChangedEvent can compare it with the finish the new color
            // produces.
            ColorFinish oldColorFinish = this.SelectedControlStation.ColorFinish;

            // The field is set and announced before the model is written. When the station's
            // ColorInfo change comes back through SelectedControlStation_PropertyChanged, the two
            // values are already equal and nothing runs again.
            this.controlStationColor = newColor;
            this.OnPropertyChanged("ControlStationColor");

            this.SelectedControlStation.ColorInfo = newColor;

            this.PublishFaceplateStyleChangedEvent(oldColorFinish);
            this.RaisePropertyChangedEvent("SelectedFaceplateStyle");
        }

        /// <summary>
        /// Rebuilds the grouped colors of the selected station from AvailableColors. Filtered
        /// colors are removed. Each remaining color is placed under the group given by the
        /// faceplate model, for international wall plates when the product type does not take
        /// faceplate systems from color groups, or otherwise by the first device. A group that is
        /// not yet present is created only if IsGlassFaceplateSupported allows it. The lists are
        /// then sorted, the dictionary is replaced, and the station color is either kept or reset.
        /// The button and adapter part lists are refreshed last.
        /// </summary>
        private void UpdateColorInfoDictionary()
        {
            // During a device move this early return also skips the refresh of the button and
            // adapter parts.
            if (this.IsControlStationDeviceChangingParent)
            {
                return;
            }

            if (this.SelectedControlStation != null && this.SelectedControlStation.FaceplateSystemInfo != null)
            {
                // When FaceplateSystemInfo is present but the station has no devices, the current
                // dictionary is left unchanged rather than cleared.
                if (this.SelectedControlStation.DeviceModelViewCollection.Count > 0)
                {
                    IList<ColorInfo> commonColors = this.SelectedControlStation.AvailableColors;
                    // FilterColors removes entries from the list it is given, so from here on
                    // commonColors no longer holds the filtered abbreviations.
                    FilterColors(this.SelectedControlStation, commonColors);

                    if (commonColors.Count == 0)
                    {
                        this.ColorInfoDictionary = null;
                    }
                    else
                    {
                        SortedDictionary<ColorGroupInfo, List<ColorInfo>> updatedColorDictionary = new SortedDictionary<ColorGroupInfo, List<ColorInfo>>(new ColorGroupInfoListSorter());
                        foreach (ColorInfo colorInfo in commonColors)
                        {
                            ColorGroupInfo colorGroup;
                            if (this.SelectedControlStation.IsPicoInternationalWallPlates &&
                                !GulliverConfiguration.Instance.ProductType.IsFaceplateSystemSupportedFromColorGroup())
                            {
                                colorGroup = this.SelectedControlStation.FaceplateModelInfo.GetColorGroupInfo(colorInfo);
                            }
                            else
                            {
                                colorGroup = this.SelectedControlStation.DeviceModelViewCollection[0].ControlStationDeviceInfo.GetColorGroupInfo(colorInfo);
                            }

                            // Only the first color of a group triggers the glass check. Once a
                            // group is in, later colors join it without another check. A group
                            // that is rejected keeps its colors out of the picker, but those
                            // colors stay in commonColors.
                            if (updatedColorDictionary.ContainsKey(colorGroup))
                            {
                                updatedColorDictionary[colorGroup].Add(colorInfo);
                            }
                            else if (this.IsGlassFaceplateSupported(colorGroup))
                            {
                                List<ColorInfo> lstColor = new List<ColorInfo>();
                                lstColor.Add(colorInfo);
                                updatedColorDictionary.Add(colorGroup, lstColor);
                            }
                        }

                        var colorSorter = new ColorInfoListSorter();
                        foreach (List<ColorInfo> lstColors in updatedColorDictionary.Values)
                        {
                            lstColors.Sort(colorSorter);
                        }

                        this.ColorInfoDictionary = updatedColorDictionary;

                        // An obsolete color is kept even though it is not offered. The same goes
                        // for any color still in commonColors, even one whose group was rejected
                        // above. Otherwise SetDefaultColor picks the replacement. Assigning
                        // through ControlStationColor runs UpdateColorForControlStationDevice
                        // again, including its glass confirmation.
                        if (this.SelectedControlStation.ColorInfo.IsObsolete || commonColors.Contains(this.SelectedControlStation.ColorInfo))
                        {
                            this.ControlStationColor = this.SelectedControlStation.ColorInfo;
                        }
                        else
                        {
                            this.SetDefaultColor(commonColors);
                        }
                    }
                }
            }
            else
            {
                // No station, or a station without a faceplate system, leaves nothing to group.
                this.ColorInfoDictionary = null;
            }

            // Runs for every station that reaches this point, with or without a faceplate system,
            // and uses the first device as the reference for the customizable parts.
            var deviceModelView = this.SelectedControlStation?.DeviceModelViewCollection.FirstOrDefault();
            if (deviceModelView is ControlStationDeviceModelView controlStationDeviceModelView)
            {
                this.UpdateColorablePartColorInfoDictionary(controlStationDeviceModelView);
            }
        }

        /// <summary>
        /// Rebuilds or clears each customizable part on its own. Because the SelectedButtonColor
        /// and SelectedAdapterColor setters push non-null values to all devices, the default
        /// resolved here is also written to every device of the station.
        /// </summary>
        private void UpdateColorablePartColorInfoDictionary(ControlStationDeviceModelView deviceModelView)
        {
            if (this.IsCutsomColorPartSupported(ColorablePartType.ButtonColor, deviceModelView))
            {
                // The dictionary must be assigned before GetColorablePartTypeDefaultColor runs,
                // because that method searches this dictionary.
                this.ButtonColorInfoDictionary = CreateColorablePartColorInfoDictionary(deviceModelView, ColorablePartType.ButtonColor);
                this.SelectedButtonColor = this.GetColorablePartTypeDefaultColor(ColorablePartType.ButtonColor, deviceModelView);
            }
            else
            {
                this.ButtonColorInfoDictionary = null;
                this.SelectedButtonColor = null;
            }

            if (this.IsCutsomColorPartSupported(ColorablePartType.AdapterColor, deviceModelView))
            {
                this.AdapterColorInfoDictionary = CreateColorablePartColorInfoDictionary(deviceModelView, ColorablePartType.AdapterColor);
                this.SelectedAdapterColor = this.GetColorablePartTypeDefaultColor(ColorablePartType.AdapterColor, deviceModelView);
            }
            else
            {
                this.AdapterColorInfoDictionary = null;
                this.SelectedAdapterColor = null;
            }
        }

        /// <summary>
        /// Looks up the device's current part color in the new dictionary by Abbreviation rather
        /// than by reference, so the returned instance is the one the picker lists. If the device
        /// has no color for the part, or its color is no longer offered, the default from the
        /// device info for that part is used.
        /// </summary>
        private ColorInfo GetColorablePartTypeDefaultColor(ColorablePartType colorablePartType, ControlStationDeviceModelView deviceModelView)
        {
            ColorInfo deviceSelectedColor;
            Dictionary<ColorGroupInfo, List<ColorInfo>> colorablePartTypeDictionary;

            switch (colorablePartType)
            {
                case ColorablePartType.ButtonColor:
                    deviceSelectedColor = deviceModelView.ButtonColor;
                    colorablePartTypeDictionary = this.ButtonColorInfoDictionary;
                    break;
                case ColorablePartType.AdapterColor:
                    deviceSelectedColor = deviceModelView.AdapterColor;
                    colorablePartTypeDictionary = this.AdapterColorInfoDictionary;
                    break;
                // Any other part type has no dictionary here, so there is nothing to choose.
                default:
                    return null;
            }

            ColorInfo defaultColor = null;
            if (deviceSelectedColor is not null)
            {
                defaultColor = colorablePartTypeDictionary
                    .SelectMany(kvp => kvp.Value)
                    .FirstOrDefault(c => c.Abbreviation == deviceSelectedColor.Abbreviation);
            }

            defaultColor ??= deviceModelView.ControlStationDeviceInfo.GetDefaultColorInfo(colorablePartType);

            return defaultColor;
        }

        /// <summary>
        /// A part counts as customizable only when all three hold: the device info reports color
        /// groups for it, the device passes IsViertiKeypad, and the feature flag for that part is
        /// on. A null device info or a null group list gives false; an empty but non-null list
        /// still passes the first check.
        /// </summary>
        private bool IsCutsomColorPartSupported(ColorablePartType colorablePart, ControlStationDeviceModelView device)
        {
            var availableColorGroups = device.ControlStationDeviceInfo?.GetAvailableColorGroups(colorablePart);
            if (availableColorGroups is null)
            {
                return false;
            }

            switch (colorablePart)
            {
                case ColorablePartType.ButtonColor:
                    return device.IsViertiKeypad && FeatureFlagType.EnableQuantumResiButtonColorCustomization.IsFeatureFlagEnabled();
                case ColorablePartType.AdapterColor:
                    return device.IsViertiKeypad && FeatureFlagType.EnableQuantumResiAdapterColorCustomization.IsFeatureFlagEnabled();
            }

            return false;
        }

        /// <summary>
        /// Unlike the station dictionary, this is an unordered Dictionary and every reported group
        /// is kept; only the colors inside each group are sorted. A group reported twice replaces
        /// its earlier entry.
        /// </summary>
        private static Dictionary<ColorGroupInfo, List<ColorInfo>> CreateColorablePartColorInfoDictionary(ControlStationDeviceModelView device, ColorablePartType colorablePartType)
        {
            var dictionary = new Dictionary<ColorGroupInfo, List<ColorInfo>>();
            var colorInfoListSorter = new ColorInfoListSorter();

            foreach (var colorGroup in device.ControlStationDeviceInfo.GetAvailableColorGroups(colorablePartType))
            {
                var colors = colorGroup.Colors.ToList();
                colors.Sort(colorInfoListSorter);
                dictionary[colorGroup] = colors;
            }

            return dictionary;
        }

        private static void FilterColors(ControlStationModelView controlStation, IList<ColorInfo> commonColors)
        {
            // Only the first color with each abbreviation is removed. Any later duplicate with the
            // same abbreviation stays in the list.
            GetColorsToRemove(controlStation).ForEach((colorCode) => commonColors.Remove(commonColors.FirstOrDefault(c => c.Abbreviation == colorCode)));
        }

        private static HashSet<string> GetColorsToRemove(ControlStationModelView controlStation)
        {
            var colorsToRemove = new HashSet<string>();
            // The FilteredColorsForTJPalladiom codes are removed only when the accessory check on
            // FaceplateStyle holds and the market feature flag is off; otherwise the set is empty
            // and nothing is removed.
            if (controlStation.FaceplateStyle.IsTJPalladiomAccessory() && !FeatureFlagType.EnableMarketUSATJPalladiomComponentSelection.IsFeatureFlagEnabled())
            {
                FilteredColorsForTJPalladiom.ForEach(c => colorsToRemove.Add(c));
            }

            return colorsToRemove;
        }

        /// <summary>
        /// This method will say whether given the passed in ColorGroup.
        /// It will  allow for glass  faceplate to be applied.
        /// The white and gloss backings are available for programming a display,
        /// but should not be available for glass faceplates.
        /// </summary>
        /// <param name="colorGroup">Given Color Group</param>
        /// <returns>true if glass faceplate is supported for given color group else false</returns>
        private bool IsGlassFaceplateSupported(ColorGroupInfo colorGroup)
        {
            // Groups that are not glass are always accepted. A glass group is accepted at once if
            // any device is a receptacle that supports glass. Otherwise three things must all
            // hold: the station has at most three devices or its gang count does not matter, it
            // has no IR keypad button, and either the product type supports glass or a device has
            // a qualifying type. Example: a station of four devices whose first device is neither
            // IsGrafikT nor IsPalladiomKeypad fails the gang-count test, so its glass group is
            // dropped.
            if (colorGroup.Finish == ColorFinish.GlassFaceplate)
            {
                if (!this.SelectedControlStation.DeviceModelViewCollection.Any(device => device.ModelInfo.IsGlassSupportedReceptacle()))
                {
                    if (this.SelectedControlStation.DeviceModelViewCollection.Count <= 3 || !this.DeosGlassFaceplateDependsUponGangCount())
                    {
                        if (!this.SelectedControlStation.IsControlStationHavingIRKeypadButton && (GulliverConfiguration.Instance.ProductType.SupportGlassFaceplate() || this.SelectedControlStation.DeviceModelViewCollection.Any(device => device.ControlStationDeviceInfo.ControlStationDeviceType.IsPalladiomDevice())))
                        {
                            return true;
                        }
                    }

                    return false;
                }
            }

            return true;
        }

        private bool IsDesignerFaceplateSupprted()
        {
            // True unless the first device is KeypadInMRCoveRDistributedMGSE and the product type
            // does not support designer faceplates for receptacles.
            return (this.SelectedControlStation.DeviceModelViewCollection[0] as ControlStationDeviceModelView).ControlStationDeviceInfo.ControlStationDeviceType != ControlStationDeviceType.KeypadInMRCoveRDistributedMGSE || Belridor.Gulliver.Infrastructure.Configuration.ProductTypeExtensionMethods.SupportDesignerFaceplateForReceptacles(GulliverConfiguration.Instance.ProductType);
        }

        private bool DeosGlassFaceplateDependsUponGangCount()
        {
            // The gang count matters unless the first device is IsGrafikT or IsPalladiomKeypad.
            ControlStationDeviceModelView modelview = this.SelectedControlStation.DeviceModelViewCollection[0] as ControlStationDeviceModelView;
            return !modelview.IsGrafikT && !modelview.IsPalladiomKeypad;
        }

        /// <summary>
        /// Sensors take every available group with no glass check and no filtering. Their current
        /// color is always selected again through ControlStationColor, whose sensor branch writes
        /// it back to the sensor. When there are no groups, the dictionary is cleared and the
        /// picker color is left as it was.
        /// </summary>
        private void UpdateColorInfoDictionaryforSensorGroup()
        {
            if (this.SelectedCSOrSensor is SensorBaseModelView sensorBaseModelView)
            {
                if (sensorBaseModelView.AvailableColorGroups.Count == 0)
                {
                    this.ColorInfoDictionary = null;
                }
                else
                {
                    SortedDictionary<ColorGroupInfo, List<ColorInfo>> updatedColorDictionary = new SortedDictionary<ColorGroupInfo, List<ColorInfo>>(new ColorGroupInfoListSorter());
                    foreach (ColorGroupInfo colorGroup in sensorBaseModelView.AvailableColorGroups)
                    {
                        updatedColorDictionary.Add(colorGroup, colorGroup.Colors.ToList());
                    }

                    var colorSorter = new ColorInfoListSorter();
                    foreach (List<ColorInfo> lstColors in updatedColorDictionary.Values)
                    {
                        lstColors.Sort(colorSorter);
                    }

                    this.ColorInfoDictionary = updatedColorDictionary;
                    this.ControlStationColor = sensorBaseModelView.ColorInfo;
                }
            }
        }

        /// <summary>
        /// Update color group by finding the actual color in dictionary of grouped colors.
        /// verify if selected color is already exist in property window otherwise update color.
        /// </summary>
        public void UpdateColorInfosWhenModelChanged()
        {
            // Remembers which group held the station color before the rebuild. This matters
            // because UpdateColorInfoDictionary may already have reset the color, and the checks
            // below decide the final one.
            ColorGroupInfo previousColorGroup = null;
            if (this.ColorInfoDictionary is not null)
            {
                previousColorGroup = this.ColorInfoDictionary.Keys.FirstOrDefault((colorGrp) => this.ColorInfoDictionary[colorGrp].Contains(this.SelectedControlStation.ColorInfo));
            }

            this.UpdateColorInfoDictionary();
            if (this.ColorInfoDictionary is not null)
            {
                var updatedColors = this.ColorInfoDictionary.SelectMany(keyValue => keyValue.Value);

                // Choice after the rebuild: keep the same color if its old group still holds it;
                // otherwise use the faceplate system default if it is offered; otherwise use the
                // first color in dictionary order.
                if (previousColorGroup is not null
                    && this.ColorInfoDictionary.ContainsKey(previousColorGroup) && this.ColorInfoDictionary[previousColorGroup].Contains(this.SelectedControlStation.ColorInfo))
                {
                    this.ControlStationColor = this.SelectedControlStation.ColorInfo;
                }
                else if (updatedColors.Contains(this.SelectedControlStation.FaceplateSystemInfo.DefaultColor))
                {
                    this.SetDefaultColorInColorGroup();
                }
                else if (updatedColors.Count() > 0)
                {
                    // The dictionary is sorted, so this is the first color of the first group
                    // under ColorGroupInfoListSorter. The query is evaluated again here rather
                    // than cached.
                    this.ControlStationColor = updatedColors.First();
                }
            }

            // The style list is refreshed even when the dictionary came out null.
            this.UpdateFaceplateStyleList();

            this.OnPropertyChanged("DoesFaceplateSystemEnable");
        }

        /// <summary>
        /// Publishes faceplate style changed event on glass or gloss nickel color selection
        /// </summary>
        /// <param name="previousColorFinish">Previously selected finish</param>
        private void PublishFaceplateStyleChangedEvent(ColorFinish previousColorFinish)
        {
            // The event is published when the finish changes to or from GlassFaceplate. For a
            // station with an IsGrafikT device, a change to or from GlossNickel also counts.
            // Example: with a previous finish of GlassFaceplate and any other new finish, the
            // first clause is already true.
            if ((previousColorFinish == ColorFinish.GlassFaceplate && this.SelectedControlStation.ColorFinish != ColorFinish.GlassFaceplate)
                || (previousColorFinish != ColorFinish.GlassFaceplate && this.SelectedControlStation.ColorFinish == ColorFinish.GlassFaceplate)
                || (this.SelectedControlStation.DeviceModelViewCollection.Any(device => device.ControlStationDeviceInfo.ControlStationDeviceType.IsGrafikT())
                && ((previousColorFinish == ColorFinish.GlossNickel && this.SelectedControlStation.ColorFinish != ColorFinish.GlossNickel)
                || (previousColorFinish != ColorFinish.GlossNickel && this.SelectedControlStation.ColorFinish == ColorFinish.GlossNickel))))
            {
                UICommunicationEventArgs arg = new UICommunicationEventArgs(QuantumResiUICommunicationType.GlassFaceplateChanged);
                this.EventMessenger.PublishUICommunicationEvent(arg);
                //// to change the model number
                this.SelectedControlStation.DeviceModelViewCollection[0].PropertiesModelView.OnPropertyChanged("FaceplateStyle");
            }
        }

        private bool IsGlassFaceplateAppliedOnGangedDevices(ControlStationModelView csModelView)
        {
            // The finish is read from the selected station, which is the source of a bulk apply,
            // while the device count is the target's.
            return csModelView.DeviceModelViewCollection.Count > 3 && this.SelectedControlStation.ColorFinish == ColorFinish.GlassFaceplate;
        }

        private void ChangeFaceplateAndColorInArea(object param)
        {
            // The analytics event is logged before any prompt, so it is recorded even when the
            // user cancels.
            this.LogBulkAppearanceChangeAnalytics(false);

            if (this.SelectedControlStation is not null)
            {
                var areaCSModelViewCollection = this.SelectedControlStation.AreaModelView.ControlStationModelViewCollection;
                bool canChangeAppearance = true;
                // A station that is alone in its area is updated without a prompt; the targets
                // always include the selected station itself.
                if (areaCSModelViewCollection.Count > 1)
                {
                    canChangeAppearance = this.WarnUserOnPropertyChange(ModelViewRESID.ApplyingAppearanceInArea, ModelViewRESID.KeyApplyChanges);
                }

                // A PreValidationException from any target leaves the loop part way. The targets
                // already changed keep their changes, because nothing is rolled back here.
                try
                {
                    if (canChangeAppearance)
                    {
                        this.UpdateFaceplateAndColorForControlStations(this.SelectedControlStation, areaCSModelViewCollection);
                        this.ApplyColorablePartColor(areaCSModelViewCollection);
                        UICommunicationEventArgs arg = new UICommunicationEventArgs(QuantumResiUICommunicationType.FaceplateStyleChanged);
                        this.EventMessenger.PublishUICommunicationEvent(arg);
                    }
                }
                catch (PreValidationException ex)
                {
                    this.MessageDialogService.ShowError(ex.Message);
                }
            }
            else if (this.SelectedCSOrSensor is SensorBaseModelView sensorModelView
                    && sensorModelView.ColorInfo is not null)
            {
                // For sensors, after confirmation, the color goes to every sensor in the same area
                // that offers it.
                string sensorType = languageManager.GetString(QuantumResiApplicationResourceKeys.CSSameSensorChangeWarning, BelridorEnum.GetValueString(sensorModelView.SensorTypes));
                if (this.MessageDialogService.ShowOkCancel(sensorType, CustomDialogIcons.Warning, languageManager.GetString(ModelViewRESID.KeyApplyChanges)) == CustomDialogResults.OK)
                {
                    ChangeColorOfSensorGroups(sensorModelView.AreaModelView.SensorModelViewCollection, sensorModelView.ColorInfo);
                }
            }
        }

        /// <summary>
        /// For each target, when the source has faceplate system groups and the target qualifies, a
        /// style is chosen and UpdateColorForAllDevicesInGroup applies it with the color. Otherwise
        /// only the color is copied, and only when the target offers it and it is not filtered. The
        /// translucent cover follows whichever branch applied, and targets that match neither
        /// branch are left untouched.
        /// </summary>
        private void UpdateFaceplateAndColorForControlStations(ControlStationModelView controlStationModelView, IEnumerable<ControlStationModelView> allControlStationModelViews)
        {
            var faceplatesSystemGroupsForControlStation = GetFaceplatesSystemGroupsForControlStation(controlStationModelView);

            foreach (var csmodelview in allControlStationModelViews)
            {
                if (faceplatesSystemGroupsForControlStation.Count > 0 && CanApplyColorToControlStation(csmodelview, faceplatesSystemGroupsForControlStation, controlStationModelView))
                {
                    FaceplateStyle someFaceplateStyle = controlStationModelView.SelectedFaceplateStyle;
                    // Targets with ganged devices keep their own style.
                    if (csmodelview.IsGanged && csmodelview.FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.GangedDevices)
                    {
                        someFaceplateStyle = csmodelview.SelectedFaceplateStyle;
                    }
                    else if (!csmodelview.FaceplateStyleList.Contains(controlStationModelView.SelectedFaceplateStyle))
                    {
                        // Example: the source uses InsertArchitectural and the target's list holds
                        // only NonInsertArchitectural, so NonInsertArchitectural is used. If the
                        // target lists neither, the source style stays chosen and
                        // UpdateColorForAllDevicesInGroup skips it, because the target does not
                        // list it.
                        if (controlStationModelView.SelectedFaceplateStyle == FaceplateStyle.InsertArchitectural
                            || controlStationModelView.SelectedFaceplateStyle == FaceplateStyle.NonInsertArchitectural)
                        {
                            if (csmodelview.FaceplateStyleList.Contains(FaceplateStyle.NonInsertArchitectural))
                            {
                                someFaceplateStyle = FaceplateStyle.NonInsertArchitectural;
                            }
                            else if (csmodelview.FaceplateStyleList.Contains(FaceplateStyle.InsertArchitectural))
                            {
                                someFaceplateStyle = FaceplateStyle.InsertArchitectural;
                            }
                        }
                        else
                        {
                            someFaceplateStyle = csmodelview.SelectedFaceplateStyle;
                        }
                    }

                    UpdateColorForAllDevicesInGroup(csmodelview, controlStationModelView.ColorInfo, someFaceplateStyle);
                    csmodelview.HasTranslucentCover = controlStationModelView.HasTranslucentCover;
                }
                else if (CanApplyColor(csmodelview, controlStationModelView.ColorInfo))
                {
                    csmodelview.ColorInfo = controlStationModelView.ColorInfo;
                    csmodelview.HasTranslucentCover = controlStationModelView.HasTranslucentCover;
                }
            }
        }

        /// <summary>
        /// Only devices that support a part receive it, and a null pick skips that part completely.
        /// </summary>
        private void ApplyColorablePartColor(IEnumerable<ControlStationModelView> controlStationModelViews)
        {
            if (this.SelectedButtonColor is null && this.SelectedAdapterColor is null)
            {
                return;
            }

            foreach (var controlStationDeviceModelView in controlStationModelViews.SelectMany(cs => cs.DeviceModelViewCollection.OfType<ControlStationDeviceModelView>()))
            {
                if (this.SelectedButtonColor is not null && this.IsCutsomColorPartSupported(ColorablePartType.ButtonColor, controlStationDeviceModelView))
                {
                    controlStationDeviceModelView.ButtonColor = this.SelectedButtonColor;
                }

                if (this.SelectedAdapterColor is not null && this.IsCutsomColorPartSupported(ColorablePartType.AdapterColor, controlStationDeviceModelView))
                {
                    controlStationDeviceModelView.AdapterColor = this.SelectedAdapterColor;
                }
            }
        }

        private void UpdateColorForAllDevicesInGroup(ControlStationModelView controlStationModelView, ColorInfo colorInfo, FaceplateStyle faceplateStyle)
        {
            // The style is set only when the target lists it and none of the faceplate system
            // groups of its devices forbids a style change.
            if (controlStationModelView.FaceplateStyleList.Contains(faceplateStyle))
            {
                if (!controlStationModelView.DeviceModelViewCollection.Select(i => FaceplateSystemGroupManager.GetManager().GetFaceplateSystemGroupInfo(i.ModelInfo.ControlStationDeviceInfo, PreferenceTypes.User)).Any(i => !i.CanChangeFaceplateStyle))
                {
                    controlStationModelView.SelectedFaceplateStyle = faceplateStyle;
                }
            }

            // An exact match on every device wins first.
            if (controlStationModelView.DeviceModelViewCollection.All(device => device.ModelInfo.ColorInfoList.Contains(colorInfo)))
            {
                controlStationModelView.ColorInfo = colorInfo;
            }
            else if (!controlStationModelView.DeviceModelViewCollection.Any(i => !i.ModelInfo.ColorInfoList.Any(j => j.EquivalentColors.Contains(colorInfo))))
            {
                // An equivalent color is taken from the first device, unless glass on a target
                // with more than three devices rules it out, in which case the target falls back
                // to its default color.
                if (!this.IsGlassFaceplateAppliedOnGangedDevices(controlStationModelView)
                    && controlStationModelView.DeviceModelViewCollection.All(deviceModelView => deviceModelView.ModelInfo.ColorInfoList.Any(j => j.EquivalentColors.Contains(this.SelectedControlStation.ColorInfo))))
                {
                    controlStationModelView.ColorInfo = controlStationModelView.DeviceModelViewCollection[0].ModelInfo.ColorInfoList.First(color => color.EquivalentColors.Contains(this.SelectedControlStation.ColorInfo));
                }
                else
                {
                    controlStationModelView.ColorInfo = controlStationModelView.DeviceModelViewCollection[0].ModelInfo.DefaultColorInfo(DomainUtilityFunctions.GetDefaultColorInfoId());
                }
            }
            else
            {
                // When some device has neither the color nor an equivalent of it, the target gets
                // the default color of its first device.
                controlStationModelView.ColorInfo = controlStationModelView.DeviceModelViewCollection[0].ModelInfo.DefaultColorInfo(DomainUtilityFunctions.GetDefaultColorInfoId());
            }
        }

        /// <summary>
        /// Collects the distinct faceplate system groups of the station's devices in order of first
        /// appearance, and skips devices that have no group.
        /// </summary>
        private static List<FaceplateSystemGroupInfo> GetFaceplatesSystemGroupsForControlStation(ControlStationModelView controlStationModelView)
        {
            var faceplatesSystemGroupsForControlStation = new List<FaceplateSystemGroupInfo>();
            foreach (var cdmodelview in controlStationModelView.DeviceModelViewCollection.OfType<ControlStationDeviceModelView>())
            {
                var faceplatesSystemGroup = FaceplateSystemGroupManager.GetManager().GetFaceplateSystemGroupInfo(cdmodelview.ControlStationDeviceInfo, PreferenceTypes.User);
                if (faceplatesSystemGroup is not null && !faceplatesSystemGroupsForControlStation.Contains(faceplatesSystemGroup))
                {
                    faceplatesSystemGroupsForControlStation.Add(faceplatesSystemGroup);
                }
            }

            return faceplatesSystemGroupsForControlStation;
        }

        private static void ChangeColorOfSensorGroups(IEnumerable<SensorBaseModelView> sensors, ColorInfo colorToApply)
        {
            // Sensors that do not offer the color are skipped without a message.
            foreach (var sensor in sensors)
            {
                if (sensor.AvailableColors.Contains(colorToApply))
                {
                    sensor.ColorInfo = colorToApply;
                }
            }
        }

        /// <summary>
        /// True only when every device maps to a group in the allowed list. The loop stops at the
        /// first device that does not. A station with no ControlStationDeviceModelView devices
        /// gives true.
        /// </summary>
        private static bool DoesControlStationContainOnlySelectedFaceplateSystemGroups(ControlStationModelView controlStationModelView, List<FaceplateSystemGroupInfo> faceplateGroupsAllowed)
        {
            var result = true;

            foreach (var deviceModelView in controlStationModelView.DeviceModelViewCollection.OfType<ControlStationDeviceModelView>())
            {
                var faceplateSystemGroup = FaceplateSystemGroupManager.GetManager().GetFaceplateSystemGroupInfo(deviceModelView.ControlStationDeviceInfo, PreferenceTypes.User);

                result = faceplateSystemGroup is not null && faceplateGroupsAllowed.Contains(faceplateSystemGroup);

                if (!result)
                {
                    break;
                }
            }

            return result;
        }

        private static bool CanApplyColorToControlStation(ControlStationModelView target, List<FaceplateSystemGroupInfo> faceplateGroupsAllowed, ControlStationModelView source)
        {
            var canApply = true;

            // With a glass source, the target must have no IR keypad button and no more devices
            // than the MaximumGangSize of the faceplate system given by the target and the source
            // color. Example: a maximum of 3 and a target with four devices gives false.
            if (source.ColorFinish == ColorFinish.GlassFaceplate)
            {
                //// local
                canApply = !target.IsControlStationHavingIRKeypadButton && target.ControlStationDevicesCount <= ControlStationModelView.GetFaceplateSystemInfoFromColor(target, source.ColorInfo).MaximumGangSize;
            }

            //// local && project
            return canApply && DoesControlStationContainOnlySelectedFaceplateSystemGroups(target, faceplateGroupsAllowed);
        }

        private static bool CanApplyColor(ControlStationModelView target, ColorInfo colorInfo)
        {
            // The target must offer the color, and the color must not be among the codes filtered
            // for the target itself.
            return target.AvailableColors.Contains(colorInfo) && !GetColorsToRemove(target).Contains(colorInfo.Abbreviation);
        }

        private void ChangeFaceplateAndColorInProject(object param)
        {
            this.LogBulkAppearanceChangeAnalytics(true);

            if (this.SelectedControlStation != null)
            {
                // Unlike the area command, this one always asks for confirmation.
                if (this.WarnUserOnPropertyChange(ModelViewRESID.ApplyingAppearanceInProject, ModelViewRESID.KeyApplyChanges))
                {
                    // The query is lazy, and each of the two apply calls below enumerates it
                    // separately.
                    IEnumerable<ControlStationModelView> controlStationModelViews = GetRootArea().GetAllLeafAreas(false).SelectMany(area => area.ControlStationModelViewCollection);
                    this.UpdateFaceplateAndColorForControlStations(this.SelectedControlStation, controlStationModelViews);
                    this.ApplyColorablePartColor(controlStationModelViews);
                    UICommunicationEventArgs arg = new UICommunicationEventArgs(QuantumResiUICommunicationType.FaceplateStyleChanged);
                    this.EventMessenger.PublishUICommunicationEvent(arg);

                    List<FaceplateSystemGroupInfo> faceplateSystemGroups = GetFaceplatesSystemGroupsForControlStation(this.SelectedControlStation);
                    if (faceplateSystemGroups.Count > 0)
                    {
                        // Each project faceplate group model that matches the source's groups
                        // takes the style, when the group allows style changes and the style is
                        // known, together with the color and the translucent lid. The cache is
                        // then refreshed, and the flag ensures the device picker is refreshed when
                        // the popup closes.
                        foreach (var faceplateGroup in ProjectModelView.GetInstance.FaceplateSystemGroupColorModelViewCollection.Where(faceplateSystemGroupColor => faceplateSystemGroups.Contains(faceplateSystemGroupColor.FaceplateSystemGroupInfo)))
                        {
                            FaceplateStyle currentFaceplate = this.SelectedControlStation.SelectedFaceplateStyle;
                            if (faceplateGroup.FaceplateSystemGroupInfo.CanChangeFaceplateStyle && currentFaceplate != FaceplateStyle.Unknown)
                            {
                                FaceplateSystemGroupManager.GetManager().SetFaceplateStyle(faceplateGroup.FaceplateSystemGroupInfo, PreferenceTypes.User, currentFaceplate);
                            }

                            faceplateGroup.ColorInfo = this.SelectedControlStation.ColorInfo;
                            faceplateGroup.HasTranslucentLid = this.SelectedControlStation.HasTranslucentCover;
                        }

                        Singleton<FamilyCategoryInfoModelViewCollectionCache>.Instance.UpdateFaceplateSystemGroupColors();
                        this.isFaceplateAndColorUpdatedForProject = true;
                    }
                    else
                    {
                        // Without faceplate groups, the color is stored as the user preference for
                        // the first device's type. Types that map to UNKNOWN store nothing.
                        PreferenceInfoType devicePreferenceInfoType = Project.GetDevicePreferenceType(this.SelectedControlStation.DeviceModelViewCollection[0].ControlStationDeviceInfo.ControlStationDeviceType);
                        if (devicePreferenceInfoType != PreferenceInfoType.Unknown)
                        {
                            Singleton<PreferenceManager>.Instance.SetPreferenceValue(
                            devicePreferenceInfoType, PreferenceTypes.User, this.SelectedControlStation.ColorInfo);
                        }

                        Singleton<FamilyCategoryInfoModelViewCollectionCache>.Instance.UpdateFaceplateSystemGroupColors();
                    }
                }
            }
            else
            {
                if (this.SelectedCSOrSensor is SensorBaseModelView sensorModelView
                    && sensorModelView.ColorInfo is not null)
                {
                    string message = languageManager.GetString(QuantumResiApplicationResourceKeys.CSAllSensorChangeWarning, BelridorEnum.GetValueString(sensorModelView.SensorTypes));
                    if (this.MessageDialogService.ShowOkCancel(message, CustomDialogIcons.Warning, languageManager.GetString(ModelViewRESID.KeyApplyChanges)) == CustomDialogResults.OK)
                    {
                        // For sensors, the same color is offered to every sensor in every leaf
                        // area under the root, again only where that sensor offers it.
                        var sensorModelViews = GetRootArea().GetAllLeafAreas(false).SelectMany(area => area.SensorModelViewCollection);
                        ChangeColorOfSensorGroups(sensorModelViews, sensorModelView.ColorInfo);
                    }
                }
            }
        }

        private static AreaModelView GetRootArea()
        {
            // With a hierarchy based on the processor system, the root is the first area under the
            // selected root parent; otherwise it is the root area of the domain.
            if (!GulliverConfiguration.Instance.ProductType.IsProcessorSystemBasedHierarchy())
            {
                return ProjectModelView.GetInstance.DomainModelView.RootAreaModelView;
            }
            else
            {
                return ApplicationViewModel.Instance.SelectedRootAreaParentModelView.AreaModelViewCollection[0];
            }
        }

        private void OnControlStationSelected(UIEventArgs uiEventArgs)
        {
            // A selected device is turned into its owning station. Any other data becomes the
            // selection as is, and data that is not a DomainObjectModelViewBase clears it to null.
            if (uiEventArgs.Data is ControlStationDeviceModelView)
            {
                this.SelectedCSOrSensor = (uiEventArgs.Data as ControlStationDeviceModelView).ControlStationModelView;
            }
            else
            {
                this.SelectedCSOrSensor = uiEventArgs.Data as DomainObjectModelViewBase;
            }
        }

        private void SetSelectedControlType()
        {
            if (this.SelectedControlStation != null)
            {
                // A template placeholder device counts as IsGrafikEye. A phantom module counts
                // only when its DeviceType is known; with an Unknown type, the flag is left as it
                // was.
                if (this.SelectedControlStation.DeviceModelViewCollection[0].ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.TemplateTemporaryPlaceholderDevice)
                {
                    this.IsGrafikEye = true;
                }
                else if (this.SelectedControlStation.DeviceModelViewCollection[0].DeviceFamilyType == DeviceFamily.PhantomModule)
                {
                    //// Check with GrafikEye type
                    //// There can be 3 types of GrafikEye at any point in time
                    //// Apache, Cyclone and Monaluminum.
                    //// These 3 types no longer fall into the category of phantom module
                    //// Since the default device family is phantomModule, the following check is required to add special case to show grafikEye properties.
                    //// If there are any devices other than grafikEye (Phantom Module), it comes under the category of device
                    if (!this.SelectedControlStation.DeviceModelViewCollection[0].DeviceType.Equals(ControlStationDeviceType.Unknown))
                    {
                        this.IsGrafikEye = true;
                    }
                }
                else
                {
                    this.IsGrafikEye = false;
                }
            }
            else
            {
                this.IsGrafikEye = false;
            }
        }

        private void OnSelectedSensorModelNumberChanged(UIEventArgs parameter)
        {
            // Reacts only when the event carries a model view; other payloads are ignored.
            if (parameter.Data is DomainObjectModelViewBase)
            {
                if (this.SelectedCSOrSensor is SensorBaseModelView)
                {
                    this.UpdateColorInfoDictionaryforSensorGroup();
                }
                else
                {
                    this.UpdateColorInfosWhenModelChanged();
                }
            }
        }

        private void OnSelectedPicoModelNumberChanged(UIEventArgs parameter)
        {
            this.UpdateColorInfosWhenModelChanged();
        }

        private void OnPropertiesViewClosed(UIEventArgs parameter)
        {
            // Publishes the picker refresh at most once for each project-wide apply and then
            // clears the flag.
            if (this.isFaceplateAndColorUpdatedForProject)
            {
                UICommunicationEventArgs arg = new UICommunicationEventArgs(UIContext, QuantumResiUICommunicationType.UpdateDevicePickerForFaceplateStyleChange);
                this.EventMessenger.PublishUICommunicationEvent(arg);
                this.isFaceplateAndColorUpdatedForProject = false;
            }
        }

        private bool DoesDeviceGroupSupportFaceplateCombo()
        {
            bool isFaceplateSystemVisible = false;

            // Visible only when styles exist, the station has a faceplate system, and at least one
            // device is of a listed type. The faceplate system then decides: Designer depends on
            // IsDesignerFaceplateSupprted, NumberOfButtons and PalladiomGlassReceptacle are always
            // visible, GangedDevices is visible only for a station that is not ganged, and any
            // other system stays hidden.
            if (this.SupportedFaceplateStyle != null &&
                this.SupportedFaceplateStyle.Count > 0 &&
                this.SelectedControlStation != null &&
                this.SelectedControlStation.FaceplateSystemInfo != null &&
                this.SelectedControlStation.DeviceModelViewCollection.FirstOrDefault(p =>
                p.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.EdisonClassic ||
                p.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.KeypadInMRCoveRDistributedMGSE ||
                p.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.MaxScene ||
                p.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.MaxScene10Button ||
                p.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.MaxScene5Button ||
                p.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.GrafikTSlab ||
                p.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.HybridSeeTouch ||
                p.ControlStationDeviceInfo.ControlStationDeviceType.IsHybridSeeTouchKeypad() ||
                p.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.Picoduo10kbd ||
                p.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.QSNWK ||
                p.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.BarixKeypad ||
                p.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.EurostyleBSAMF ||
                p.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.PorterStation) != null)
            {
                switch (this.SelectedControlStation.FaceplateSystemInfo.FaceplateSystem)
                {
                    case FaceplateSystem.Designer:
                        isFaceplateSystemVisible = this.IsDesignerFaceplateSupprted();
                        break;
                    case FaceplateSystem.NumberOfButtons:
                    case FaceplateSystem.PalladiomGlassReceptacle:
                        isFaceplateSystemVisible = true;
                        break;
                    case FaceplateSystem.GangedDevices:
                        if (!this.SelectedControlStation.IsGanged)
                        {
                            isFaceplateSystemVisible = true;
                        }

                        break;
                }
            }

            return isFaceplateSystemVisible;
        }

        /// <summary>
        /// Determine if faceplate style combo box should be enabled or not.
        /// </summary>
        /// <returns>True is there is more than one supported style in the faceplate combo box</returns>
        private bool DoesDeviceGroupContainsFaceplateStyleCounterPart()
        {
            bool flag = false;
            if (this.SelectedControlStation is null)
            {
                return flag;
            }

            // A ganged-devices system with more than one device is always disabled. Otherwise the
            // combo is enabled when there are at least two styles; for example, a count of 2
            // enables it and a count of 1 does not.
            if (this.SelectedControlStation.FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.GangedDevices && this.SelectedControlStation.DeviceModelViewCollection.Count > 1)
            {
                flag = false;
            }
            else
            {
                flag = this.SupportedFaceplateStyle.Count > 1;
            }

            return flag;
        }

        private void UpdateFaceplateStyleList()
        {
            // With no station selected, the previous list is kept.
            if (this.SelectedControlStation is not null)
            {
                this.SupportedFaceplateStyle = this.SelectedControlStation.FaceplateStyleList;
            }
        }

        private void LogBulkAppearanceChangeAnalytics(bool applyToProject)
        {
            // The reported type is the sensor's SensorTypes, the DeviceType of the station's first
            // device, or "unknown".
            string deviceType = selectedCSOrSensor switch
            {
                SensorBaseModelView sensorBaseModelView => sensorBaseModelView.SensorTypes.ToString(),
                ControlStationModelView _ => this.SelectedControlStation?.DeviceModelViewCollection?.FirstOrDefault()?.DeviceType?.ToString() ?? "unknown",
                _ => "unknown",
            };

            var properties = new Dictionary<string, string>
            {
                { "Device Type", deviceType },
                { "Apply to Type", applyToProject ? "Project" : "Area" }
            };

            // The event also records whether the apply covered the area or the project.
            DaldeVoUtilities.LogAppCenterEvent("Bulk Appearance Change", properties);
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Set default color for non dimming control station
        /// </summary>
        /// <param name="commonColors">Available colors</param>
        protected virtual void SetDefaultColor(IList<ColorInfo> commonColors)
        {
            // The base version ignores commonColors and uses the faceplate system default; derived
            // classes can override it.
            this.ControlStationColor = this.SelectedControlStation.FaceplateSystemInfo.DefaultColor;
        }

        /// <summary>
        /// Set default color in equivalent colorgroup for non dimming control station
        /// </summary>
        protected virtual void SetDefaultColorInColorGroup()
        {
            // Shares the base default with SetDefaultColor, and derived classes can override it.
            this.ControlStationColor = this.SelectedControlStation.FaceplateSystemInfo.DefaultColor;
        }

        /// <summary>
        /// Returns if CSD Faceplate along Color should be same
        /// </summary>
        /// <returns>True If Faceplate and color should be same</returns>
        protected virtual bool AreCsdFaceplatesSame()
        {
            // The base implementation always answers true.
            return true;
        }

        #endregion

        #region Overridden Methods

        /// <summary>
        /// Configure the commands and their execution handlers for the view model.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            // The command properties stay null until this runs.
            this.ChangeFaceplateAndColorInAreaCommand = new DelegateCommand<object>(this.ChangeFaceplateAndColorInArea);
            this.ChangeFaceplateAndColorInProjectCommand = new DelegateCommand<object>(this.ChangeFaceplateAndColorInProject);
            this.OpenMyProjectUrlCommand = new DelegateCommand<object>(this.OpenMyProjectUrl);
        }

        /// <summary>
        /// Configure the event subscriptions for the view model.
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();

            // Only selections in the DeviceLocationProperties context are accepted: a station
            // device, a sensor, or a sensor group that has a secondary sensor.
            this.SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(
                this.OnControlStationSelected,
                args => args.UIContext == QuantumResiUIContext.DeviceLocationProperties &&
                    (args.Data is ControlStationDeviceModelView ||
                    args.Data is SensorBaseModelView ||
                    (args.Data is SensorGroupModelView && (args.Data as SensorGroupModelView).HasSecondarySensor)));

            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(this.OnSelectedSensorModelNumberChanged, QuantumResiUICommunicationType.SensorModelNumberChanged);
            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(this.OnSelectedPicoModelNumberChanged, QuantumResiUICommunicationType.PicoModelNumberChanged);
            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(this.OnPropertiesViewClosed, QuantumResiUICommunicationType.DeviceLocationPropertiesPopupClosed);
            // The moved and moving events bracket a device move and drive
            // IsControlStationDeviceChangingParent.
            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(this.OnControlStationDeviceMovedToNewControlStation, QuantumResiUICommunicationType.ControlStationDeviceMovedToNewControlStation);
            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(this.OnControlStationDeviceMovingToNewControlStation, QuantumResiUICommunicationType.ControlStationDeviceMovingToNewControlStation);
        }

        private void OnControlStationDeviceMovingToNewControlStation(UICommunicationEventArgs obj)
        {
            // Rebuilds stay suspended until the matching moved event arrives.
            this.IsControlStationDeviceChangingParent = true;
        }

        private void OnControlStationDeviceMovedToNewControlStation(UICommunicationEventArgs obj)
        {
            // Rebuilds can run again. This handler does not rebuild by itself.
            this.IsControlStationDeviceChangingParent = false;
        }

        private void OpenMyProjectUrl(object parameter)
        {
            // Opens the fixed project page through QuantumResiUtilities; the command parameter is
            // not used.
            QuantumResiUtilities.StartProcessWithURL("https://projects.example/project", null);
        }

        #endregion
    }
}

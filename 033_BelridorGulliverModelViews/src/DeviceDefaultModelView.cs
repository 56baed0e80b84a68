/*
 * Wraps one catalog model and a chosen colour for binding. Model number, display name, faceplate
 * system and the button, stripe and engraving colours are all worked out from the model's
 * control-station faceplate data on every read, so nothing derived is cached. ColorInfo is the
 * central input. Its setter tries equivalent colours and then gangable colours, and UpdateColor
 * may replace ModelInfo with a compatible product member that offers the colour, so setting a
 * colour can change the model. Because the derived values live in getters, each setter raises
 * change notifications for every dependent property name. ShadeType, GroupDescription, IsVisible
 * and IsAvailable are plain notifying state.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// Defines the DeviceDefaultModelView
    /// </summary>
    public class DeviceDefaultModelView : ModelViewBase, IDeviceModel
    {
        /// <summary>
        /// Defines the modelInfo
        /// </summary>
        private ModelInfo modelInfo;

        /// <summary>
        /// Defines the colorInfo
        /// </summary>
        private ColorInfo colorInfo;

        /// <summary>
        /// Defines the isVisible
        /// </summary>
        private bool isVisible;

        /// <summary>
        /// Defines the isAvailable
        /// </summary>
        private bool isAvailable;

        /// <summary>
        /// Defines the shadeType
        /// </summary>
        private ShadeType shadeType = ShadeType.RollerShade;

        /// <summary>
        /// Defines the ModelNumberSeperator
        /// </summary>
        private const char ModelNumberSeperator = '-';

        /// <summary>
        /// Defines the _groupDescription
        /// </summary>
        private string groupDescription = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceDefaultModelView"/> class.
        /// </summary>
        /// <param name="modelInfo">The modelInfo<see cref="ModelInfo"/></param>
        /// <param name="colorInfo">The colorInfo<see cref="ColorInfo"/></param>
        /// <param name="leftEndCapVisibility">The leftEndCapVisibility<see cref="Visibility"/></param>
        /// <param name="rightEndCapVisibility">The rightEndCapVisibility<see cref="Visibility"/></param>
        public DeviceDefaultModelView(ModelInfo modelInfo, ColorInfo colorInfo, Visibility leftEndCapVisibility, Visibility rightEndCapVisibility)
        {
            // ModelInfo is assigned before ColorInfo because the ColorInfo setter reads
            // ModelInfo's colour list and compatible models, and it may replace ModelInfo.
            InitializeMyself();
            this.ModelInfo = modelInfo;
            this.ColorInfo = colorInfo;
            this.LeftEndCapVisibility = leftEndCapVisibility;
            this.RightEndCapVisibility = rightEndCapVisibility;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceDefaultModelView"/> class.
        /// </summary>
        /// <param name="modelInfo">The modelInfo<see cref="ModelInfo"/></param>
        /// <param name="colorInfo">The colorInfo<see cref="ColorInfo"/></param>
        /// <param name="leftEndCapVisibility">The leftEndCapVisibility<see cref="Visibility"/></param>
        /// <param name="rightEndCapVisibility">The rightEndCapVisibility<see cref="Visibility"/></param>
        /// <param name="keypadButtonEngravings">The keypadButtonEngravings<see cref="Dictionary{int, string}"/></param>
        public DeviceDefaultModelView(ModelInfo modelInfo, ColorInfo colorInfo, Visibility leftEndCapVisibility, Visibility rightEndCapVisibility, Dictionary<int, string> keypadButtonEngravings) : this(modelInfo, colorInfo, leftEndCapVisibility, rightEndCapVisibility)
        {
            // The dictionary is stored as the same reference the caller passed. The base
            // constructor has already applied the model, colour and end caps.
            this.KeypadButtonEngravings = keypadButtonEngravings;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceDefaultModelView"/> class.
        /// </summary>
        /// <param name="modelInfo">The modelInfo<see cref="ModelInfo"/></param>
        /// <param name="colorInfo">The colorInfo<see cref="ColorInfo"/></param>
        /// <param name="leftEndCapVisibility">The leftEndCapVisibility<see cref="Visibility"/></param>
        /// <param name="rightEndCapVisibility">The rightEndCapVisibility<see cref="Visibility"/></param>
        /// <param name="keypadButtonEngravings">The keypadButtonEngravings<see cref="Dictionary{int, string}"/></param>
        /// <param name="contactClosureButtonEngravings">The contactClosureButtonEngravings<see cref="Dictionary{int, string}"/></param>
        public DeviceDefaultModelView(ModelInfo modelInfo, ColorInfo colorInfo, Visibility leftEndCapVisibility, Visibility rightEndCapVisibility, Dictionary<int, string> keypadButtonEngravings, Dictionary<int, string> contactClosureButtonEngravings) : this(modelInfo, colorInfo, leftEndCapVisibility, rightEndCapVisibility)
        {
            // The four-argument constructor leaves both engraving maps null, because no default
            // dictionary is ever created.
            this.KeypadButtonEngravings = keypadButtonEngravings;
            this.ContactClosureButtonEngravings = contactClosureButtonEngravings;
        }

        /// <summary>
        /// Gets or sets the _groupDescription
        /// </summary>
        public string GroupDescription
        {
            get
            {
                return groupDescription;
            }
            set
            {
                // Notification is raised only on a real change; strings compare by value, so
                // assigning equal text raises nothing.
                if (groupDescription!= value)
                {
                    groupDescription = value;
                    OnPropertyChanged("GroupDescription");
                }
            }
        }

        /// <summary>
        /// Gets or sets the KeypadButtonEngravings
        /// </summary>
        public Dictionary<int, string> KeypadButtonEngravings { get; set; }

        /// <summary>
        /// Gets or sets the ContactClosureButtonEngravings
        /// </summary>
        public Dictionary<int, string> ContactClosureButtonEngravings { get; set; }

        /// <summary>
        /// Gets the Image
        /// </summary>
        public ImageSource Image
        {
            get
            {
                // Builds a new ImageSource from the model's body image on every read, and nothing
                // is kept between reads.
                return ConversionUtilities.ConvertDrawingImageToMediaImage(ModelInfo.GetImage(ImageType.BodyImage));
            }
        }

        /// <summary>
        /// Gets or sets the ModelInfo
        /// </summary>
        public ModelInfo ModelInfo
        {
            get
            {
                return modelInfo;
            }
            set
            {
                // ModelNumber and ModelAppearance are raised too, because both getters read the
                // model.
                if (modelInfo != value)
                {
                    modelInfo = value;
                    OnPropertyChanged("ModelInfo");
                    OnPropertyChanged("ModelNumber");
                    OnPropertyChanged("ModelAppearance");
                }
            }
        }

        /// <summary>
        /// Gets the ModelAppearance
        /// </summary>
        public Enum ModelAppearance
        {
            get { return (Enum)ModelInfo.ModelAppearance; }
        }

        /// <summary>
        /// Gets the DeviceType
        /// </summary>
        public Enum DeviceType
        {
            get
            {
                // Control-station info takes precedence; when it is null the enclosure device type
                // is returned. The Enum can therefore belong to either enum type, which is why the
                // type flags below check its runtime type before casting.
                if (ModelInfo.ControlStationDeviceInfo != null)
                    return ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType;
                else
                    return ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType;

            }
        }

        /// <summary>
        /// Gets or sets the ShadeType
        /// </summary>
        public ShadeType ShadeType
        {
            get
            {
                return shadeType;
            }
            set
            {
                if (shadeType != value)
                {
                    // ShadeFamily and IsVenetianShade are computed from ShadeType, so their names
                    // are raised along with the model number, appearance and description.
                    shadeType = value;
                    OnPropertyChanged("ShadeType");
                    OnPropertyChanged("ModelNumber");
                    OnPropertyChanged("ModelAppearance");
                    OnPropertyChanged("Description");
                    OnPropertyChanged("ShadeFamily");
                    OnPropertyChanged("IsVenetianShade");
                }
            }
        }
        /// <summary>
        /// Gets the ModelNumber
        /// </summary>
        public string ModelNumber
        {
            get
            {
                // Branch choice when a colour is set: a table-top shade with a resolved device
                // colour gets that colour's abbreviation appended. Types accepted by
                // IsStandardPico with a resolved device colour get the colour group plus the abbreviation. Architectural
                // receptacles use the selected ColorInfo as given. All other models use the
                // resolved device colour. With no colour, the full model number is built from a
                // null ColorInfo.
                if (ColorInfo != null)
                {
                    // Maps the selected colour to the device colour through the faceplate system.
                    // Apart from the receptacle case, every branch below builds the number from
                    // this resolved colour.
                    ColorInfo color = modelInfo.ControlStationDeviceInfo.FaceplateSystemInfo.GetDeviceColor(ColorInfo, true);
                    if (ModelInfo.IsShadeTableTop && color != null)
                        return ModelInfo.GetBelridorModelNumberWithColor(color.Abbreviation);
                    else if (ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsStandardPico() && color != null)
                    {
                        // The colour group comes from the selected colour, while the abbreviation
                        // comes from the resolved device colour.
                        var colorGroup = modelInfo.ControlStationDeviceInfo.FaceplateSystemInfo.GetColorFinish(ColorInfo);
                        return ModelInfo.GetBelridorModelNumberWithColorGroupAndColor(colorGroup, color.Abbreviation);
                    }
                    else if (ModelInfo.IsArchitecturalReceptacle())
                        return ModelInfo.GetFullBelridorModelNumber(ColorInfo);
                    else
                        return ModelInfo.GetFullBelridorModelNumber(color);
                }
                else
                    return ModelInfo.GetFullBelridorModelNumber((ColorInfo)null);
            }
        }

        /// <summary>
        /// Gets the IsLightPICO
        /// </summary>
        public bool IsLightPICO
        {
            get
            {
                // DeviceType may hold an enclosure type, so the runtime type check guards the
                // cast; enclosure-only models always return false here.
                if (DeviceType.GetType() == typeof(ControlStationDeviceType) && (ControlStationDeviceType)(DeviceType) == ControlStationDeviceType.PICOLightButton)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Gets the IsShadePICO
        /// </summary>
        public bool IsShadePICO
        {
            get
            {
                if (DeviceType.GetType() == typeof(ControlStationDeviceType) && (ControlStationDeviceType)(DeviceType) == ControlStationDeviceType.SerenaColorShadePICO)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Gets the IsHybridKeypad
        /// </summary>
        public bool IsHybridKeypad
        {
            get
            {
                // The null check makes models that have only enclosure info report false instead
                // of failing.
                if (ModelInfo.ControlStationDeviceInfo != null && ModelInfo.ControlStationDeviceInfo.DeviceClassType == DeviceClass.HybridSeeTouchKeypad)
                    return true;
                return false;

            }
        }

        /// <summary>
        /// Gets the IsStandAloneDimmer
        /// </summary>
        public bool IsStandAloneDimmer
        {
            get
            {
                // Delegates the stand-alone test to the device type's IsStandAloneDevice
                // extension. It is only reached when control-station info exists.
                if (ModelInfo.ControlStationDeviceInfo != null && ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsStandAloneDevice())
                    return true;
                return false;

            }
        }

        /// <summary>
        /// Gets the IsHomeownerKeypad
        /// </summary>
        public bool IsHomeownerKeypad
        {
            get
            {

                if (ModelInfo.ControlStationDeviceInfo != null && ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.HomeWorksHomeownerKeypad)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Gets the IsCeilingSensor
        /// </summary>
        public bool IsCeilingSensor
        {
            get
            {

                // Only the first sensor entry decides the mounting; a model with an empty sensor
                // list returns false.
                if (ModelInfo.SensorInfoList.Count > 0
                    && ModelInfo.SensorInfoList[0].SensorMountingType == SensorMountingType.Ceiling)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Gets the Description
        /// </summary>
        public string Description
        {
            get
            {
                return ModelInfo.Description;
            }
        }

        /// <summary>
        /// Gets the IsShade
        /// </summary>
        public bool IsShade
        {
            get
            {
                if (ModelInfo.ControlStationDeviceInfo.DeviceFamilyType == DeviceFamily.Shade)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// Gets the ShadeFamily
        /// </summary>
        public string ShadeFamily
        {
            get
            {
                string retVal = string.Empty;
                // Returns an empty string for non-shade models and for models without
                // control-station info. The family depends on the current ShadeType, which is why
                // the ShadeType setter raises ShadeFamily.
                if (modelInfo.ControlStationDeviceInfo != null && modelInfo.ControlStationDeviceInfo.DeviceFamilyType == DeviceFamily.Shade)
                {
                    retVal = ModelInfo.GetShadeFamily(ShadeType);
                }
                return retVal;
            }
        }

        /// <summary>
        /// Gets or sets the DeviceCategory
        /// </summary>
        public string DeviceCategory { get; set; }

        /// <summary>
        /// Gets or sets the DeviceCategoryDisplayName
        /// </summary>
        public string DeviceCategoryDisplayName { get; set; }

        /// <summary>
        /// Gets or sets the ColorInfo
        /// </summary>
        public ColorInfo ColorInfo
        {
            get
            {
                return colorInfo;
            }
            set
            {
                // Assigning the instance already held returns at once and raises no notifications.
                if (value == colorInfo)
                {
                    return;
                }
                // Null clears the colour directly and leaves ModelInfo unchanged.
                if (value == null)
                {
                    colorInfo = value;
                }
                else
                {
                    // Tries the equivalent colours in order and stops at the first one UpdateColor
                    // accepts. If none is accepted, colorInfo keeps its previous value, but the
                    // notifications below are still raised.
                    foreach (var color in value.EquivalentColors)
                    {
                        if (UpdateColor(color))
                        {
                            break;
                        }
                    }
                    // Gangable colours are tried only when the list has more than one entry. This
                    // runs even after an equivalent colour was accepted, so a gangable match
                    // replaces it. Example: equivalent colour A is accepted, then from the
                    // gangable list [B, C] colour B is accepted, so colorInfo ends as B.
                    if (value.GangableColors.Count > 1)
                    {
                        foreach (var color in value.GangableColors)
                        {
                            if (UpdateColor(color))
                            {
                                break;
                            }
                        }
                    }
                }
                // Every colour-derived getter reads colorInfo and the current model, so all of
                // them are announced. ModelNumber is included because UpdateColor may also have
                // replaced ModelInfo.
                OnPropertyChanged("ColorInfo");
                OnPropertyChanged("ButtonColor");
                OnPropertyChanged("StripeColor");
                OnPropertyChanged("ButtonEngravingTextColor");
                OnPropertyChanged("EngravingTextColor");
                OnPropertyChanged("DeviceColor");
                OnPropertyChanged("ColorFinish");
                OnPropertyChanged("ModelNumber");
                OnPropertyChanged("FaceplateSystem");
            }
        }

        /// <summary>
        /// Returns true once newColor has been stored in colorInfo. The colour is accepted at once
        /// if the current model lists it. Otherwise, for a device in a configured toolbox category
        /// or with no category, the model is asked for a compatible product member that carries the
        /// colour, and ModelInfo moves to that member when its Id differs.
        /// </summary>
        private bool UpdateColor(ColorInfo newColor)
        {
            if (ModelInfo.ColorInfoList.Contains(newColor))
            {
                colorInfo = newColor;
                return true;
            }

            // The configured value is a comma-separated list, split again on every call. Entries
            // are not trimmed, so a space after a comma stops that category from matching exactly.
            var toolboxCategories = new System.Collections.ObjectModel.Collection<string>(GulliverConfiguration.Instance.ToolboxCategoriesToDisplay.Split(','));
            // An empty or null DeviceCategory also qualifies, so devices without a category may
            // switch models.
            if (toolboxCategories.Contains(DeviceCategory) || string.IsNullOrEmpty(DeviceCategory))
            {

                var sourceModelInfo = ModelInfo;
                var targetModelInfo = sourceModelInfo.GetCompatibleProductMemberModelInfo(newColor);

                if (targetModelInfo != null)
                {
                    // The new model goes through the property so its notifications fire; when the
                    // Id is the same, the current instance is kept.
                    if (targetModelInfo.Id != sourceModelInfo.Id)
                    {
                        ModelInfo = targetModelInfo;
                    }
                    // The colour is stored after the model switch, so later reads combine the new
                    // model with the colour it offers.
                    colorInfo = newColor;
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Gets or sets the RightEndCapVisibility
        /// </summary>
        public Visibility RightEndCapVisibility { get; set; }

        /// <summary>
        /// Gets or sets the LeftEndCapVisibility
        /// </summary>
        public Visibility LeftEndCapVisibility { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IsObsolete
        /// </summary>
        public bool IsObsolete { get; set; }

        /// <summary>
        /// Gets the AsList
        /// </summary>
        public IList<IDeviceModel> AsList
        {
            // Builds a new one-element list on every read; changing that list does not affect this
            // object.
            get { return new List<IDeviceModel>(new IDeviceModel[] { this }); }
        }

        /// <summary>
        /// Gets a value indicating whether IsVenetianShade
        /// </summary>
        public bool IsVenetianShade
        {
            get
            {
                if (this.ShadeType == ShadeType.VenetianWindowShade)
                    return true;
                return false;
            }
        }


        /// <summary>
        /// Gets the DisplayName
        /// </summary>
        public string DisplayName
        {
            get
            {
                // Starts from the full model number, then replaces it by device class and then by
                // control-station device type. The second switch runs last, so it wins when both
                // match.
                string result = ModelNumber;
                if (ModelInfo.ControlStationDeviceInfo != null)
                {
                    switch (ModelInfo.ControlStationDeviceInfo.DeviceClassType)
                    {
                        case DeviceClass.RingerBox:
                        case DeviceClass.HybridSeeTouchKeypad:
                        case DeviceClass.SwitchKeypad:
                            // Keeps only the part after the first separator. For example,
                            // "AB-CD-EF" splits into three parts and gives "CD", while a number
                            // with no '-' is kept whole.
                            var part = result.Split(ModelNumberSeperator);
                            if (part.Length > 1)
                                result = part[1];
                            break;
                        case DeviceClass.HomeworksIllumination:
                            // Shows the button count from the table-top filter info, then a space,
                            // then the localized button label; a count of 4 gives "4" followed by
                            // that label.
                            result = string.Format("{0} {1}", TableTopFilterInfo.Fetch(ModelInfo.Id).NumberOfButtons.ToString(), BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.GULLIVER_DEVICE_UI_RESUABLEVARIATION_BUTTON_BUTTONS));
                            break;
                        case DeviceClass.Powpak:
                        case DeviceClass.Powpak_NonDimmable:
                        case DeviceClass.Powpak_ELV_AllHouse:
                        case DeviceClass.Powpak_ELV_Hospitality:
                        case DeviceClass.Powpak_COM_Hospitality:
                        case DeviceClass.Powpak_COM_AllHouse:
                        case DeviceClass.Powpak_SwitchControlled:
                        case DeviceClass.Powpak_SwitchControlled_TenVolts:
                            // These classes show the localized value string of the model's
                            // specific device type, looked up by model Id.
                            result = BelridorEnum.GetValueString(PowPakDeviceInfo.Fetch(ModelInfo.Id).PowPakDeviceType);
                            break;
                        case DeviceClass.Plugin:
                        case DeviceClass.Plugin_SwitchControlled:
                            result = BelridorEnum.GetValueString(PlugInDeviceInfo.Fetch(ModelInfo.Id).PlugInDeviceType);
                            break;
                        case DeviceClass.GrafikT:
                        case DeviceClass.GrafikT_OneZone:
                        case DeviceClass.GrafikT_TwoZone:
                            result = BelridorEnum.GetValueString(GrafikTDeviceFilterInfo.GetGrafikTDeviceFilterInfoForModelInfoId(ModelInfo.Id).GrafikTFilterInfoDeviceType);
                            break;
                    }
                    switch (ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType)
                    {
                        case ControlStationDeviceType.RadioPoweredDimmer:
                        case ControlStationDeviceType.HomeWorksMDimmer:
                        case ControlStationDeviceType.QuantumProcessor:
                        case ControlStationDeviceType.QuantumVisor:
                        case ControlStationDeviceType.GrafikEyeQS:
                            // These device types show only the zone count, for example "2", and
                            // replace any name chosen by device class above.
                            result = GrafikEyeFilterInfo.Fetch(ModelInfo.Id).NumberOfZones.ToString();
                            break;
                        case ControlStationDeviceType.HomeworksHomeworksDKit:
                            result = BelridorEnum.GetValueString(GrafikTDeviceFilterInfo.GetGrafikTDeviceFilterInfoForModelInfoId(ModelInfo.Id).GrafikTFilterInfoDeviceType);
                            break;
                    }
                }
                // Models without control-station info skip both switches and return the plain
                // model number.
                return result;
            }
        }

        /// <summary>
        /// Gets the FaceplateSystem
        /// </summary>
        public FaceplateSystem FaceplateSystem
        {
            get
            {
                // Starts from the faceplate system of the model's faceplate info. It switches to
                // the colour group's own system only when a colour is selected and that group's
                // finish is CorrespondsToFaceplateSystem.
                var cg = ModelInfo.ControlStationDeviceInfo.GetColorGroupInfo(ColorInfo);
                FaceplateSystem ret = ModelInfo.ControlStationDeviceInfo.FaceplateSystemInfo.FaceplateSystem;
                if (ColorInfo != null && cg != null && cg.Finish == ColorFinish.CorrespondsToFaceplateSystem)
                {
                    ret = cg.FaceplateSystem;
                }

                return ret;
            }
        }

        /// <summary>
        /// Gets the ButtonColor
        /// </summary>
        public ColorInfo ButtonColor
        {
            get
            {
                // Button, stripe and sensor colours are worked out from the selected colour by the
                // faceplate system on each read; the ColorInfo setter announces them by name.
                return ModelInfo.ControlStationDeviceInfo.FaceplateSystemInfo.GetButtonColor(ColorInfo);
            }
        }

        /// <summary>
        /// Gets the StripeColor
        /// </summary>
        public ColorInfo StripeColor
        {
            get
            {
                return ModelInfo.ControlStationDeviceInfo.FaceplateSystemInfo.GetStripeColor(ColorInfo);
            }
        }

        /// <summary>
        /// Gets the ThermostatSensorColor
        /// </summary>
        public ColorInfo ThermostatSensorColor
        {
            get
            {
                return ModelInfo.ControlStationDeviceInfo.FaceplateSystemInfo.GetThermostatSensorColor(ColorInfo);
            }
        }

        /// <summary>
        /// Gets the ButtonEngravingTextColor
        /// </summary>
        public ColorInfo ButtonEngravingTextColor
        {
            get
            {
                // The engraving colour follows the derived button colour, not the selected colour
                // directly, so it changes whenever ButtonColor does.
                return modelInfo.ControlStationDeviceInfo.FaceplateSystemInfo.GetButtonEngravingTextColor(this.ButtonColor);
            }
        }

        /// <summary>
        /// Gets the EngravingTextColor
        /// </summary>
        public ColorInfo EngravingTextColor
        {
            get
            {
                return modelInfo.ControlStationDeviceInfo.FaceplateSystemInfo.GetButtonEngravingTextColor(this.ButtonColor);
            }
        }

        /// <summary>
        /// Gets the DeviceColor
        /// </summary>
        public ColorInfo DeviceColor
        {
            get
            {
                // Unlike ModelNumber, this lookup also passes the model Id to the faceplate
                // system.
                return modelInfo.ControlStationDeviceInfo.FaceplateSystemInfo.GetDeviceColor(this.ColorInfo, true, modelInfo.Id);
            }
        }

        /// <summary>
        /// Gets the ColorFinish
        /// </summary>
        public ColorFinish ColorFinish
        {
            get
            {
                return modelInfo.ControlStationDeviceInfo.FaceplateSystemInfo.GetColorFinish(ColorInfo);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether IsVisible
        /// </summary>
        public bool IsVisible
        {
            get
            {
                return isVisible;
            }
            set
            {
                // Raises IsVisible only on a real change, so bindings are not refreshed by
                // repeated equal values.
                if (isVisible != value)
                {
                    isVisible = value;
                    OnPropertyChanged("IsVisible");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether IsAvailable
        /// </summary>
        public bool IsAvailable
        {
            get { return isAvailable; }
            set
            {
                if (isAvailable != value)
                {
                    isAvailable = value;
                    OnPropertyChanged("IsAvailable");
                }
            }
        }
    }
}

/*
 * Builds the text replacements and the drawing position for one wall control station on a one-line
 * diagram. The constructor picks fixed offsets from the type of the station's first device.
 * FillTextReplacementContext then fills {Text}, {Ref} and other template values, choosing its path
 * from that first device's type. Ganged stations get one text that joins every device's model,
 * function and device number, while thermostats, CKIT_L, wireless transmitters and all other
 * stations each get their own single-device layout. The text builds up in instance fields, and one
 * child decorator per device is kept for callers. FillInsertionPointOfOneLineItem places the
 * symbol from a cell's bottom-left corner according to page size and mounting, then adds any
 * container height offset.
 */
namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using Belridor.Gulliver.CoreInfrastructure;
    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.DomainObjects.OneLine;
    using Belridor.Gulliver.DomainObjects.Preferences;

    using Belridor.Gulliver.DomainObjects.Reports;

    using Belridor.Gulliver.InfoObjects.ModelInfo;
    using Belridor.Gulliver.InfoObjects.ReferenceInfo;
    using Belridor.Gulliver.Infrastructure.Configuration;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.Infrastructure.Utilities;

    using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;

    using Point = System.Windows.Point;
    using ColorFinish = Belridor.Gulliver.InfoObjects.ModelInfo.ColorFinish;

    /// <summary>
    /// Control station Decorator class.
    /// </summary>
    public class ControlStationDecorator : PhysicalPositionAwareDecorator
    {
        #region Private

        /// <summary>
        ///  Offset from point of insertion in Y direction
        /// </summary>
        private readonly double verticalOffsetFromInsertionPoint;

        /// <summary>
        /// The horizontal offset from insertion point
        /// </summary>
        private readonly double horizontalOffsetFromInsertionPoint;

        /// <summary>
        ///  Selected page size type.
        /// </summary>
        private PageSizeType pageSize;

        /// <summary>
        ///  Model Number.
        /// </summary>
        private string modelNumber = string.Empty;

        /// <summary>
        ///  Function.
        /// </summary>
        private string function = string.Empty;

        /// <summary>
        ///  Device Number.
        /// </summary>
        private string deviceNumber = string.Empty;

        /// <summary>
        ///  Description of Control Station.
        /// </summary>
        private string description = string.Empty;

        /// <summary>
        ///  Control station devices with its decorators.
        /// </summary>
        private List<ControlStationDeviceDecorator> controlStationDevices = new List<ControlStationDeviceDecorator>();

        /// <summary>
        ///  Is Device Number Visible.
        /// </summary>
        private bool isDeviceNumberVisible = (bool)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.OneLineDrawingDeviceNumberVisible, PreferenceTypes.User);

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="ControlStationDecorator"/> class.
        /// </summary>
        /// <param name="objToDecorate">directory product that is being decorated</param>
        /// <param name="pageSizeType">page size selected.</param>
        public ControlStationDecorator(IOneLineItem objToDecorate, PageSizeType pageSizeType)
            : base(objToDecorate, pageSizeType)
        {
            // The page size is kept here because every child device decorator created in
            // FillTextReplacementContext is built with this same value.
            this.pageSize = pageSizeType;
            // The object must be a OneLineControlStation with at least one device: the cast throws
            // for any other type, and First() throws on an empty device list. Only the first
            // device's type decides the offset.
            bool IsPicoInterfaceDevice = ((OneLineControlStation)objToDecorate).ControlStationDevices.First().ControlStationDeviceType == ControlStationDeviceType.PicoInterface;
            bool IsPFMOPlacedOnPICOINT = ((OneLineControlStation)objToDecorate).ControlStationDevices.First().ControlStationDeviceType == ControlStationDeviceType.WandAntennaInterface;
            if (IsPicoInterfaceDevice)
            {
                // These two literal offsets apply only to a first device of type PicoInterface or
                // WandAntennaInterface. Every other type uses the shared default constant.
                this.horizontalOffsetFromInsertionPoint = -0.365;
            }
            else if (IsPFMOPlacedOnPICOINT)
            {
                this.horizontalOffsetFromInsertionPoint = -0.650;
            }
            else
            {
                this.horizontalOffsetFromInsertionPoint = OneLineDrawingConstants.DefaultHorizontalOffsetForControlStation;
            }

            // The vertical offset never depends on the device type; every instance gets the same
            // default.
            this.verticalOffsetFromInsertionPoint = OneLineDrawingConstants.DefaultVerticalOffsetForControlStation;
        }

        /// <summary>
        ///  Gets the list of decorated control stations devices
        /// </summary>
        internal List<ControlStationDeviceDecorator> ControlStationDevices
        {
            // Returns the field itself rather than a copy, so callers see the decorators that
            // FillTextReplacementContext adds, and they can change the list.
            get
            {
                return this.controlStationDevices;
            }
        }

        /// <summary>
        ///  Gets the offset from X axis insertion point
        /// </summary>
        public override double VerticalOffsetFromInsertionPoint
        {
            get
            {
                return this.verticalOffsetFromInsertionPoint;
            }
        }

        /// <summary>
        ///  Gets the offset from X axis insertion point
        /// </summary>
        public override double HorizontalOffsetFromInsertionPoint
        {
            // Returns the value the constructor chose from the first device's type, so it cannot
            // change after construction.
            get
            {
                return this.horizontalOffsetFromInsertionPoint;
            }
        }

        #region Methods

        /// <summary>
        ///  Fills in the template text replacement context.
        /// </summary>
        public override void FillTextReplacementContext()
        {
            // Most of the rules below look only at ControlStationDevices[0], so the station needs
            // at least one device here as well.
            IOneLineControlStation oneLineDevice = this.GetObjectOfType<IOneLineControlStation>();
            // True only when the first device is placed on the link indirectly, has a power supply
            // output, and every non-shade item drawn on that output is a control station with
            // exactly one device. A non-station item, or a station with two or more devices, makes
            // it false.
            bool isIndirectlyPlacedOnLink = oneLineDevice.ControlStationDevices[0].IsIndirectlyPlacedOnLink &&
                                            oneLineDevice.ControlStationDevices[0].PowerSupplyOutputAssignedTo != null
                                            && !oneLineDevice.ControlStationDevices[0].PowerSupplyOutputAssignedTo.OneLinePowerDrawingItems.Where(item => item.OneLineItemType != OneLineItemType.Shade).Where(item => !(item is IOneLineControlStation) || item is IOneLineControlStation && ((IOneLineControlStation)item).ControlStationDevices.Count > 1).Any();
            // True when no device is placed directly on the link. This includes the case of an
            // empty list, where Any returns false.
            bool isDevicesNotdirectlyPlacedOnLink = !oneLineDevice.ControlStationDevices.Any(csd => !csd.IsIndirectlyPlacedOnLink);

            // The backbox note is worked out up front from the station's backbox size, because
            // several of the paths below either use it, clear it or add to it.
            string bbstring =
          VisualIdManager.GetManager().GetString(
                  I18NStringKey.Backbox0, ReportUtilities.ReportCultureInfo, oneLineDevice.BackboxSize);

            // From here on, the first device's type picks the path. It also makes the Faceplate
            // property empty on the station object itself, so every later Faceplate check in this
            // method sees that empty value.
            ControlStationDeviceType oneLineControlStationDeviceType = oneLineDevice.ControlStationDevices[0].ControlStationDeviceType;
            if (oneLineControlStationDeviceType == ControlStationDeviceType.WandAntennaInterface || IsFacePlateValidForOneLine(oneLineDevice) == false)
            {
                ((IOneLineDevice)oneLineDevice).Faceplate = string.Empty;
            }

            // Ganged types and Pico stations take this path, which merges all devices into one
            // label. Every other station is labelled from its first device only.
            if (oneLineControlStationDeviceType.IsGangable() || oneLineDevice.IsPico)
            {
                // Set only when at least one device's description differs from the first device's
                // description. For a WandAntennaInterface station it is always false, so that
                // station's model and description come from the first contributing device only.
                bool isDescriptionDifferent = oneLineControlStationDeviceType != ControlStationDeviceType.WandAntennaInterface && oneLineDevice.ControlStationDevices.Any(csd => !csd.Description.Equals(oneLineDevice.ControlStationDevices[0].Description));
                // Every device gets a child decorator, active or not, but only active devices add
                // to the model, function and description text.
                for (int count = 0; count < oneLineDevice.ControlStationDevices.Count; count++)
                {
                    // isComma is false only for the second device of a WandAntennaInterface
                    // station. That device then never adds a " / " separator or its own model and
                    // description.
                    bool isComma = !(oneLineControlStationDeviceType == ControlStationDeviceType.WandAntennaInterface && count == 1);
                    IOneLineControlStationDevice controlStationDevice = oneLineDevice.ControlStationDevices[count];
                    // Each child decorator fills its own replacement context before it is stored,
                    // so callers of ControlStationDevices get decorators that are ready to use.
                    ControlStationDeviceDecorator controlStationDeviceDecorator = new ControlStationDeviceDecorator(controlStationDevice, this.pageSize);
                    controlStationDeviceDecorator.FillTextReplacementContext();
                    this.controlStationDevices.Add(controlStationDeviceDecorator);

                    if (controlStationDevice.IsActive)
                    {
                        #region Product Function

                        // A non-empty model number means an earlier active device has already
                        // added text, so separators go in before this device's values.
                        if (!string.IsNullOrEmpty(modelNumber))
                        {
                            this.function = this.function + " / ";

                            // Example with two active devices whose descriptions differ, model
                            // numbers M1 and M2, descriptions D1 and D2, and functions F1 and F2:
                            // the second pass turns the model into "M1 / M2", the description into
                            // "D1 / D2" and the function into "F1 / F2". If the descriptions
                            // match, the model and description stay "M1" and "D1".
                            if ((isComma) && (isDescriptionDifferent))
                            {
                                modelNumber += " / ";
                                description += " / ";
                            }

                            if (isDeviceNumberVisible)
                            {
                                this.deviceNumber = this.deviceNumber + " , ";
                            }
                        }

                        // Functions are joined for every active device, whether or not its
                        // description differs. A null Function adds nothing here.
                        this.function = this.function + controlStationDevice.Function;

                        if (isDeviceNumberVisible)
                        {
                            if (controlStationDevice.DeviceNumber != null)
                            {
                                // This covers an inactive first device. Device 0 writes "-" but
                                // leaves the model number empty, so device 1 adds its own
                                // separator here and the result is "- , 2" instead of "-2".
                                if (string.Equals(modelNumber, string.Empty) && count > 0)
                                {
                                    this.deviceNumber = this.deviceNumber + " , ";
                                }

                                this.deviceNumber = this.deviceNumber + controlStationDevice.DeviceNumber;
                            }
                            else
                            {
                                // A device with no device number still takes a "-" placeholder, so
                                // the device-number text keeps one entry per device.
                                this.deviceNumber = deviceNumber + "-";
                            }
                        }

                        #endregion

                        // The model and description are appended for the first contributing
                        // device. Later devices add theirs only when the descriptions differ and a
                        // separator is allowed, so duplicate descriptions are never repeated.
                        if (string.IsNullOrEmpty(modelNumber) || ((isDescriptionDifferent == true) && (isComma == true)))
                        {
                            description = description + controlStationDevice.Description;

                            // For a custom keypad, the custom button kit model number is shown
                            // instead of the device's model number.
                            if (controlStationDevice.IsCustomQSKeypad)
                            {
                                this.modelNumber = this.modelNumber + controlStationDevice.CustomButtonKitModelNumber;
                            }
                            else
                            {
                                this.modelNumber = this.modelNumber + controlStationDevice.ModelNumber;
                            }
                        }

                        // In the product types accepted by this check, a device with no function
                        // is labelled with the localized Support string.
                        if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct() && controlStationDevice.Function == null)
                        {
                            this.function += VisualIdManager.GetManager().GetString(I18NStringKey.Support, ReportUtilities.ReportCultureInfo);
                        }
                    }

                    if (oneLineDevice.IsPico)
                    {
                        // Pico stations never show device numbers. The text is cleared on every
                        // pass, which also removes anything an active Pico device added above.
                        this.deviceNumber = string.Empty;

                        // A pedestal or cord-mounted Pico has no backbox, so its backbox note is
                        // dropped.
                        bbstring = (oneLineDevice.IsPedestalPico || oneLineDevice.UsePicoCordMount) ? string.Empty : bbstring;
                    }
                    else if (controlStationDevice.IsActive == false && isDeviceNumberVisible)
                    {
                        // For an inactive device with device numbers shown, a "-" is written.
                        // Every device after the first gets it with a leading " , ", so two
                        // devices where the second is inactive give "1 , -".
                        if (count == 0)
                        {
                            this.deviceNumber = deviceNumber + "-";
                        }
                        else
                        {
                            this.deviceNumber = deviceNumber + " , -";
                        }
                    }
                }

                // The faceplate goes once after all devices, separated by " | ". It stays empty
                // here whenever the first device's type or IsFacePlateValidForOneLine cleared it
                // above.
                if (((IOneLineDevice)oneLineDevice).Faceplate != string.Empty)
                {
                    this.modelNumber = modelNumber + string.Format(CultureInfo.CurrentCulture, " | {0}", ((IOneLineDevice)oneLineDevice).Faceplate);
                }

                // QSIA stations show neither function nor backbox text.
                if (oneLineControlStationDeviceType == ControlStationDeviceType.QSIA)
                {
                    this.function = string.Empty;

                    bbstring = string.Empty;
                }

                if (oneLineControlStationDeviceType == ControlStationDeviceType.WandAntennaInterface)
                {
                    // The backbox note for a WandAntennaInterface station is rebuilt from the
                    // backbox size, which overrides any clearing done in the loop.
                    uint backBoxSize = ((IOneLineDevice)oneLineDevice).BackboxSize;
                    bbstring = VisualIdManager.GetManager().GetString(I18NStringKey.Backbox0, ReportUtilities.ReportCultureInfo, backBoxSize);
                }

                // If any active device counts as a stand-alone device, the whole station shows no
                // device numbers.
                if (oneLineDevice.ControlStationDevices.Any(csd => csd.IsActive && OneLineUtils.IsStandAloneDevice(csd.ControlStationDeviceType, csd.DeviceClassType)))
                {
                    this.deviceNumber = string.Empty;
                }

                if (oneLineControlStationDeviceType == ControlStationDeviceType.WCI)
                {
                    this.function = string.Empty;
                }

                // The restrictions note is added only when a backbox note exists and
                // ShouldAddWarningForLineVoltagePoweredPicoGang holds. This string is looked up
                // without the report culture used elsewhere.
                if (!String.IsNullOrEmpty(bbstring) && ShouldAddWarningForLineVoltagePoweredPicoGang(oneLineDevice.ControlStationDevices))
                {
                    bbstring = bbstring + " " + VisualIdManager.GetManager().GetString(I18NStringKey.Restrictions);
                }

                // The parameters go in this order: model text, "Area - Name", description,
                // function and backbox note. This is the order GenerateOneLineDescription receives
                // them for {Text}.
                List <OneLineItemDescriptionParameter> oneLineItemDescriptionParameters = new List<OneLineItemDescriptionParameter>
                                                                                        {
                                                                                            new OneLineItemDescriptionParameter(this.modelNumber), new OneLineItemDescriptionParameter(string.Format(CultureInfo.CurrentCulture, "{0} - {1}", ((IOneLineDevice)oneLineDevice).AreaName, ((IOneLineItem)oneLineDevice).DisplayName)), new OneLineItemDescriptionParameter(this.description), new OneLineItemDescriptionParameter(this.function), new OneLineItemDescriptionParameter(bbstring)
                                                                                        };
                AddTextReplacement("{Text}", GenerateOneLineDescription(oneLineItemDescriptionParameters));

                // {Ref} is set only when the station has a link whose parent is a processor.
                // Otherwise the template keeps its placeholder unreplaced.
                if (((IOneLineDevice)oneLineDevice).Link != null)
                {
                    IOneLineProcessor parentProcessor = ((IOneLineDevice)oneLineDevice).Link.Parent as IOneLineProcessor;
                    if (parentProcessor != null)
                    {
                        // Link ref text filling is different for CCA, because repeaters can be placed on the CCA link. As this class
                        // is also used by elements other than control station, that's why this link type check is made instead of directly
                        // using the virtual method IsHomeWorksQAndPegasus of control station.
                        if (((IOneLineDevice)oneLineDevice).Link.LinkType.IsHomeWorksQuantumOrPegasusLink())
                        {
                            this.FillTextReplacementForCCALink(oneLineDevice, parentProcessor);
                        }
                        else
                        {
                            // For all other link types, the reference shows only the parent
                            // processor's area name.
                            AddTextReplacement("{Ref}", VisualIdManager.GetManager().GetString(I18NStringKey.sREF_0_, ReportUtilities.ReportCultureInfo, ((IOneLineDevice)parentProcessor).AreaName));
                        }
                    }
                }
            }
            else
            {
                // Thermostats fill a larger template: fan, switch, occupancy, note, one set of
                // values per HVAC load, and coil text. All of it comes from the first device.
                if (oneLineControlStationDeviceType.IsPalladiomOrThirdPartyThermostat())
                {
                    List<OneLineItemDescriptionParameter> oneLineItemDescriptionParameters = new List<OneLineItemDescriptionParameter>
                                                                                                 {
                                                                                                     new OneLineItemDescriptionParameter(oneLineDevice.ControlStationDevices[0].ModelNumber), new OneLineItemDescriptionParameter(string.Format(CultureInfo.CurrentCulture, "{0} - {1}", ((IOneLineDevice)oneLineDevice).AreaName, ((IOneLineItem)oneLineDevice).DisplayName)), new OneLineItemDescriptionParameter(oneLineDevice.ControlStationDevices[0].Description)
                                                                                                 };
                    this.AddTextReplacement("{Text}", this.GenerateOneLineDescription(oneLineItemDescriptionParameters));
                    this.AddTextReplacement("{Fan}", VisualIdManager.GetManager().GetString(I18NStringKey.FanRelays, ReportUtilities.ReportCultureInfo));
                    this.AddTextReplacement("{link}", VisualIdManager.GetManager().GetString(I18NStringKey.Switch, ReportUtilities.ReportCultureInfo));
                    this.AddTextReplacement("{link1}", VisualIdManager.GetManager().GetString(I18NStringKey.Occupancy, ReportUtilities.ReportCultureInfo));
                    this.AddTextReplacement("{Note}", VisualIdManager.GetManager().GetString(I18NStringKey.Note, ReportUtilities.ReportCultureInfo).ToUpper(ReportUtilities.ReportCultureInfo));
                    // SWIRG selects the sNOTE0_ note text and every other thermostat type uses
                    // sNOTE1_. Both are upper-cased in the report culture.
                    I18NStringKey noteTextKey = oneLineControlStationDeviceType == ControlStationDeviceType.SWIRG ? I18NStringKey.sNOTE0_ : I18NStringKey.sNOTE1_;
                    this.AddTextReplacement("{NoteText}", VisualIdManager.GetManager().GetString(noteTextKey, ReportUtilities.ReportCultureInfo).ToUpper(ReportUtilities.ReportCultureInfo));

                    // add {HVAC} text
                    this.AddTextReplacement("{HVAC}", VisualIdManager.GetManager().GetString(I18NStringKey.Load0, ReportUtilities.ReportCultureInfo));
                    // The dictionary's bool value splits the third-party HVAC controllers (true)
                    // from the coil-based ones (false). When the dictionary is null, no Load,
                    // model or CoilText values are added.
                    IDictionary<ThirdPartyDevice, bool> hvacControllers = oneLineDevice.ControlStationDevices[0].HVACControllers;
                    if (hvacControllers is not null)
                    {
                        int loadCount = 1;
                        // OrderByDescending on the bool puts true entries first. With one of each,
                        // the third-party unit gets {Load1} and {ThirdPartyHVACModel1}, and the
                        // other unit gets {Load2} and {CoilText2}.
                        foreach (KeyValuePair<ThirdPartyDevice, bool> hvac in hvacControllers.OrderByDescending(d => d.Value))
                        {
                            // Each load is labelled with the station's area and the display name
                            // of the controller's first assigned zone, so every controller needs
                            // at least one assigned zone.
                            List<OneLineItemDescriptionParameter> loadParameters = new List<OneLineItemDescriptionParameter>
                            {
                                new OneLineItemDescriptionParameter(((IOneLineDevice)oneLineDevice).AreaName), new OneLineItemDescriptionParameter(((DomainControlBase)hvac.Key.GetAssignedZones()[0]).DisplayName)
                            };
                            AddTextReplacement("{" + "Load" + loadCount + "}", GenerateOneLineDescription(loadParameters));
                            // The list used for {Text} is emptied and reused, so each pass holds
                            // only the current load's model parameters.
                            oneLineItemDescriptionParameters.Clear();

                            if (hvac.Value)
                            {
                                // Third-party units are labelled "manufacturer model", and the
                                // shared {ThirdPartyHVACText} heading is rewritten on each such
                                // pass.
                                oneLineItemDescriptionParameters.Add(new OneLineItemDescriptionParameter(string.Format(CultureInfo.CurrentCulture, "{0} {1}", hvac.Key.ManufacturerType, hvac.Key.ThirdPartyHVACProperties.ThirdPartyHVACModelProperties.ModelNumber)));
                                this.AddTextReplacement("{ThirdPartyHVACText}", VisualIdManager.GetManager().GetString(I18NStringKey.HVACDescription, ReportUtilities.ReportCultureInfo));
                                this.AddTextReplacement("{" + "ThirdPartyHVACModel" + loadCount + "}", GenerateOneLineDescription(oneLineItemDescriptionParameters));
                            }
                            else
                            {
                                // Coil-based units are labelled with their model info's base model
                                // number followed by its localized description.
                                ModelInfo modelInfo = hvac.Key.ModelInfo;
                                oneLineItemDescriptionParameters.Add(new OneLineItemDescriptionParameter(modelInfo.BelridorModelNumberBase));
                                oneLineItemDescriptionParameters.Add(new OneLineItemDescriptionParameter(modelInfo.GetModelInfoDescription(ReportUtilities.ReportCultureInfo)));
                                this.AddTextReplacement("{" + "CoilText" + loadCount + "}", this.GenerateOneLineDescription(oneLineItemDescriptionParameters));
                            }

                            loadCount++;
                        }
                    }

                    // add coils text
                    List<OneLineItemDescriptionParameter> list = new List<OneLineItemDescriptionParameter>();
                    // Each associated line item is a model info id. It adds its base model number
                    // and description as a pair, so {CoilText} is built even when there are no
                    // items, from an empty list.
                    foreach (uint modelInfoId in oneLineDevice.ControlStationDevices[0].AssociatedLineItems)
                    {
                        ModelInfo associatedModelInfo = ModelInfo.Fetch(modelInfoId);
                        list.Add(new OneLineItemDescriptionParameter(associatedModelInfo.BelridorModelNumberBase));
                        list.Add(new OneLineItemDescriptionParameter(associatedModelInfo.GetModelInfoDescription(ReportUtilities.ReportCultureInfo)));
                    }

                    AddTextReplacement("{CoilText}", GenerateOneLineDescription(list));
                }
                else if (oneLineControlStationDeviceType == ControlStationDeviceType.CKIT_L)
                {
                    // CKIT_L uses a separate backbox string key, but it is formatted from the same
                    // backbox size.
                    bbstring = VisualIdManager.GetManager().GetString(I18NStringKey.Backbox0Temp, ReportUtilities.ReportCultureInfo, ((IOneLineDevice)oneLineDevice).BackboxSize);
                    List<OneLineItemDescriptionParameter> oneLineItemDescriptionParameters = new List<OneLineItemDescriptionParameter>
                                                                                                 {
                                                                                                     new OneLineItemDescriptionParameter(oneLineDevice.ControlStationDevices[0].ModelNumber), new OneLineItemDescriptionParameter(string.Format(CultureInfo.CurrentCulture, "{0} - {1}", ((IOneLineDevice)oneLineDevice).AreaName, ((IOneLineItem)oneLineDevice).DisplayName)), new OneLineItemDescriptionParameter(oneLineDevice.ControlStationDevices[0].Description), new OneLineItemDescriptionParameter(bbstring)
                                                                                                 };
                    AddTextReplacement(
                       "{Text}", GenerateOneLineDescription(oneLineItemDescriptionParameters));
                }
                else if (oneLineControlStationDeviceType.IsWirelessTransmitter())
                {
                    // Wireless transmitters take their {Text} model, name and description from the
                    // station itself, but voltage and sensors from the first device.
                    IOneLineControlStationDevice controlpanel = oneLineDevice.ControlStationDevices.First();
                    List<OneLineItemDescriptionParameter> oneLineItemDescriptionParameters = new List<OneLineItemDescriptionParameter>
                                                                                                 {
                                                                                                     new OneLineItemDescriptionParameter(oneLineDevice.ModelNumber), new OneLineItemDescriptionParameter(oneLineDevice.AreaName + " - " + oneLineDevice.DisplayName), new OneLineItemDescriptionParameter(oneLineDevice.Description)
                                                                                                 };

                    // Description and Model information
                    AddTextReplacement("{Text}", GenerateOneLineDescription(oneLineItemDescriptionParameters));

                    // Sensors information
                    AddTextReplacement("{inpv1}", controlpanel.Voltage);
                    if (controlpanel.Sensors.Any())
                    {
                        // Each sensor group is shown by its first element as model number, then
                        // "Area - Name", and groups are joined by newlines. {S_Text} is replaced
                        // only when at least one sensor exists.
                        string sensotrInformation = string.Join("\n", controlpanel.Sensors.Select(s => $"{s.First().ModelNumber}\n{s.First().AreaName} - {s.First().DisplayName}"));
                        AddTextReplacement("{S_Text}", sensotrInformation);
                    }

                    // Reference or Processor text filling
                    if (((IOneLineDevice)oneLineDevice).Link != null)
                    {
                        if (((IOneLineDevice)oneLineDevice).Link.Parent is IOneLineProcessor parentProcessor)
                        {
                            // Unlike the other paths, this reference shows both the processor's
                            // area and its display name, and it never looks for a repeater.
                            AddTextReplacement("{Ref}", VisualIdManager.GetManager().GetString(I18NStringKey.ProcessorRouter0_1_, ReportUtilities.ReportCultureInfo, parentProcessor.AreaName, parentProcessor.DisplayName));
                        }
                    }
                }
                else if (isIndirectlyPlacedOnLink && isDevicesNotdirectlyPlacedOnLink || (oneLineDevice.ControlStationDevices.Count > 0))
                {
                    // This path uses only the first device's model, description and function, with
                    // the faceplate appended after " | " when it is set.
                    this.modelNumber = oneLineDevice.ControlStationDevices[0].ModelNumber;
                    if (((IOneLineDevice)oneLineDevice).Faceplate != string.Empty)
                    {
                        this.modelNumber = modelNumber + string.Format(CultureInfo.CurrentCulture, " | {0}", ((IOneLineDevice)oneLineDevice).Faceplate);
                    }

                    List<OneLineItemDescriptionParameter> oneLineItemDescriptionParameters = new List<OneLineItemDescriptionParameter>
                                                                                                 {
                                                                                                     new OneLineItemDescriptionParameter(this.modelNumber), new OneLineItemDescriptionParameter(string.Format(CultureInfo.CurrentCulture, "{0} - {1}", ((IOneLineDevice)oneLineDevice).AreaName, ((IOneLineItem)oneLineDevice).DisplayName)), new OneLineItemDescriptionParameter(oneLineDevice.ControlStationDevices[0].Description), new OneLineItemDescriptionParameter(oneLineDevice.ControlStationDevices[0].Function), new OneLineItemDescriptionParameter(bbstring)
                                                                                                 };
                    AddTextReplacement(
                       "{Text}", GenerateOneLineDescription(oneLineItemDescriptionParameters));

                    if (((IOneLineDevice)oneLineDevice).Link != null)
                    {
                        IOneLineProcessor parentProcessor = ((IOneLineDevice)oneLineDevice).Link.Parent as IOneLineProcessor;
                        // Here {Ref} is set only for the link types accepted by the link-type
                        // check, through the repeater-aware text. Other links leave the
                        // placeholder as it is.
                        if (parentProcessor != null && ((IOneLineDevice)oneLineDevice).Link.LinkType.IsHomeWorksQuantumOrPegasusLink())
                        {
                            this.FillTextReplacementForCCALink(oneLineDevice, parentProcessor);
                        }
                    }
                }
                else // Device is not placed on link
                {
                    // This label uses the station's own description rather than the first
                    // device's, and it has no function entry.
                    this.modelNumber = oneLineDevice.ControlStationDevices[0].ModelNumber;
                    if (((IOneLineDevice)oneLineDevice).Faceplate != string.Empty)
                    {
                        this.modelNumber = modelNumber + string.Format(CultureInfo.CurrentCulture, " | {0}", ((IOneLineDevice)oneLineDevice).Faceplate);
                    }

                    List<OneLineItemDescriptionParameter> oneLineItemDescriptionParameters = new List<OneLineItemDescriptionParameter>
                                                                                                 {
                                                                                                     new OneLineItemDescriptionParameter(this.modelNumber), new OneLineItemDescriptionParameter(string.Format(CultureInfo.CurrentCulture, "{0} - {1}", ((IOneLineDevice)oneLineDevice).AreaName, ((IOneLineItem)oneLineDevice).DisplayName)), new OneLineItemDescriptionParameter(((IOneLineDevice)oneLineDevice).Description), new OneLineItemDescriptionParameter(bbstring)
                                                                                                 };
                    AddTextReplacement(
                       "{Text}", GenerateOneLineDescription(oneLineItemDescriptionParameters));
                }
            }
        }

        /// <summary>
        /// Decides whether the faceplate may appear on the one-line label. Pico stations and
        /// stations with more than one device always keep it; single-device stations lose it for
        /// certain faceplate systems, for some other systems only in certain finishes, and for
        /// Multigang only with one particular color.
        /// </summary>
        private static bool IsFacePlateValidForOneLine(IOneLineControlStation oneLineDevice)
        {
            bool isFaceplateValid = true;

            if (oneLineDevice.IsPico || oneLineDevice.ControlStationDevices.Count > 1)
            {
                isFaceplateValid = true;
            }
            else if (oneLineDevice.FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.WasiAntennaKit ||
                    oneLineDevice.FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.Faceplace ||
                    oneLineDevice.FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.FaceplateKIT ||
                    oneLineDevice.FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.QSWIRGKit ||
                    oneLineDevice.FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.FaceplaceEnvisionEuro ||
                    oneLineDevice.FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.FaceplaceWirRevWithMechDimmers)
            {
                isFaceplateValid = false;
            }
            else if (oneLineDevice.FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.Faceplate ||
                    oneLineDevice.FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.AradnaFaceplateAssembly ||
                    oneLineDevice.FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.GFPMP ||
                    oneLineDevice.FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.lRIDOWEB_FacePlateAssemblies ||
                    oneLineDevice.FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.lRIDOWEB_Extended_FacePlateAssemblies)
            {
                // For these faceplate systems, only the White, Black, Almond and UnknownColor
                // finishes hide the faceplate. Any other finish keeps it.
                if (oneLineDevice.ColorFinish == ColorFinish.White ||
                    oneLineDevice.ColorFinish == ColorFinish.Black ||
                    oneLineDevice.ColorFinish == ColorFinish.Almond ||
                    oneLineDevice.ColorFinish == ColorFinish.UnknownColor)
                {
                    isFaceplateValid = false;
                }
            }
            else if (oneLineDevice.FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.Multigang &&
                ReferenceEquals(oneLineDevice.ColorInfo, ColorInfo.Fetch(49)))
            {
                isFaceplateValid = false;
            }

            // Any faceplate system not listed above falls through with the result still true.
            return isFaceplateValid;
        }

        /// <summary>
        ///  Fills the insertion point of the one line item.
        /// </summary>
        /// <param name="bottmLeftCornerOfCell">
        /// The bottm left corner of cell.
        /// </param>
        /// <param name="pageNumber">
        /// The page number.
        /// </param>
        public override void FillInsertionPointOfOneLineItem(Point bottmLeftCornerOfCell, int pageNumber)
        {
            // Works from the cell's bottom-left corner and shifts it according to whether the
            // station can be placed on the link indirectly, the page size, the device type and the
            // mounting.
            IOneLineControlStation oneLineDevice = ObjToDecorate.GetObjectOfType<IOneLineControlStation>();

            Point standardPointOfInsertion = new Point(bottmLeftCornerOfCell.X, bottmLeftCornerOfCell.Y);
            if (oneLineDevice.CanBePlacedIndirectlyOnLink)
            {
                // The offset is non-zero only when the first device is powered by the QS shade
                // power supply panel checked here. It is later taken off the LoadInsertionPointY
                // shift, so such stations move less in Y.
                double QSPSPowerDrawingItemOffset = IsPoweredByQSShadePowerSupply30Panel(oneLineDevice.ControlStationDevices[0]) ?
                                    OneLineDrawingConstants.PowerDrawingDeviceInsertionPointForQSPS30PNL : 0;
                if (this.PageSizeType == PageSizeType.D)
                {
                    if (oneLineDevice.ControlStationDevices[0].ControlStationDeviceType == ControlStationDeviceType.WandAntennaInterface)
                    {
                        standardPointOfInsertion.X += OneLineDrawingConstants.SliderInsertionPoint;
                    }
                    else if (oneLineDevice.IsPico)
                    {
                        // This needs at least one active device. For a non-wireless Pico, Y moves
                        // by one load spacing for each active device past the first, so three
                        // active devices shift it by twice SpaceBetweenTwoLoads.
                        if (!oneLineDevice.ActiveControlStationDevices[0].OneLineSensor.IsWireLess) // non wireless pico devices
                        {
                            standardPointOfInsertion.Y -= OneLineDrawingConstants.SpaceBetweenTwoLoads * (oneLineDevice.ActiveControlStationDevices.Count - 1);
                        }

                        standardPointOfInsertion.Y += OneLineDrawingConstants.GangedPicoInsertionPointY;
                        // Pedestal and cord-mounted Pico stations take the plain load X.
                        // Wall-mounted ones are pulled back by the QP2 reference separation.
                        if (oneLineDevice.IsPedestalPico || oneLineDevice.UsePicoCordMount)
                        {
                            standardPointOfInsertion.X += OneLineDrawingConstants.LoadInsertionPointX;
                        }
                        else
                        {
                            standardPointOfInsertion.X += OneLineDrawingConstants.LoadInsertionPointX - OneLineDrawingConstants.VerticalSeperationOffsetForReferenceOfQP2;
                        }
                    }
                    else
                    {
                        standardPointOfInsertion.X += OneLineDrawingConstants.LoadInsertionPointX;
                    }

                    standardPointOfInsertion.Y -= (OneLineDrawingConstants.LoadInsertionPointY - QSPSPowerDrawingItemOffset);
                }
                else
                {
                    // Pages other than D use a vertical SeeTouch placement. Euro and domestic
                    // devices differ only in their X factor and share the same Y factor.
                    if (oneLineDevice.ControlStationDevices[0].IsEuroSeetouch)
                    {
                        standardPointOfInsertion.X += OneLineDrawingConstants.EuroSeeTouchVerticalPlacementXFactor;
                        standardPointOfInsertion.Y += OneLineDrawingConstants.SeeTouchVerticalPlacementYFactor;
                    }
                    else
                    {
                        standardPointOfInsertion.X += OneLineDrawingConstants.DomesticSeeTouchVerticalPlacementXFactor;
                        standardPointOfInsertion.Y += OneLineDrawingConstants.SeeTouchVerticalPlacementYFactor;
                    }
                }
            }
            else
            {
                // A pedestal or cord-mounted Pico on a D page follows the same load-spacing rule
                // as the indirect Pico case, but uses the sensor offset and first-load X.
                if ((oneLineDevice.IsPedestalPico || oneLineDevice.UsePicoCordMount) && PageSizeType == PageSizeType.D)
                {
                    if (!oneLineDevice.ActiveControlStationDevices[0].OneLineSensor.IsWireLess) // non wireless pico devices
                    {
                        standardPointOfInsertion.Y -= OneLineDrawingConstants.SpaceBetweenTwoLoads * (oneLineDevice.ActiveControlStationDevices.Count - 1);
                    }

                    standardPointOfInsertion.Y += OneLineDrawingConstants.ControlStationSensorOffset;
                    standardPointOfInsertion.X += OneLineDrawingConstants.FirstLoadConnectionPointX1;
                }
                else
                {
                    // FirstOrDefault lets an empty device list fall through to the default
                    // placement, where the first device's type is read by index instead.
                    IOneLineControlStationDevice firstControlStationDevice = oneLineDevice.ControlStationDevices.FirstOrDefault();
                    bool isWirelessTransmitter = firstControlStationDevice != null && firstControlStationDevice.ControlStationDeviceType.IsWirelessTransmitter();
                    if (isWirelessTransmitter)
                    {
                        // Wireless transmitters get this X shift on every page size and no Y
                        // change.
                        standardPointOfInsertion.X += OneLineDrawingConstants.LoadInsertionPointX - OneLineDrawingConstants.ProgrammingJackConnectionLineVerticalFactor;
                    }
                    else if (PageSizeType == PageSizeType.D)
                    {
                        // On D pages the device offset is subtracted from Y, while other pages add
                        // it. PicoInterface devices alone use the WCI X offset.
                        standardPointOfInsertion.X += OneLineDrawingConstants.DeviceInsertionPoint.X;
                        standardPointOfInsertion.Y -= OneLineDrawingConstants.DeviceInsertionPoint.Y;
                    }
                    else
                    {
                        if (oneLineDevice.ControlStationDevices[0].ControlStationDeviceType == ControlStationDeviceType.PicoInterface)
                        {
                            standardPointOfInsertion.X += OneLineDrawingConstants.WCIInsertionPoint.X;
                        }
                        else
                        {
                            standardPointOfInsertion.X += OneLineDrawingConstants.DeviceInsertionPoint.X;
                        }

                        standardPointOfInsertion.Y += OneLineDrawingConstants.DeviceInsertionPoint.Y;
                    }
                }
            }

            // The container height offset is applied only after all the placement shifts above.
            InsertionPoint = SetInsertionPointWithOffset(standardPointOfInsertion);

            // The page number is stored together with the point, so both always refer to the same
            // call.
            this.PageNumber = pageNumber;
        }

        /// <summary>
        /// Sets the insertion point with offset.
        /// </summary>
        /// <param name="bottmLeftCornerOfCell">
        /// The bottm left corner of cell position.
        /// </param>
        private Point SetInsertionPointWithOffset(Point bottmLeftCornerOfCell)
        {
            // The station's parent is checked for container data, and Y moves only when that
            // parent is part of a container and its height offset is non-zero.
            IOneLineControlStation controlStation =
                this.GetObjectToDecorateOfType<IOneLineControlStation>();
            if (controlStation != null)
            {
                OneLineDevice oneLineDevice = controlStation.Parent as OneLineDevice;
                if (oneLineDevice != null && oneLineDevice.OneLineItemContainerData != null && oneLineDevice.OneLineItemContainerData.IsPartOfContainer)
                {
                    if (oneLineDevice.OneLineItemContainerData.HeightOffsetForContainer != 0)
                    {
                        // Point is a struct, so this changes only the local copy. The caller gets
                        // the adjusted value through the return.
                        bottmLeftCornerOfCell.Y = bottmLeftCornerOfCell.Y + oneLineDevice.OneLineItemContainerData.HeightOffsetForContainer;
                    }
                }
            }

            return bottmLeftCornerOfCell;
        }

        /// <summary>
        /// Determines if a warning should be added when the list of control station devices meets the criteria.
        /// </summary>
        /// <param name="controlStationDevices">List of control station devices.</param>
        /// <returns>True if a warning should be added.</returns>
        private bool ShouldAddWarningForLineVoltagePoweredPicoGang(ReadOnlyCollection<IOneLineControlStationDevice> controlStationDevices)
        {
            // A warning needs a gang of two or more devices that includes an active RepeaterPico.
            // For example, an active RepeaterPico ganged with one low-voltage device returns true,
            // and a single device never does.
            if (controlStationDevices.Count > 1 && controlStationDevices.Any(csd => csd.FamilyGroupType == FamilyGroupType.RepeaterPico && csd.IsActive))
            {
                return controlStationDevices.Any(csd => csd.IsLowVoltageDevice);
            }

            return false;
        }

        /// <summary>
        /// Calculates the link text to replace for this particular control station.
        /// </summary>
        /// <param name="oneLineDevice">The one line control station.</param>
        /// <param name="parentProcessor">The processor assigned to the control station.</param>
        private void FillTextReplacementForCCALink(IOneLineControlStation oneLineDevice, IOneLineProcessor parentProcessor)
        {
            // When the link has a repeater on the wired processor, {Ref} shows the repeater's
            // display name and the processor's area name. Otherwise it shows the processor type
            // label and "Area\Name".
            IOneLineDevice repeater = ((IOneLineDevice)oneLineDevice).Link.Devices.GetFirstRepeaterOnWiredProc();
            if (repeater != null)
            {
                // Link text will be something like "Processor:Repeater", when repeater found.
                AddTextReplacement("{Ref}", VisualIdManager.GetManager().GetString(I18NStringKey.reference_0_1_, ReportUtilities.ReportCultureInfo, repeater.DisplayName, parentProcessor.AreaName));
            }
            else
            {
                // Link text will be something like "ManualEntryQSLink : Processor", when no repeater found.
                I18NStringKey typeString = parentProcessor.DeviceClassType.GetStringKeyForProcessor();
                // Area and display name are joined with a backslash into one argument, so the
                // second slot of the reference string holds both.
                string processorAreaAndName = parentProcessor.AreaName + "\\" + parentProcessor.DisplayName;
                AddTextReplacement("{Ref}", VisualIdManager.GetManager().GetString(I18NStringKey.reference_0_1_, ReportUtilities.ReportCultureInfo, VisualIdManager.GetManager().GetString(typeString), processorAreaAndName));
            }
        }
        #endregion
    }
}

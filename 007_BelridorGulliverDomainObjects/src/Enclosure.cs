/*
 * Models a lighting-control panel inside an area and sets up its contents from a ModelInfo.
 * Construction builds the child enclosure devices, PoE switches and quote properties, wires the
 * contained link nodes to their owner links, and then picks a default power-panel or
 * desktop/server hardware solution by enclosure type. The type's static constructor registers
 * every validation rule once, keyed by command type or property name, and the property setters
 * route through SetProperty or SetPropertyInternal. Several getters (ModelInfo and the solution
 * properties) return the associated device template's values instead of the local fields whenever
 * a template is attached.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.TorneNo;

namespace Belridor.Gulliver.DomainObjects
{
    public partial class Enclosure : ProjectDomainObjectBase, IFinishedGood, IDeviceTemplateUser
    {
        #region  Static Constuctor

        /// <summary>
        /// Runs once per type before first use and registers rules against typeof(Enclosure). Rules
        /// come in two shapes: a command type paired with the enclosure type, checked when that
        /// command acts on an enclosure, or a property name, checked when that property is set.
        /// </summary>
        static Enclosure()
        {
            // Name uniqueness is checked twice: once among enclosures at the same level, and once
            // across the whole project for the given product type only.
            EnclosureNameUniqueAtSameLevel.Create(typeof(Enclosure), "Name", I18NStringKey.ThereAlreadyExistsAnotherEnclosureWithTheChosenName);
            UniqueNameInProject.Create(typeof(Enclosure), "Name", I18NStringKey.ThisNameAlreadyExistsInTheProject, ProductType.ProductTypePhoenix);
            CannotAddProcessorOfDifferentTypesInAProcessorSystem.Create(typeof(AddNewEnclosureChildCommand), typeof(Enclosure), I18NStringKey.CannotAddDifferentTypesOfProcessorOnAProcessorSystem);
            // The same processor-count limit is registered for adding a child, moving a child and
            // changing the model, so any of these paths can push an area past the limit.
            MaxNumberOfProcessorsPerProcessorSystem.Create(typeof(AddNewEnclosureChildCommand), typeof(Enclosure), I18NStringKey.ThisAreaAlreadyHasTheMaxNoOfProcessorsZeroAssigned);
            MaxNumberOfProcessorsPerProcessorSystem.Create(typeof(MoveChildCommand), typeof(Enclosure), I18NStringKey.ThisAreaAlreadyHasTheMaxNoOfProcessorsZeroAssigned);
            MaxNumberOfProcessorsPerProcessorSystem.Create(typeof(ChangeModelInfoCommand), typeof(Enclosure), I18NStringKey.ThisAreaAlreadyHasTheMaxNoOfProcessorsZeroAssigned);
            // Registered for both a model change and adding a component, so the sensor maximum
            // holds whichever way the device set changes.
            MaximumAssignableTelneriaEliSensorsOnDeviceExceeded.Create(typeof (ChangeModelInfoCommand), typeof (Enclosure), I18NStringKey.CannotReplaceLuroTelneriaEliSensorRouterWithDifferentEnclosureItExceedsTheMaximumNumberOfLuroTelneriaEliSensors);
            MaximumAssignableTelneriaEliSensorsOnDeviceExceeded.Create(typeof (AddNewComponentCommand), typeof (Enclosure), I18NStringKey.CannotReplaceLuroTelneriaEliSensorRouterWithDifferentEnclosureItExceedsTheMaximumNumberOfLuroTelneriaEliSensors);

            // Comments are capped at MaxCommentsLength, which is 512 characters.
            StringValidationRules.Create(typeof(Enclosure), "Comments", I18NStringKey.CommentsLimitMessage, MaxCommentsLength);
            // The third-party model number must stay within 50 characters, be non-empty (^.+$) and
            // have no leading or trailing whitespace. The second alternative lets a single
            // non-space character pass: "A" passes, while " AB" and "AB " fail.
            StringValidationRules.Create(typeof(Enclosure), "ThirdPartyPanelModelNumber", I18NStringKey.ThirdPartyModelNumber50CharsLimitMessage, 50);
            StringValidationRules.Create(typeof(Enclosure), "ThirdPartyPanelModelNumber", I18NStringKey.ThirdPartyModelNumberIsEmpty, @"^.+$");
            StringValidationRules.Create(typeof(Enclosure), "ThirdPartyPanelModelNumber", I18NStringKey.ThirdPartyModelNumberIsInvalid, @"^\S.*\S$|^\S$");
            // The description gets the same three checks with a 100-character limit. Its
            // whitespace rule reuses the model-number-invalid message key.
            StringValidationRules.Create(typeof(Enclosure), "ThirdPartyPanelDescription", I18NStringKey.ThirdPartyDescription100CharsLimitMessage, 100);
            StringValidationRules.Create(typeof(Enclosure), "ThirdPartyPanelDescription", I18NStringKey.ThirdPartyPanelDescriptionIsEmpty, @"^.+$");
            StringValidationRules.Create(typeof(Enclosure), "ThirdPartyPanelDescription", I18NStringKey.ThirdPartyModelNumberIsInvalid, @"^\S.*\S$|^\S$");
            // ModelNumber has its 255-character limit written as a regex rather than with the
            // numeric-length overload used above, and it also rejects empty text and leading or
            // trailing whitespace.
            StringValidationRules.Create(typeof(Enclosure), "ModelNumber", I18NStringKey.ThirdPartyModelNumberIsEmpty, @"^.+$");
            StringValidationRules.Create(typeof(Enclosure), "ModelNumber", I18NStringKey.ModelNumberShouldContainAtMost255Characters, @"^.{0,255}$");
            StringValidationRules.Create(typeof(Enclosure), "ModelNumber", I18NStringKey.ThirdPartyModelNumberIsInvalid, @"^\S.*\S$|^\S$");

            // The quote panel id is capped at 40 characters. The character-class regex rejects any
            // %, <, > or | anywhere, and its * lets an empty value pass this check.
            StringValidationRules.Create(typeof(Enclosure), "CommercialQuotePanelId", I18NStringKey.CommercialQuotePanelIdSizeLimitMessage, 40);
            StringValidationRules.Create(typeof(Enclosure), "CommercialQuotePanelId", I18NStringKey.CommercialQuotePanelIdInvalidCharacters, @"^[^\%<>|]*$");
            //Accept empty string for inheritance else should not be empty string and first and last character should not be white space.
            StringValidationRules.Create(typeof(Enclosure), "CommercialQuotePanelId", I18NStringKey.ThirdPartyModelNumberIsInvalid, @"(^$)|(^\S.*\S$|^\S$)");

            // MaximumLoadsSupported must be a positive integer with no leading zero: "12" passes,
            // while "0", "012" and "" fail the regex.
            MaximumLoadSupportedForGenericPanel.Create(typeof(Enclosure), "MaximumLoadsSupported", I18NStringKey.CannotPasteLoad);
            StringValidationRules.Create(typeof(Enclosure), "MaximumLoadsSupported", I18NStringKey.MaximumLoadErrorMessage, @"^[1-9][0-9]*$");

            // Checked only when a new child is added to an enclosure, and not on move or paste.
            CanAssignDPMOnMyRoomDRP.Create(typeof(AddNewEnclosureChildCommand), typeof(Enclosure), I18NStringKey.SelectedProcessorCannotResideAtSelectedLocation);

            //CEDMAX Bug #1033134
            MaxNumberOfProcessorInArea.Create(typeof(PasteCommand), typeof(Enclosure), I18NStringKey.ThisAreaAlreadyHasTheMaxNoOfProcessorsAssignedToIt);

            //Bug 1035487
            UniqueFeedForDevice.Create(typeof(UpdatePowerPanelModelSolutionCommand), typeof(Enclosure), I18NStringKey.LoadOrMiscDeviceCannotBeAssociatedToFeedsAcrossFeeders);
            // The same feed-uniqueness rule guards both power-panel and QS-panel solution updates.
            UniqueFeedForDevice.Create(typeof(UpdateQSPanelSolutionCommand), typeof(Enclosure), I18NStringKey.LoadOrMiscDeviceCannotBeAssociatedToFeedsAcrossFeeders);
            //Bug 1050316
            MaximumNumberOfComponentsInEnclosure.Create(typeof(AddNewComponentCommand), typeof(Enclosure), I18NStringKey.CannotAssignToPanelAlreadyHasTheMaximumNumberOfComponents);
            // The component maximum is enforced on add and on a QS-panel solution update, and each
            // reports its own message key.
            MaximumNumberOfComponentsInEnclosure.Create(typeof(UpdateQSPanelSolutionCommand), typeof(Enclosure), I18NStringKey.CannotAssignToPanelHasMoreComponentsThanMaxAllowed);
            //Bug 1053314
            PowerAndVoltageCompatibleWithSwitchLegController.Create(typeof(Enclosure),typeof(UpdateQSPanelSolutionCommand), I18NStringKey.DevicesContainedAreNotCompatibleWithTheRequestedPower);
            //Bug 1059612
            MaximumNumberOfProcessorInEnclosure.Create(typeof(AddNewComponentCommand), typeof(Enclosure), I18NStringKey.CannotAddProcessor);

            //Bug 1078294
            LinkNodeIsCompatibleWithLinkRule.Create(typeof(AddNewComponentCommand), typeof(Enclosure), I18NStringKey.DeviceIsNotCompatibleWithLink);

            //Bug 1089077
            IsAddressFreeOnLinkRule.Create(typeof(AddNewComponentCommand), typeof(Enclosure), I18NStringKey.TransferFailedDueToDeviceAddressessConflict);

            //Bug 1090043
            MaxNumOfNWKInterfaceOnStandAloneQS.Create(typeof(Enclosure), typeof(AddNewComponentCommand), I18NStringKey.MaximumNumberOfNWKInterfacesIsReached);
            // The DMX and zone limits are checked only when a component is added, alongside the
            // network-interface limit registered just above.
            MaxDMXOnStandAloneQSLink.Create(typeof(Enclosure), typeof(AddNewComponentCommand), I18NStringKey.MaximumNumberOfDMXLightsIsReached);
            MaxAssignedZoneCountOnLink.Create(typeof(Enclosure), typeof(AddNewComponentCommand), I18NStringKey.MaximumNumberOfZonesIsReached);
            //Bug 1264703
            CanAssignToPoEPort.Create(typeof(Enclosure), typeof(AddNewComponentCommand), I18NStringKey.CannotAssignToPoePortDueToNotHavingRequiredPorts);

            //Bug 1098390
            IsDeviceCompatibleWithParentDeviceGroup.Create(typeof(Enclosure), typeof(MoveAllDevicesFromEnclosureCommand), I18NStringKey.DeviceIsNotCompatibleWithLink);
            // Moving every device out of an enclosure is checked for link compatibility of devices
            // and accessories, area processor count, area split of outputs and inputs, single-room
            // link limits and sensor settings.
            IsAccessoryOfDeviceCompatibleWithParentDeviceGroup.Create(typeof(Enclosure), typeof(MoveAllDevicesFromEnclosureCommand), I18NStringKey.DevicesAssignedToTheLinkAreNotCompatibleWithLink);
            MaxNumberOfProcessorInArea.Create(typeof(MoveAllDevicesFromEnclosureCommand), typeof(Enclosure), I18NStringKey.ThisAreaAlreadyHasTheMaxNoOfProcessorsAssignedToIt);
            OutputsAndInputsForFCShouldBeInSameArea.Create(typeof(Enclosure), typeof(MoveAllDevicesFromEnclosureCommand), I18NStringKey.SeeTransferReportForMoreInformation);
            SingleRoomLinkRestrictionsRule.Create(typeof(MoveAllDevicesFromEnclosureCommand), typeof(Enclosure), I18NStringKey.SingleRoomLinkRestrictionsViolated);
            ValidateOccSensorsAssignmentOnMyRoomRule.Create(typeof(MoveAllDevicesFromEnclosureCommand), typeof(Enclosure), I18NStringKey.BuzzerSettingsAreConflicting);



            // Bug 1217536 -  Eco - HelotrOB RF product
            MaximumAssignableTelneriaEliSensorsOnDeviceExceeded.Create(typeof(UpdatePowerPanelModelSolutionCommand), typeof(Enclosure), I18NStringKey.CannotReplaceLuroTelneriaEliSensorRouterWithDifferentEnclosureItExceedsTheMaximumNumberOfLuroTelneriaEliSensors);
            // Bug 1217544 - Eco - HelotrOB RF product
            NonEcoDeviceHasLoadsWithSameEmergencyStatus.Create(typeof(Enclosure), typeof(UpdatePowerPanelModelSolutionCommand), I18NStringKey.CannotBeReplacedSinceItHasLoadsWithBothEmergencyStatus);

            //Bug 1274185
            IsAddressFreeOnLinkRule.Create(typeof(Enclosure), "NumberOfCircuitSelectors", I18NStringKey.NumberOfCircuitSelectorsCausesAddressConflict);

            //Bug 1277761
            LUTELICompatibleDeviceRule.Create(typeof(Enclosure), "IsEmergencyController", I18NStringKey.NotCompatibleWithDevice);

            //Bug 1539710 
            CannotDeleteLastProcessorOrAreaContainingLastProcessorInTheSystem.Create(typeof(DeleteCommand), typeof(Enclosure), I18NStringKey.CannotDeleteLastProcessororAreaContainingLastProcessorInTheSystem);
            // Deleting an enclosure is blocked either when it holds the system's last processor or
            // when removing it would break the touchscreen limit.
            CanNotDeleteProcessorAsTouchscreenLimitIsReached.Create(typeof(DeleteCommand), typeof(Enclosure), I18NStringKey.CanNotDeleteProcessorAsTouchscreenLimitIsReached);
            //Bug 1548787 - Eco, CEDMax B - Evolve RF App 
            CanAutoAssignDeviceOnLink.Create(typeof(Enclosure), typeof(AddNewEnclosureChildCommand), I18NStringKey.KitsDoNotSupportAutoAssignmentToTheLinkNumber);
            // Auto-assignment to a link is checked on both add and paste.
            CanAutoAssignDeviceOnLink.Create(typeof(Enclosure), typeof(PasteCommand), I18NStringKey.KitsDoNotSupportAutoAssignmentToTheLinkNumber);

            //Bug 1589810 : SelectExpressionVisitor throws InvalidOperationException on update layout  and tui assignment report
            ObjectSpanningMultipleProcessorSystems.Create<Enclosure>(BusinessRuleType.ZeroOrMany);

            //Bug 1897754
            VerifyActionWillDisableGPD.Create(typeof(DeleteCommand), typeof(Enclosure), I18NStringKey.PastingLoadOnInvalidSelectionContent);
        }

        #endregion

        #region Fields

        /// <summary>
        /// Starts as an empty string, so Feeder never returns null on a freshly built instance.
        /// </summary>
        private string feeder = string.Empty;
        
        /// <summary>
        /// default constructor
        /// </summary>
        protected Enclosure()
        {
            // Sets only the object type and a fresh guid. None of the child-device, link or quote
            // setup done by the other constructors runs here, so QuoteProperties stays unset and
            // CommercialQuotePanelId returns null.
            ObjectType = ObjectType.Enclosure;
            guid = GuidGenerator.NewGuid();
        }

        /// <summary>
        /// Actual constructor
        /// </summary>
        /// <param name="name">name</param>
        /// <param name="modelInfo">modelInfo</param>
        /// <param name="belridorParent">parent Area of the Enclosure</param>
        protected Enclosure(string name, ModelInfo modelInfo, Area belridorParent) :
                        base(ObjectType.Enclosure, name, belridorParent)
        {
            // The raw field is set directly. The ModelInfo setter is not used here, so no template
            // swap or change notification happens during construction.
            this.modelInfo = modelInfo;

            // The list-changed handler is attached only in the constructors that take a model or
            // device, not in the parameterless one.
            BelridorListChanged += new BelridorListChangedEventHandler(Enclosure_BelridorListChanged);

            if (modelInfo.EnclosureDeviceInfo != null)
            {
                // The first enclosure device takes the enclosure's own name when the device info
                // calls for it; otherwise it is created from the model alone.
                if (DomainObjectUtilities.HasNameAsEnclosure(modelInfo.EnclosureDeviceInfo))
                {
                    ChildEnclosureDevices.AddNew(name, modelInfo, (uint)ChildEnclosureDevices.Count + 1);
                }
                else
                {
                    ChildEnclosureDevices.AddNew(modelInfo, (uint)ChildEnclosureDevices.Count + 1);
                }
            }

            // The guid is generated after the base constructor and the first child device, so each
            // new enclosure gets its own value.
            guid = GuidGenerator.NewGuid();

            // Only contained models that carry their own enclosure device info become child
            // enclosure devices. Their positions are what GetEnclosureDeviceAtPosition resolves in
            // the link loops below, so this must run first.
            foreach (var containedModelInfo in modelInfo.ContainedModelInfoList)
            {

                if (containedModelInfo.HeldModelInfo.EnclosureDeviceInfo != null)
                {
                    ChildEnclosureDevices.AddNew(containedModelInfo);
                }
            }

            // Create the child PoE switches
            this.CreateChildPoESwitches();

            // Assign a PoE port to the processors
            this.AssignPoEPortToProcessors();

            // instantiate Quote properties
            this.QuoteProperties = new QuoteProperties(Id, ObjectType);

            // First pass: for every link that has an owner, the owner's link node gets the link's
            // type. The second pass then assigns the other nodes to that owner's link.
            foreach (ContainedModelLinkInfo linkInfo in modelInfo.ContainedModelLinkInfoList)
            {
                if (linkInfo.LinkInfo.LinkHasOwner)
                {
                    // The null-forgiving casts are reached only when LinkHasOwner is true, and
                    // both position and node number are read from the same link info.
                    GetEnclosureDeviceAtPosition((uint)linkInfo.LinkOwnerPosition!)
                        .GetLinkNodeWithLinkNodeInfoNumber((uint)linkInfo.LinkOwnerLinkNodeInfoNumber!).LinkType = linkInfo.LinkInfo.LinkType;
                }
            }

            // Second pass: each contained device's link nodes are matched to the model's link list
            // by link number, and every non-owner node is attached to the link held by the owner's
            // node.
            foreach (ContainedModelInfo containedModelInfo in modelInfo.ContainedModelInfoList)
            {
                EnclosureDevice enclosureDevice = GetEnclosureDeviceAtPosition(containedModelInfo.Position);
                foreach (ContainedModelInfoLinkNodeContainedLinkAssignmentInfo cmILNCLAInfo in
                            containedModelInfo.ContainedModelInfoLinkNodeContainedLinkAssignmentList)
                {
                    LinkNode containeelinkNode = enclosureDevice.GetLinkNodeWithLinkNodeInfoNumber(
                                                    cmILNCLAInfo.HeldModelLinkNodeInfo.LinkNodeInfoNumber);

                    // Owner nodes are skipped because they already hold the link; only non-owner
                    // nodes are added to it.
                    if (!containeelinkNode.LinkNodeInfo.IsLinkOwner)
                    {
                        foreach (ContainedModelLinkInfo containedModelLinkInfo in modelInfo.ContainedModelLinkInfoList)
                        {
                            // Every link info is scanned. A node is assigned once per entry whose
                            // LinkNumber equals its assignment number, and only when both the
                            // owner's node number and position are known.
                            if (containedModelLinkInfo.LinkNumber == cmILNCLAInfo.ContainedModelLinkInfoNumber)
                            {
                                if (containedModelLinkInfo.LinkOwnerLinkNodeInfoNumber.HasValue)
                                {
                                    if (containedModelLinkInfo.LinkOwnerPosition.HasValue)
                                    {
                                        GetEnclosureDeviceAtPosition((uint)containedModelLinkInfo.LinkOwnerPosition)
                                            .GetLinkNodeWithLinkNodeInfoNumber((uint)containedModelLinkInfo.LinkOwnerLinkNodeInfoNumber)
                                            .LinkAssignedTo.AssignLinkNode(containeelinkNode);

                                        // The address is copied only for node types that occupy an
                                        // address on the link. Other nodes join the link without
                                        // one.
                                        if (containeelinkNode.LinkNodeInfo.TakesUpAddressOnLink)
                                        {
                                            containeelinkNode.SetProperty("AddressOnLink", cmILNCLAInfo.AddressOnLink);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            #region Power Support (Load Switching and Control)

            // Power panels and Galileo system controllers share the power-panel path. Desktop and
            // server types get a hardware model solution instead, and other types get neither.
            if (ModelInfo.EnclosureInfo.EnclosureType.IsAPowerPanel() ||
                ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.GALILEOSYSTEMCONTROLLER)
            {
                // The default solution is looked up by model id and stored in the field before the
                // contained models and switch-leg controllers are recalculated.
                powerPanelModelSolution = PowerPanelCalculator.Instance.GetDefaultPowerPanelModelSolution(ModelInfo.Id);

                RecalculateContainedModelAndSwitchLegControllers();

                // When the default solution offers a universal-voltage pair, the wiring voltage
                // becomes the alternate wiring voltage; otherwise the field keeps its default.
                if (powerPanelModelSolution.AvailableVoltageBreakerSizePairs.FirstOrDefault(
                    (p) => p.Voltage == VoltageTypes.VOLTAGEUNIVERSAL).Voltage == VoltageTypes.VOLTAGEUNIVERSAL)
                {
                    alternateWiringVoltage = VoltageTypes.ALTERNATEWIRINGVOLTAGE;
                }
            }
            else if (ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.DesktopType)
            {
                // Get a default hardware model solution
                this.hardwareModelSolution = DesktopServerCalculator.Instance.GetDefaultModelSolution<DesktopType>(this.ModelInfo.EnclosureInfo.EnclosureType);
            }
            else if (ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.ServerType || ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.QWikXPCSRFServerType)
            {
                // Get a default hardware model solution
                this.hardwareModelSolution = DesktopServerCalculator.Instance.GetDefaultModelSolution<ServerType>(this.ModelInfo.EnclosureInfo.EnclosureType);
                // A server enclosure switches on the PersonnaPC project license with one user. The
                // mobile-control count is raised to one only when it is zero, so an existing
                // higher count is kept.
                QuantumLicenseManager qsLicenseManager = QuantumLicenseManager.Instance;
                qsLicenseManager.UpdateSelectedProjectLicenses(RentaTiawareLicenseType.PersonnaPC, true);
                qsLicenseManager.PersonnaPCUserLicenses = 1;
                if (qsLicenseManager.MobileControlUserLicenses == 0)
                {
                    qsLicenseManager.MobileControlUserLicenses = 1;
                }
            }
            #endregion
        }

        #region Used in herringbone paste

        /// <summary>
        /// This constructor is created for copy paste of area with its child devices within the same project without
        /// updating the area's name as we add all the device with names as device names instead of default names
        /// </summary>
        /// <param name="name">name</param>
        /// <param name="enclosureDevice">Enclosure device to be copied</param>
        /// <param name="belridorParent">parent Area of the Enclosure</param>
        private Enclosure(string name, EnclosureDevice enclosureDevice, Area belridorParent)
                        : base(ObjectType.Enclosure, name, belridorParent)
        {
            // The model is fetched again by id from the controller rather than taken from the
            // copied device. No child devices are built from the model; the existing device is
            // moved in instead.
            modelInfo = ModelInfoController.GetController().GetModelInfo(enclosureDevice.ModelInfo.Id);

            // The handler is subscribed before the device is moved in, so list changes made by
            // MoveEnclosureDevice reach it.
            BelridorListChanged += new BelridorListChangedEventHandler(Enclosure_BelridorListChanged);

            // Instantiate Quote Properties
            this.QuoteProperties = new QuoteProperties(Id, ObjectType);

            //Move all the device from the enclosure device to the new created area
            MoveEnclosureDevice(enclosureDevice);
        }

        #endregion

        #endregion

        #region Properties

        public PegasusLink PegasusLink
        {
            get
            {
                // Looks through the links held by this enclosure's owner link nodes and returns
                // the first Pegasus link found, or null when none of them is one.
                return GetOwnerLinkNodes().Select(linkNode => linkNode.LinkAssignedTo).OfType<PegasusLink>().FirstOrDefault();
            }
        }

        #region Sub model related props
        /// <summary>
        /// True when at least one child enclosure device was auto-added with a load; false for an
        /// enclosure with no child devices.
        /// </summary>
        public bool IsAutoAddedWithLoad => ChildEnclosureDevices.Any(device => device.IsAutoAddedWithLoad);

        #endregion

        #region Commercial Quote
        /// <summary>
        /// To get and set the property CommercialQuotePanelId
        /// </summary>
        public string CommercialQuotePanelId
        {
            get
            {
                // Read from the quote properties under the panel-id key. Returns null while
                // QuoteProperties is unset, as in an instance built by the parameterless
                // constructor.
                return QuoteProperties?.GetPropertyValue<string>(QuotePropertyType.PanelId);
            }
            set
            {
                // Writes go through SetProperty under the same name the quote-panel-id validation
                // rules are registered with.
                SetProperty("CommercialQuotePanelId", value);
            }
        }
        #endregion


        /// <summary>
        /// True when any child device is a shade enclosure device.
        /// </summary>
        public bool IsShadeEnclosure=> ChildEnclosureDevices.Any(device => device.IsShadeEnclosureDevice());
        
        /// <summary>
        /// Enum Value (This is the voltage used for all wiring and possibly other calculations. )       ///
        /// Enum Value Possible values come from VoltageTypes.ALTERNATEWIRINGVOLTAGE or VoltageTypes.ALTERNATEWIRINGVOLTAGEFVDIM.
        /// </summary>
        public VoltageTypes AlternateWiringVoltage
        {
            get
            {
                return alternateWiringVoltage;
            }
            set
            {
                // The getter reads the field directly while writes go through SetPropertyInternal
                // by name. The constructor sets the field without any notification.
                SetPropertyInternal("AlternateWiringVoltage", value);
            }
        }

        public string Feeder
        {
            get
            {
                // Set through SetPropertyInternal below; the getter returns the backing field.
                return feeder;
            }
            set
            {
                SetPropertyInternal("Feeder", value);
            }
        }
        
        
        public PowerPanelModelSolution PowerPanelModelSolution
        {
            get
            {
                var powerPanelModelSolution = this.powerPanelModelSolution;
                // A non-generic panel with a template takes the template's solution and falls back
                // to the local field when the template has none. Generic panels always use the
                // field.
                if (this.AssociatedTemplate != null && !this.IsGenericPanel)
                {
                    powerPanelModelSolution = AssociatedTemplate.GetProperty<PowerPanelModelSolution>(Parameter.PowerPanelModelSolution) ?? this.powerPanelModelSolution;
                }

                return powerPanelModelSolution;										  
            }
            private set
            {
                SetPropertyInternal("PowerPanelModelSolution", value);
            }
        }

        public QSPanelSolution QSPanelSolution
        {
            get
            {
                var qSPanelSolution = this.qsPanelSolution;
                if (this.AssociatedTemplate != null)
                {
                    // With a template attached, its value is returned as is, with no fallback to
                    // the field.
                    qSPanelSolution = AssociatedTemplate.GetProperty<QSPanelSolution>(Parameter.QSPanelSolution);
                }

                return qSPanelSolution;
            }
            private set
            {
                SetPropertyInternal("QSPanelSolution", value);
            }
        }

        public ResiPanelSolution ResiPanelSolution
        {
            get
            {
                // Computed on first read from the model id and cached. If the calculator returns
                // null, it is asked again on the next read.
                if (this.resiPanelSolution == null)
                {
                    this.resiPanelSolution = ResiPanelSolutionCalculator.Instance.GetResiPanelSolution(this.ModelInfo.Id);
                }

                return this.resiPanelSolution;
            }
            private set
            {
                this.SetPropertyInternal(nameof(this.ResiPanelSolution), value);
            }
        }

        public HardwareModelSolution HardwareModelSolution
        {
            get
            {
                var hardwareModelSolution = this.hardwareModelSolution;
                if (this.AssociatedTemplate != null)
                {
                    // Like QSPanelSolution, the template's value replaces the field without a
                    // fallback, so the default set by the constructor is not seen while a template
                    // is attached.
                    hardwareModelSolution = AssociatedTemplate.GetProperty<HardwareModelSolution>(Parameter.HardwareModelSolution);
                }

                return hardwareModelSolution;
            }
            private set
            {
                this.SetPropertyInternal("HardwareModelSolution", value);
            }
        }
        public Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo ModelInfo
        {
            get
            {
                // An attached template is the source of truth; the private field is used only when
                // no template is associated.
                if (AssociatedTemplate != null)
                {
                    return AssociatedTemplate.GetProperty<Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo>(Parameter.ModelInfo);
                }
                else
                {
                    return modelInfo;
                }
            }
            set
            {
                // Compares against the current effective model, which may be the template's, so
                // assigning the same model does nothing and raises no events.
                if (ModelInfo != value)
                {

                    // With a template attached, the field is left alone. A template built from the
                    // current parameters with the new model is fetched, and this enclosure becomes
                    // its user, which changes what the getter returns.
                    if (AssociatedTemplate != null)
                    {
                        // get new template and associate that instead of just setting the raw property.
                        DeviceTemplateReadOnly newTemplate = DeviceTemplateFactory.Instance.GetTemplate(GetAssociatedTemplate().GetParameters(Parameter.ModelInfo, value));
                        newTemplate.AssignTemplateUser(this);
                    }
                    else
                    {
                        modelInfo = value;
                    }
                    // Marks the object dirty and notifies listeners of ModelInfo, then of the two
                    // properties derived from it.
                    RaisePropertyChangeAndMarkDirty("ModelInfo");

                    // Raise property changed for BelridorModelNumber and Description which are dependent on ModelInfo
                    OnPropertyChanged("BelridorModelNumber");
                    OnPropertyChanged("Description");
                }
            }
        }

        public object ModelAppearance
        {
            // Reads through the ModelInfo property, so it follows the template when one is
            // attached.
            get{ return this.ModelInfo.ModelAppearance; }
        }
        
        private ColorInfo colorInfo;

        #endregion

        #region Power Support (Load Switching and Control)

        #region Load Shedding and Backpanel

        /// <summary>
        /// Determines if the D-RP is going to have power supply placed before wire landing board.
        /// </summary>
        public bool IsDRPHavingPowerSupplyPlacedBeforeWireLandingBoard
        {
            get
            {
                // Uses the raw field, not the template-aware property. It is true only for the
                // three listed PNL kit appearances; a null model or any other appearance gives
                // false.
                if (modelInfo?.ModelAppearance is ModelAppearanceType.PNLKits pnlKitsValue)
                {
                    return pnlKitsValue == ModelAppearanceType.PNLKits.PNLKits195FPSR ||
                           pnlKitsValue == ModelAppearanceType.PNLKits.PNLKits20FPSR ||
                           pnlKitsValue == ModelAppearanceType.PNLKits.PNLKits10WPSR;
                }

                return false;
            }
        }

        #endregion

        #endregion

        #region Private Fields

        private CloudSyncableObjectDetails cloudSyncableObjectDetails;

        /// <summary>
        /// Raw model backing field; ModelInfo returns this only when no device template is
        /// associated.
        /// </summary>
        private Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo modelInfo;

        private EnclosureDeviceList childEnclosureDevices;

        private AvailableOptionList childAvailableOptions;

        private EnclosureRuntimeDomainObject runtimeEnclosure;
        
        /// <summary>
        /// Set by the constructor for power panels and Galileo controllers; the
        /// PowerPanelModelSolution getter may override it from the template.
        /// </summary>
        private PowerPanelModelSolution powerPanelModelSolution;

        /// <summary>
        /// Set by the constructor for desktop and server types; ignored by the getter whenever a
        /// template is attached.
        /// </summary>
        private HardwareModelSolution hardwareModelSolution;
        private QSPanelSolution qsPanelSolution;
        /// <summary>
        /// Filled lazily by the ResiPanelSolution getter on first read.
        /// </summary>
        private ResiPanelSolution resiPanelSolution;

        /// <summary>
        /// Constant for Max number of tvm interfaces
        /// </summary>
        private const uint MaxNumberOfTVMInterfacesInTVMKit = 12;

        // Number of commentd characters allowed
        private const uint MaxCommentsLength = 512;

        /// <summary>
        /// This property is used to indicate the voltage determined by the components.
        /// </summary>
        private VoltageTypes alternateWiringVoltage;

        /// <summary>
        /// This property specifies the load objects in an enclosure require a shade bus.
        /// </summary>
        private bool? hasModuleWireHarness;
        
        /// <summary>
        /// This property specifies the load objects in an enclosure require a DPM Interface Cable.
        /// </summary>
        private bool? hasDPMWireHarness;
        
        /// <summary>
        /// TThis property specifies the load objects in an enclosure hasQSIM Interface Cable.
        /// </summary>
        private bool? hasQSWireHarness;

        /// <summary>
        /// Lazy reference to the associated read-only device template, keyed by a uint id and an
        /// object type.
        /// </summary>
        private ReferenceLazyLoad<uint, ObjectType, DeviceTemplateReadOnly> lazyLoadedAssociatedDeviceTemplate;

        private DeleteDelegate deleteDelegate;
        
        /// <summary>
        /// Holds the PoE switches built during construction, before processors are given PoE ports.
        /// </summary>
        private PoESwitchList childPoESwitches;

        /// <summary>
        /// GUID - An unique identifier.
        /// </summary>
        private Guid guid; // Needed for PCSRF.

        private MyProjectItemsToDomainObjectMap myProjectItemsToDomainObjectMap;

        #endregion
    }
}

/*
 * Models one numbered output of a power supply device: it holds lazily loaded lists of the devices
 * and sensors that draw power from it, and works out how much power it offers and how much is
 * left. The static constructor attaches business rules to the assign commands. The public assign
 * and unassign methods wrap those commands, while AssignItemInternal and UnassignItemInternal
 * change the lists and then refresh power and graphics data. The power budget comes from the
 * parent device's model info and, for enclosure devices, from the enclosure's model, with reserves
 * taken out and the remainder split across the links that supply power. Instances are loaded
 * through FetchInternal, which checks the delete manager and the cache before reading the
 * database, and are saved through WriteProperties.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    public class PowerSupplyOutput : ProjectDomainObjectBase, IConnection
    {
        /// <summary>
        /// Devices drawing power from this output, created on first use through the
        /// AssignedPowerDrawnDevices property or eagerly in InitializeFromDatabase; its contents
        /// feed TotalUsedPowerSupply.
        /// </summary>
        private AssociationList<DomainDeviceBase, PowerSupplyOutput> assignedPowerDrawnDevices;
        /// <summary>
        /// Sensors drawing power from this output; they are tracked here but never added into
        /// TotalUsedPowerSupply.
        /// </summary>
        private AssociationList<Sensor, PowerSupplyOutput> assignedPowerDrawnSensors;
        /// <summary>
        /// Set once by the constructor or by InitializeFromDatabase, and written back by
        /// WriteProperties; no setter exists.
        /// </summary>
        private ushort outputNumber;
        /// <summary>
        /// Shared column name so that the read in InitializeFromDatabase and the write in
        /// WriteProperties stay in step.
        /// </summary>
        private const string OutputNumberProperty = "OutputNumber";
        /// <summary>
        /// Subtracted from the output's total whenever the parent device has a LVDeviceNetwork
        /// child link, both in TotalPowerSupply and in GetPowerSupplyForProcInsideResiDinPanel.
        /// </summary>
        private const int powerRequiredForCCALink = 12;
        #region Constructor

        /// <summary>
        /// Runs once before the type is first used and pairs each business rule with a command
        /// type, this type, and the resource key reported when the rule fails; AssignItemCommand
        /// and AssignAndReArrangeDevicesOnPowerSupplyOutput get separate rule sets.
        /// </summary>
        static PowerSupplyOutput()
        {
            //device compatibility rules for each link
            BusinessRules.PowerSupplyDeviceCannotProvidePowerOnOtherLink.Create(typeof(Commands.AssignItemCommand),
           typeof(PowerSupplyOutput), RmServerObjectsResourceKey.PowerSupplyProvidingPowerToIncompatibleDevice);
            // The same compatibility rules are registered again below for
            // AssignAndReArrangeDevicesOnPowerSupplyOutput, so assignments made through Connect
            // are checked as well as those made through AssignPowerDrawnDevice.
            BusinessRules.PowerSupplyOutputCanProvidePowerToSingleShadeOnly.Create(typeof(Commands.AssignItemCommand),
            typeof(PowerSupplyOutput), RmServerObjectsResourceKey.PowerSupplyOutputCannotProvidePowerToMoreThatOneShade);
            BusinessRules.CannotAssignShadeGroupToIncompatibleLink.Create(typeof(Commands.AssignItemCommand),
            typeof(PowerSupplyOutput), RmServerObjectsResourceKey.ShadeGroupAssignmentIncompatibleOnLink);
            BusinessRules.SingleRoomLinkRestrictionsRule.Create(typeof(Commands.AssignItemCommand),
            typeof(PowerSupplyOutput), RmServerObjectsResourceKey.SingleRoomLinkDoesntSupportDevice);
            BusinessRules.CanAssignDeivceToPowerOutput.Create(typeof(Commands.AssignItemCommand),
                typeof(PowerSupplyOutput), RmServerObjectsResourceKey.DeviceCannotBeAssignedToPowerSupply);
            BusinessRules.CannotAssignDeviceToIncompatiblePowerSupplyDevice.Create(typeof(Commands.AssignItemCommand),
                typeof(PowerSupplyOutput), RmServerObjectsResourceKey.DeviceCannotBeAssignedToPowerSupply);

            // Rules from here on apply to AssignAndReArrangeDevicesOnPowerSupplyOutput, the
            // command that Connect issues with a target index.
            BusinessRules.CannotAssignDeviceToIncompatiblePowerSupplyDevice.Create(typeof(AssignAndReArrangeDevicesOnPowerSupplyOutput),
                typeof(PowerSupplyOutput), RmServerObjectsResourceKey.DeviceCannotBeAssignedToPowerSupply);
            BusinessRules.PowerSupplyDeviceCannotProvidePowerOnOtherLink.Create(typeof(AssignAndReArrangeDevicesOnPowerSupplyOutput),
                typeof(PowerSupplyOutput), RmServerObjectsResourceKey.PowerSupplyProvidingPowerToIncompatibleDevice);
            BusinessRules.PowerSupplyOutputCanProvidePowerToSingleShadeOnly.Create(typeof(AssignAndReArrangeDevicesOnPowerSupplyOutput),
            typeof(PowerSupplyOutput), RmServerObjectsResourceKey.PowerSupplyOutputCannotProvidePowerToMoreThatOneShade);
            BusinessRules.SingleRoomLinkRestrictionsRule.Create(typeof(AssignAndReArrangeDevicesOnPowerSupplyOutput),
            typeof(PowerSupplyOutput), RmServerObjectsResourceKey.SingleRoomLinkDoesntSupportDevice);

            // We need this ValidateDeviceAssignmentOnPowerSupplyOutput and the "IsAddressFreeOnLinkRule" because of the way the auto-order works for copy paste.
            // The auto-order technology is in alpha and the ideas is to get this done and once we get more data we will continue to refine.
            BusinessRules.ValidateDeviceAssignmentOnPowerSupplyOutput.Create(typeof(AssignAndReArrangeDevicesOnPowerSupplyOutput),
            typeof(PowerSupplyOutput), RmServerObjectsResourceKey.InvalidDeviceAssignmentOnPowerSupply);
            BusinessRules.IsAddressFreeOnLinkRule.Create(typeof(AssignAndReArrangeDevicesOnPowerSupplyOutput),
                typeof(PowerSupplyOutput), RmServerObjectsResourceKey.ErrorAssigningDeviceNoFreeAddressOnLink);
            //link compatibility rules for each link
            BusinessRules.LinkNodeIsCompatibleWithLinkRule.Create(typeof(AssignAndReArrangeDevicesOnPowerSupplyOutput),
            typeof(PowerSupplyOutput), RmServerObjectsResourceKey.ErrorAssigningWrongLink);
            BusinessRules.CannotConnectDevicesOnRestrictedLinkType.Create(typeof(AssignAndReArrangeDevicesOnPowerSupplyOutput),
                typeof(PowerSupplyOutput), RmServerObjectsResourceKey.ErrorAssigningWrongLink);

            BusinessRules.IsLinkNodeAssignmentRestrictedInSystem.Create(typeof(AssignAndReArrangeDevicesOnPowerSupplyOutput),
            typeof(PowerSupplyOutput), RmServerObjectsResourceKey.InvalidDeviceAssignment);

            // In this and several later registrations the two type arguments are passed in the
            // opposite order from the calls above; they are kept exactly as they are.
            BusinessRules.MaxNumOfNWKInterfaceOnStandAloneQS.Create(typeof(PowerSupplyOutput),
                typeof(AssignAndReArrangeDevicesOnPowerSupplyOutput), RmServerObjectsResourceKey.TooManyEthernetRf);
            BusinessRules.MaxDMXOnStandAloneQSLink.Create(typeof(PowerSupplyOutput),
                typeof(AssignAndReArrangeDevicesOnPowerSupplyOutput), RmServerObjectsResourceKey.ErrorAssigningGADeviceOnlyOnQSLink);
            BusinessRules.MaxPicoIRWallControlsOnLink.Create(typeof(PowerSupplyOutput),
                typeof(AssignAndReArrangeDevicesOnPowerSupplyOutput), RmServerObjectsResourceKey.ErrorAssigningConsecutiveDevicesInBlockMax16ForPicoIR);
            BusinessRules.MaxDaylightSensorsOnLink.Create(typeof(AssignAndReArrangeDevicesOnPowerSupplyOutput),
                typeof(PowerSupplyOutput), RmServerObjectsResourceKey.ErrorAssigningMaxQtyForDaylightSensor);
            BusinessRules.MaxOccVacSensorsCanBeAssignedOnLink.Create(typeof(PowerSupplyOutput),
                typeof(AssignAndReArrangeDevicesOnPowerSupplyOutput), RmServerObjectsResourceKey.ErrorAssigningMaxQtyForOccVacSensor);
            BusinessRules.MaxAssignedZoneCountOnLink.Create(typeof(PowerSupplyOutput),
                typeof(AssignAndReArrangeDevicesOnPowerSupplyOutput), RmServerObjectsResourceKey.ConsecutiveMaximumAssignedZoneCountExceededError);
            BusinessRules.CannotAssignSensorWithMultipleAssociationsOnLink.Create(typeof(PowerSupplyOutput),
                typeof(AssignAndReArrangeDevicesOnPowerSupplyOutput), RmServerObjectsResourceKey.ErrorAssigningZonesForDevice);
            // This rule specifically checks if assignment of one sensor to Hybrid qs on a link linit the space of other 
            BusinessRules.CannotAssignSensorToIncompatibleLink.Create(typeof(AssignAndReArrangeDevicesOnPowerSupplyOutput),
                typeof(PowerSupplyOutput), RmServerObjectsResourceKey.ErrorAssigningZonesForDevice);
            BusinessRules.CanNotAssignPartitionAndPhotoSensorOnSameDeviceAssignedOnStandaloneLink.Create(typeof(AssignAndReArrangeDevicesOnPowerSupplyOutput),
                typeof(PowerSupplyOutput), RmServerObjectsResourceKey.ErrorPatitiondSensorAssignedToPhotoSensorsLink);
            BusinessRules.CannotAssignShadeGroupToIncompatibleLink.Create(typeof(AssignAndReArrangeDevicesOnPowerSupplyOutput),
            typeof(PowerSupplyOutput), RmServerObjectsResourceKey.ShadeGroupAssignmentIncompatibleOnLink);
            BusinessRules.SensorCompatibleToStandAloneQSLink.Create(typeof(AssignAndReArrangeDevicesOnPowerSupplyOutput),
                typeof(PowerSupplyOutput), RmServerObjectsResourceKey.ErrorAssigningOccSensorOnStandAloneQSLink);
            BusinessRules.AssignmentRuleForAllDeviceAreOnSameLinkWithQSSlider.Create(typeof(AssignAndReArrangeDevicesOnPowerSupplyOutput),
                typeof(PowerSupplyOutput), RmServerObjectsResourceKey.DevicesRequiredOnSameLinkWithQSSlider);
            BusinessRules.RemoteZoneControlShouldBeAssignedOnSameLinkAsTheMasterDevice.Create(typeof(PowerSupplyOutput),
                typeof(AssignAndReArrangeDevicesOnPowerSupplyOutput), RmServerObjectsResourceKey.RemoteZoneControlAssignedOnDifferentLink);
            BusinessRules.MaxNumOfSlidersOnProcessorLink.Create(typeof(AssignAndReArrangeDevicesOnPowerSupplyOutput),
                typeof(PowerSupplyOutput), RmServerObjectsResourceKey.ErrorAssigningMaxQtyForQSSliderOnPicoNWKLink);

            BusinessRules.CannotAssignPartitionSensorWithCCOLoadsOnStandaloneQSLink.Create(typeof(AssignAndReArrangeDevicesOnPowerSupplyOutput),
                typeof(PowerSupplyOutput), RmServerObjectsResourceKey.ErrorAssigningPOPSensorOnStandalone);
        }
        #endregion



        /// <summary>
        /// Used by FetchInternal before the object is filled from the database, so the object type
        /// has to be set here because no base constructor receives it.
        /// </summary>
        protected PowerSupplyOutput()
        {
            ObjectType = ObjectType.PowerSupplyOutput;
        }

        #region Constructor

        /// <summary>
        /// Reached only through the static Create method, which gives a new, unsaved output under
        /// the given parent device.
        /// </summary>
        protected PowerSupplyOutput(string name, DomainDeviceBase belridorParent, ushort outputNumber)
             : base(ObjectType.PowerSupplyOutput, name, belridorParent)
        {
            this.outputNumber = outputNumber;
        }

        #endregion

        #region Association Lists

        /// <summary>
        /// Lazy accessor: whoever reads it first creates the list, so callers never see null.
        /// </summary>
        private AssociationList<DomainDeviceBase, PowerSupplyOutput> AssignedPowerDrawnDevices
        {
            get
            {
                if (assignedPowerDrawnDevices == null)
                {
                    CreateAssignedPowerDrawnDevicesList();
                }

                return assignedPowerDrawnDevices;
            }
        }

        /// <summary>
        /// Lazy accessor for the sensor list, with the same create-on-first-read behaviour as
        /// AssignedPowerDrawnDevices.
        /// </summary>
        private AssociationList<Sensor, PowerSupplyOutput> AssignedPowerDrawnSensors
        {
            get
            {
                if (assignedPowerDrawnSensors == null)
                {
                    CreateAssignedPowerDrawnSensorsList();
                }

                return assignedPowerDrawnSensors;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Sums what each assigned device reports drawing from this output; with no devices it
        /// returns 0. Example: devices drawing 3.5 and 2 give 5.5.
        /// </summary>
        public double TotalUsedPowerSupply
        {
            get
            {
                double usedPower = 0;
                foreach (DomainDeviceBase assignedPowerDrawnDevice in AssignedPowerDrawnDevices)
                {
                    usedPower += assignedPowerDrawnDevice.GetPowerDrawFromLink(this);
                }

                return usedPower;
            }
        }

        /// <summary>
        /// Reads the per-output limits from the parent device's model; the cast assumes the parent
        /// is a DomainDeviceBase.
        /// </summary>
        private PowerSupplyInfo PowerSupplyInfo
        {
            get
            {
                return ((DomainDeviceBase)BelridorParent).ModelInfo.PowerSupplyInfo;
            }
        }

        /// <summary>
        /// Starts from the parent model's per-output maximum, which is returned unchanged when the
        /// parent is not an EnclosureDevice. For an enclosure device the branches below either hand
        /// off to a helper or rebuild the total from the enclosure model before taking out
        /// reserves.
        /// </summary>
        public double TotalPowerSupply
        {
            get
            {
                double totalPower = this.PowerSupplyInfo.MaximumPowerPerOutput;
                // Order matters here: non-processor devices return before the link check, and the
                // link check returns before the panel case, so GetPowerSupplyPerLink below always
                // has at least one power-supplying link to divide by.
                if (BelridorParent is EnclosureDevice enclosureDevice)
                {
                    Enclosure enclosure = enclosureDevice.BelridorParent as Enclosure;

                    // A device whose model has no processor info takes its figure from
                    // GetPowerSupplyForNonProcDevice and skips all reserve logic.
                    if (enclosureDevice.ModelInfo.ProcessorInfo == null)
                    {
                        return this.GetPowerSupplyForNonProcDevice(enclosureDevice);
                    }

                    //case when controls/gateway is not connected to any processor then 0 power supply is returned
                    if (!enclosureDevice.ChildLinkNodes.Any(ln => ln.CanSupplyPowerToDevices))
                    {
                        // With no link able to supply power, the output offers nothing, which also
                        // keeps the per-link division later from dividing by zero.
                        return 0;
                    }


                    // Special case for processor inside a panel
                    if (enclosure.IsLVDinRailPanel)
                    {
                        // DIN rail panels take their total from the power supply info's
                        // TotalPowerSupply rather than the enclosure model.
                        return this.GetPowerSupplyForProcInsideResiDinPanel(enclosureDevice);
                    }

                    // When the enclosure model lists associated line items, their per-output
                    // maximums are added up; items without power supply info are skipped. Example:
                    // two items of 60 give 120.
                    if (enclosure.ModelInfo.AssociatedLineItems.Any())
                    {
                        totalPower = enclosure.ModelInfo.AssociatedLineItems.Select(Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo.Fetch).Where(mi => mi.PowerSupplyInfo != null).Sum(mi => mi.PowerSupplyInfo.MaximumPowerPerOutput);
                    }
                    else
                    {
                        // With no line items, the enclosure's own per-output maximum is used, or 0
                        // when it has no power supply info.
                        totalPower = enclosure.ModelInfo.PowerSupplyInfo?.MaximumPowerPerOutput ?? 0;
                    }
                    // 4 for predefined number of devices on all processor.
                    // + 4 if link devices are present
                    const double reservedPower = 8d;

                    // Example: 120 from the line items leaves 112 after the reserve.
                    var remainingTotalPower = totalPower - reservedPower;

                    // Reserving power for sensor bus construction
                    if (enclosureDevice.childLinkNodes.Any(ln => ln.LinkType == LinkType.LVDeviceNetwork))
                    {
                        // With a LVDeviceNetwork link the remainder goes to this output minus the
                        // CCA reserve, with no per-link split. Example: 112 - 12 = 100.
                        return remainingTotalPower - powerRequiredForCCALink;
                    }

                    // Otherwise the remainder is shared among the links that supply power.
                    // Example: 112 over 2 links gives 56.
                    return GetPowerSupplyPerLink(enclosureDevice, remainingTotalPower);
                }
                else
                {
                    return totalPower;
                }
            }
        }

        /// <summary>
        /// Can go negative when the assigned devices draw more than the total. Example: total 56
        /// and used 60 give -4. IsRemainingPowerAvailableForDevice and AllowMoreConnectable both
        /// rely on this value.
        /// </summary>
        public double RemainingPowerSupply
        {
            get
            {
                return this.TotalPowerSupply - this.TotalUsedPowerSupply;
            }
        }

        public ushort OutputNumber
        {
            get
            {
                return this.outputNumber;
            }
        }

        /// <summary>
        /// Forwards the parent device's plugin power supply flag; CloneAssociations uses it to
        /// decide whether pasted devices are moved onto this output.
        /// </summary>
        public bool IsDeviceSpecificPluginPowerSupplyOutput
        {
            get
            {
                return ((DomainDeviceBase)this.BelridorParent).IsDeviceSpecificPluginPowerSupply;
            }
        }

        /// <summary>
        /// Returns null unless the product supports T-taps, this is a shade power supply output,
        /// and the parent device has a communications master. It then finds the TLink under the
        /// parent's TLink node whose output is this one. RequiresTTapLink and ConnectionTypes
        /// depend on the result.
        /// </summary>
        public PowerSupplyTLink GetPowerSupplyTLink()
        {
            PowerSupplyTLink powerSupplyTLink = null;
            DomainDeviceBase powerSupplyDevice = (DomainDeviceBase)this.BelridorParent;
            if (GulliverConfiguration.Instance.ProductType.IsTTapSupported() && IsShadePowerSupplyOutput && powerSupplyDevice.LinkToCommunicationsMasterDevice != null)
            {
                var tLinkNode = TLinkNode.GetTLinkNodeOfDevice(powerSupplyDevice, null);
                if (tLinkNode != null)
                {
                    // The cast inside the lambda assumes every child TLink of that node is a
                    // PowerSupplyTLink.
                    powerSupplyTLink = tLinkNode.ObservableChildTLinks.FirstOrDefault(tLink => (tLink as PowerSupplyTLink).PowerSupplyOutput == this) as PowerSupplyTLink;
                }
            }
            return powerSupplyTLink;
        }

        /// <summary>
        /// Outside a QS DIN rail panel, a non-processor device always gets its full per-output
        /// maximum. Inside one it gets that maximum only if it is a DIN rail power supply and the
        /// panel has no processors; every other device in the panel gets 0.
        /// </summary>
        private double GetPowerSupplyForNonProcDevice(EnclosureDevice device)
        {
            Enclosure enclosure = device.BelridorParent as Enclosure;
            if (enclosure != null && enclosure.IsQSDinRailPanel)
            {
                if (!enclosure.GetChildProcessors().Any() && device.EnclosureDeviceType.IsDinRailPowerSupply())
                {
                    return this.PowerSupplyInfo.MaximumPowerPerOutput;
                }
                else
                {
                    return 0;
                }
            }
            else
            {
                return this.PowerSupplyInfo.MaximumPowerPerOutput;
            }
        }

        /// <summary>
        /// Used for processors in a low-voltage DIN rail panel. The budget comes from the power
        /// supply info's TotalPowerSupply rather than the per-output maximum. Example: 40 becomes
        /// 41, then 29 with a LVDeviceNetwork link, or floor(41 / 2) = 20 with two power-supplying
        /// links.
        /// </summary>
        private double GetPowerSupplyForProcInsideResiDinPanel(EnclosureDevice device)
        {
            double totalPower = this.PowerSupplyInfo.TotalPowerSupply + 1;//Added 1 to total power (fractional precision)

            Enclosure panelOfDevice = device.BelridorParent as Enclosure;
            // When the panel has fewer processors than QS panel power supply devices, the whole
            // budget goes to this output without reserves or a per-link split.
            if (panelOfDevice.ObservableProcessors.Count < panelOfDevice.ObservableEnclosureDevices.Count(c => c.ModelInfo.IsPowerSupplyForQSPanel()))
            {
                return totalPower;
            }

            //Reserve power if Link 3 is present
            if (device.ChildLinkNodes.Any(ln => ln.LinkType == LinkType.LVDeviceNetwork))
            {
                return totalPower - powerRequiredForCCALink;
            }

            return GetPowerSupplyPerLink(device, totalPower);
        }

        /// <summary>
        /// Splits the power evenly across the links marked CanSupplyPowerToDevices and rounds down
        /// to a whole number. Example: 100 over 3 links gives floor(33.33) = 33. Both callers reach
        /// this method only after TotalPowerSupply has confirmed that at least one such link
        /// exists.
        /// </summary>
        private double GetPowerSupplyPerLink(EnclosureDevice enclosureDevice, double remainingTotalPower)
        {
            var countOfLinksWhichSupplyPower = enclosureDevice.ChildLinkNodes.Count(ln => ln.CanSupplyPowerToDevices);

            return Math.Floor(remainingTotalPower / countOfLinksWhichSupplyPower);
        }

        /// <summary>
        /// True only when the parent is a device whose enclosure device info is present and reports
        /// a shade power supply type; any other parent gives false.
        /// </summary>
        public bool IsShadePowerSupplyOutput
        {
            get
            {
                DomainDeviceBase powerSupplyDevice = BelridorParent as DomainDeviceBase;
                if (powerSupplyDevice != null && powerSupplyDevice.ModelInfo.EnclosureDeviceInfo != null && powerSupplyDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType.IsShadePowerSupply())
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// True exactly when GetPowerSupplyTLink finds a matching TLink, so the same product, shade
        /// and communications master conditions apply.
        /// </summary>
        public bool RequiresTTapLink
        {
            get
            {
                return this.GetPowerSupplyTLink() != null;
            }
        }
        #endregion

        #region Factory Methods

        /// <summary>
        /// Deleted ids give null before any lookup. A cached instance is returned as is. Otherwise
        /// a new object is filled either from the given reader's current row or, when reader is
        /// null, by running its own query. Before returning, the result goes through
        /// ValidateAndReturn.
        /// </summary>
        private static PowerSupplyOutput FetchInternal(uint id, IBelridorDataReader reader)
        {
            if (DeleteManager.IsContained(ObjectType.PowerSupplyOutput, id))
            {
                return null;
            }

            PowerSupplyOutput powerSupplyOutput = Cache.GetCache().Get(ObjectType.PowerSupplyOutput, id) as PowerSupplyOutput;
            if (powerSupplyOutput == null)
            {
                powerSupplyOutput = new PowerSupplyOutput();
                if (reader == null)
                {
                    // DBFetch leaves the object unfilled if the query returns no row, but the
                    // object still goes through ValidateAndReturn below.
                    powerSupplyOutput.DBFetch(id);
                }
                else
                {
                    powerSupplyOutput.InitializeFromDatabase(reader);
                }
            }

            return DomainObjectBase.ValidateAndReturn<PowerSupplyOutput>(powerSupplyOutput);
        }

        internal static PowerSupplyOutput Create(string name, DomainDeviceBase belridorParent, ushort outputNumber)
        {
            return new PowerSupplyOutput(name, belridorParent, outputNumber);
        }


        /// <summary>
        /// The reader must be on a row, because the id is read from its PowerSupplyOutputID column
        /// before the cache is checked.
        /// </summary>
        internal static PowerSupplyOutput CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            return FetchInternal(GetPowerSupplyOutputIdFromReader(reader), reader);
        }

        public static PowerSupplyOutput Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        #endregion

        #region Database Methods

        /// <summary>
        /// Calls Value on the nullable result, so a row with a null PowerSupplyOutputID throws
        /// here.
        /// </summary>
        public static uint GetPowerSupplyOutputIdFromReader(IBelridorDataReader reader)
        {
            return reader.GetUInt32("PowerSupplyOutputID").Value;
        }

        /// <summary>
        /// Reads a single row by id and fills this object from it; a second row, if any, is
        /// ignored.
        /// </summary>
        protected virtual void DBFetch(uint id)
        {
            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_PowerSupplyOutput"))
            {
                provider.Add("@InpPowerSupplyOutputID", id);

                IBelridorDataReader reader = provider.ExecuteReader();
                if (reader.Read())
                {
                    this.InitializeFromDatabase(reader);
                }
            }
        }

        /// <summary>
        /// Events are suppressed while the fields are filled, so that partly loaded state does not
        /// raise notifications. The object is marked old, meaning it is already persisted, and only
        /// then is it added to the cache, so later FetchInternal calls for this id return this
        /// instance.
        /// </summary>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            this.SuppressEvent = true;

            this.id = GetPowerSupplyOutputIdFromReader(reader);
            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            this.templateID = reader.GetUInt32("TemplateID");
            this.templateUsedID = reader.GetUInt32("TemplateUsedID");
            this.templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            this.templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");

            this.SetWhereUsed(whereUsedId);
            this.name = reader.GetNotNullString("Name");
            this.databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
            this.sortOrder = (int)reader.GetNotNullInt32("SortOrder");
            // The cast assumes OutputNumber is never null in the row.
            this.outputNumber = (ushort)reader.GetUInt16(OutputNumberProperty);
            ObjectType parentObjectType = (ObjectType)reader.GetUInt16("ParentType");

            // The parent is stored as a lazy reference built by the SetParent switch below, so the
            // parent object is not fetched at this point.
            this.SetParent(parentObjectType, reader.GetUInt32("ParentID"));

            this.MarkOld();

            this.SuppressEvent = false;

            Belridor.Gulliver.Infrastructure.CachingFramework.Cache.GetCache().Add(this);

            // The lists are created last, after the id is set, because their fetch callbacks query
            // the database by this.Id.
            this.CreateAssignedPowerDrawnDevicesList();
            this.CreateAssignedPowerDrawnSensorsList();
        }

        /// <summary>
        ///  Creates PowerSupplyOutput objects and except room loads all the child objects of PowerSupplyOutput object via a single reader
        /// </summary>
        /// <param name="reader">Reads PowerSupplyOutput objects from the database </param>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            // Walks every result set and every row; rows whose ids are cached or deleted produce
            // no new object.
            if (reader == null) 
                throw new BelridorInvalidArgumentException(InfoObjectsResourceKey.METHOD_INVALIDINPUTPARAMETER, "reader");
            do
            {
                while (reader.Read())
                {
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            } while (reader.NextResult()); //end of do while
        }

        #endregion

        #region Persistence

        /// <summary>
        /// Id is always written, so a deleted output can still be identified. All other columns are
        /// written only while the object is not deleted.
        /// </summary>
        internal override void WriteProperties(IWriter writer)
        {
            writer.Write("Id", this.Id);

            if (!this.IsDeleted)
            {
                writer.Write("WhereUsedId", this.GetWhereUsedId());
                // Runs before TemplateID is written so that the written value reflects the
                // parent's template, and SetTemplateIDBasedOnParent updates the parent first.
                this.SetTemplateIDBasedOnParent();
                writer.Write("TemplateID", TemplateID);
                writer.Write("TemplateUsedID", this.TemplateUsedID);
                writer.Write("TemplateReferenceID", this.TemplateReferenceID);
                writer.Write("TemplateInstanceNumber", this.TemplateInstanceNumber);
                writer.Write("ObjectType", (ushort)this.ObjectType);
                // Needs a parent, so WriteProperties must not run for an output that has none.
                writer.Write("ParentID", this.BelridorParent.Id);
                writer.Write("ParentType", (ushort)this.BelridorParent.ObjectType);
                writer.Write("DesignRevision", (ushort)1);
                writer.Write("DatabaseRevision", this.DatabaseRevision);
                writer.Write("SortOrder", this.SortOrder);
                writer.Write("Name", this.Name);
                writer.Write(OutputNumberProperty, this.OutputNumber);
            }
        }

        #endregion

        /// <summary>
        /// Left empty on purpose: assigned devices and sensors are associations, not children, so
        /// deleting an output deletes no descendants.
        /// </summary>
        protected override void DeleteDescendants()
        {
        }

        /// <summary>
        /// For these product types the assigned devices are released through unassign commands
        /// before the base delete runs; sensors are left assigned.
        /// </summary>
        protected override void DeleteInternal()
        {
            if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct())
            {
                // A snapshot is used so that removals made while unassigning don't change the
                // sequence being walked.
                List<DomainDeviceBase> lst = new List<DomainDeviceBase>();

                foreach (DomainDeviceBase assignedPowerDrawnDevice in this.AssignedPowerDrawnDevices)
                {
                    lst.Add(assignedPowerDrawnDevice);
                }

                foreach (DomainDeviceBase assignedPowerDrawnDevice in lst)
                {
                    this.UnassignPowerDrawnDevice(assignedPowerDrawnDevice);
                }
            }
            base.DeleteInternal();
        }

        #region Methods

        /// <summary>
        /// Called when an item is assigned. Devices are added to the device list and their graphics
        /// refreshed; sensors are added to the sensor list only; any other object type throws.
        /// </summary>
        internal override void AssignItemInternal(ProjectDomainObjectBase child)
        {
            if (child == null)
            {
                throw new BelridorInvalidArgumentException(InfoObjectsResourceKey.METHOD_INVALIDINPUTPARAMETER, "child");
            }
            switch (child.ObjectType)
            {
                case ObjectType.EnclosureDevice:
                case ObjectType.AuxiliaryDevice:
                case ObjectType.WallControl:
                    var device = ((DomainDeviceBase)child);
                    // Runs before AddItem, while device.PowerSupplyOutputAssignedTo still points
                    // to the output the device had before this assignment.
                    MoveDeviceIfRequiredOnPowerAssignment(device);
                    this.AssignedPowerDrawnDevices.AddItem(device);
                    this.UpdateGraphicalPowerInformations(device);
                    break;
                case ObjectType.Sensor:
                case ObjectType.OblaniaSensor:
                    AssignedPowerDrawnSensors.AddItem((Sensor)child);
                    break;
                default:
                    throw new BelridorInvalidArgumentException(InfoObjectsResourceKey.METHOD_INVALIDOBJECTTYPE, typeof(DomainDeviceBase).ToString());
            }
        }

        /// <summary>
        /// Only for a high-voltage control station that draws power through a T-tap link of its
        /// communications master, when this output's parent is a plugin power supply. Its TLink
        /// node is moved into the daisy chain right after the node of its current power supply.
        /// </summary>
        private void MoveDeviceIfRequiredOnPowerAssignment(DomainDeviceBase device)
        {
            if (device.DeviceClassType == BelridorNetworkDeviceClassType.AnalogHighVoltageControlStation 
                && device.LinkToCommunicationsMasterDevice != null 
                && device.LinkToCommunicationsMasterDevice.RequiresTTapLink 
                && device.IsDeviceDrawingPowerFromPowerSupplyingTLink
                && ((DomainDeviceBase)BelridorParent).IsDeviceSpecificPluginPowerSupply)
            {
                var powerSupplyTlinkNode = TLinkNode.GetTLinkNodeOfDevice(device.PowerSupplyOutputAssignedTo.BelridorParent, null);
                TLinkNode devicelinkNode = TLinkNode.GetTLinkNodeOfDevice(device, null);

                (powerSupplyTlinkNode.BelridorParent as TLink).MoveTLinkNodeToDaisyChain(devicelinkNode, powerSupplyTlinkNode.BelridorParent as TLink, powerSupplyTlinkNode.SortOrder + 1, true, true);
            }
        }

        /// <summary>
        /// Reverses AssignItemInternal. Each device is removed before power data is refreshed, so
        /// the refreshed totals no longer count it; sensors are only removed from their list.
        /// </summary>
        internal override void UnassignItemInternal(ProjectDomainObjectBase child)
        {
            if (child == null)
            {
                throw new BelridorInvalidArgumentException(InfoObjectsResourceKey.METHOD_INVALIDINPUTPARAMETER, "child");
            }
            switch (child.ObjectType)
            {
                case ObjectType.AuxiliaryDevice:
                case ObjectType.WallControl:
                    AssignedPowerDrawnDevices.RemoveItem((DomainDeviceBase)child);
                    this.RefreshPowerSupplyData((DomainDeviceBase)child);
                    this.UpdateGraphicalPowerInformations((DomainDeviceBase)child);
                    break;
                case ObjectType.EnclosureDevice:
                    DomainDeviceBase device = ((DomainDeviceBase)child);
                    AssignedPowerDrawnDevices.RemoveItem(device);
                    this.RefreshPowerSupplyData((DomainDeviceBase)child);
                    // Only enclosure devices reach this check, so removing a wall control or
                    // auxiliary device never deletes the grandparent object.
                    if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct() &&
                        device.DeviceClassType == BelridorNetworkDeviceClassType.AnalogHighVoltageControlStation &&
                        this.BelridorParent is DomainDeviceBase && ((DomainDeviceBase)this.BelridorParent).IsDeviceSpecificPluginPowerSupply)
                    {
                        this.BelridorParent.BelridorParent.Delete();// delete the power supply incase if the ACDI was on the power supply
                    }
                    this.UpdateGraphicalPowerInformations((DomainDeviceBase)child);
                    break;
                case ObjectType.Sensor:
                case ObjectType.OblaniaSensor:
                    AssignedPowerDrawnSensors.RemoveItem((Sensor)child);
                    break;
                default:
                    throw new BelridorInvalidArgumentException(InfoObjectsResourceKey.METHOD_INVALIDOBJECTTYPE, typeof(DomainDeviceBase).ToString());
            }
        }
        /// <summary>
        /// ClipboardContext's cache maps each copied object to its counterpart, so
        /// powerSupplyOutput is this output's counterpart. Each assigned device that was also
        /// copied has its counterpart assigned to that output, unless it is already there. Devices
        /// outside the clipboard are skipped.
        /// </summary>
        internal override void CloneAssociations()
        {
            PowerSupplyOutput powerSupplyOutput = (PowerSupplyOutput)ClipboardContext.Instance.Cache[this];
            EnclosureDevice sourcePowerSupplyDevice = powerSupplyOutput.BelridorParent as EnclosureDevice;
            EnclosureDevice destPowerSupplyDevice = BelridorParent as EnclosureDevice;
            foreach (DomainDeviceBase assignedPowerDrawnDevice in this.GetAssignedPowerDrawnDevices())
            {
                if (ClipboardContext.Instance.Cache.ContainsKey(assignedPowerDrawnDevice))
                {
                    DomainDeviceBase cloneOfAssignedDevice = (DomainDeviceBase)ClipboardContext.Instance.Cache[assignedPowerDrawnDevice];
                    if (cloneOfAssignedDevice.PowerSupplyOutputAssignedTo != powerSupplyOutput)
                    {
                        //Check for source power supply device/output is connected to Master Controller via Communication Bus, Assign the power supply device(clone objects) to destination Output.
                        //If the Wallcontrol device is assigned on the plugin power supply output then assign it to the auto created power supply.
                        // The master Control qswired devices cloning are auto assigned to link 3.We are assigning to power supply output of the master qswc.
                        if (cloneOfAssignedDevice.LinkToCommunicationsMasterDevice != null || powerSupplyOutput.IsDeviceSpecificPluginPowerSupplyOutput)
                        {
                            //CCI is allowed to connect on Output 10 of Power supply model  but CCI is not allowed to connect Wired  Masther Controller on Output 10 of Power supply model
                            if (sourcePowerSupplyDevice != null && sourcePowerSupplyDevice.ModelInfo.EnclosureDeviceInfo.DeviceType == DeviceType.Fortissimo &&
                                destPowerSupplyDevice.GetChildPowerSupplyLinkAssociations().Count > 0 && destPowerSupplyDevice.LinkToCommunicationsMasterDevice == null)
                            {
                                // When the pasted power supply device is a Fortissimo and the
                                // destination has power supply link associations but no
                                // communications master, the first associated link is given the
                                // power supply device before any device is assigned to it.
                                destPowerSupplyDevice.GetChildPowerSupplyLinkAssociations()[0].LinkAssignedTo.AssignPowerSupplyDevice(sourcePowerSupplyDevice);
                            }

                            if (cloneOfAssignedDevice.PowerSupplyOutputAssignedTo == null ||
                                cloneOfAssignedDevice.PowerSupplyOutputAssignedTo != powerSupplyOutput)
                                powerSupplyOutput.AssignPowerDrawnDevice(cloneOfAssignedDevice);
                        }
                        else if (assignedPowerDrawnDevice.IsShadeEnclosureDevice())
                        {
                            // Shade counterparts are assigned individually. A missing shade
                            // assigning permission is routed to HandleCopyPasteException with the
                            // device's graphical object; any other PreValidationException is
                            // caught and dropped, so the paste goes on.
                            try
                            {
                                powerSupplyOutput.AssignPowerDrawnDevice(cloneOfAssignedDevice);
                            }
                            catch (PreValidationException preEx)
                            {
                                if (preEx.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.SHADEASSIGNINGPERMISSIONNOTAVAILABLE)
                                {
                                    HandleCopyPasteException(preEx, cloneOfAssignedDevice.DefaultAssignedGraphicalObject);
                                }
                            }

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true for every clone this method receives.
        /// </summary>
        protected override bool IsCloneOfInternal(DomainObjectBase cloneDomainObject)
        {
            PowerSupplyOutput cloneOfPowerSupplyOutput = (PowerSupplyOutput)cloneDomainObject;
            return true;
        }

        /// <summary>
        /// The parent's template ids are settled first so that the base call can derive this
        /// output's ids from them.
        /// </summary>
        internal override void SetTemplateIDBasedOnParent()
        {
            BelridorParent.SetTemplateIDBasedOnParent();
            base.SetTemplateIDBasedOnParent();
        }
        #endregion

        #region Association List Meats

        /// <summary>
        /// The list gets this method's fetch callback, so devices are read from the database
        /// through FetchAssignedPowerDrawnDevicesForThisOutput rather than here.
        /// </summary>
        private void CreateAssignedPowerDrawnDevicesList()
        {
            assignedPowerDrawnDevices = new AssociationList<DomainDeviceBase, PowerSupplyOutput>(this, "AssignedPowerDrawnDevices", FetchAssignedPowerDrawnDevicesForThisOutput);
        }

        /// <summary>
        /// Loads devices from two queries, control station devices and enclosure devices, using
        /// this output's id. Rows with null ids, and ids that no longer fetch an object, are
        /// skipped. An output that is still new has nothing stored, so no query runs.
        /// </summary>
        private void FetchAssignedPowerDrawnDevicesForThisOutput()
        {
            bool isDirty = false;
            // The dirty state is captured before loading so that loading items alone does not
            // leave a clean output marked dirty; an output that was already dirty stays dirty.
            isDirty = this.IsDirty;

            if (!this.IsNew)
            {  // Fetch Control Station Devices assigned to this Output
                using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_AsndCsdInPowerSupplyOutput"))
                {
                    provider.Add("@InpPwrSupplyOutputAssignedToID", this.Id);
                    IBelridorDataReader reader = provider.ExecuteReader();

                    while (reader.Read())
                    {
                        if (reader.GetUInt32("ControlStationDeviceID").HasValue)
                        {
                            ControlStationDevice device = ControlStationDevice.Fetch(reader.GetUInt32("ControlStationDeviceID").Value);

                            if (device != null)
                            {
                                assignedPowerDrawnDevices.LoadItem(device);
                            }
                        }
                    }
                }

                // Fetch Enclosures Devices assigned to this Output
                using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_AsndEnclDevsInPwrSplyOutput"))
                {
                    provider.Add("@InpPwrSupplyOutputAssignedToID", this.Id);
                    IBelridorDataReader reader = provider.ExecuteReader();

                    while (reader.Read())
                    {
                        if (reader.GetUInt32("EnclosureDeviceID").HasValue)
                        {
                            EnclosureDevice device = EnclosureDevice.Fetch(reader.GetUInt32("EnclosureDeviceID").Value);

                            if (device != null)
                            {
                                assignedPowerDrawnDevices.LoadItem(device);
                            }
                        }
                    }
                }
            }
            if (!isDirty)
            {
                this.MarkClean();
            }
        }

        /// <summary>
        /// Gives the sensor list its fetch callback, in the same way as the device list.
        /// </summary>
        private void CreateAssignedPowerDrawnSensorsList()
        {
            assignedPowerDrawnSensors = new AssociationList<Sensor, PowerSupplyOutput>(this, "AssignedPowerDrawnSensors", FetchAssignedPowerDrawnSensorsForThisOutput);
        }

        /// <summary>
        /// Loads sensors by this output's id for an output that is already saved, skipping null ids
        /// and sensors that no longer fetch. Like the device fetch, this method reads IsDirty
        /// before loading.
        /// </summary>
        private void FetchAssignedPowerDrawnSensorsForThisOutput()
        {
            bool isDirty = this.IsDirty;
            if (!this.IsNew)
            {  // Fetch Sensors assigned to this Output
                using (IDBProvider provider = DataAccessManager.NewProjectProvider("SEL_ASNDSNSRONPOWERSUPPLYOUTPUT"))
                {
                    provider.Add("@INPWRSUPPLYOUTPUTASSIGNEDTOID", this.Id);
                    IBelridorDataReader reader = provider.ExecuteReader();

                    while (reader.Read())
                    {
                        if (reader.GetUInt32("SensorID").HasValue)
                        {
                            Sensor sensor = Sensor.Fetch(reader.GetUInt32("SensorID").Value);

                            if (sensor != null)
                            {
                                assignedPowerDrawnSensors.LoadItem(sensor);
                            }
                        }
                    }
                }
            }
            if (!isDirty)
                this.MarkClean();
        }

        /// <summary>
        /// When a shade moves between two Fortissimo power supplies, the device's automatic plugin
        /// power supply creation is switched off for the duration of the assign command and
        /// switched back on afterwards.
        /// </summary>
        public void AssignPowerDrawnDevice(ILinkAssignable device)
        {
            bool supressAutoPowersupplyCreationOnLink = false;
            DomainDeviceBase deviceBeingMoved = device as DomainDeviceBase;
            if (deviceBeingMoved != null && IsShadeBeingShiftedFromOnePowerSupplyToAnother(deviceBeingMoved))
            {
                (device as EnclosureDevice).AutoPluginPowersupplyCreationSupressed = true;
                supressAutoPowersupplyCreationOnLink = true;
            }

            // The command checks the rules registered in the static constructor for
            // AssignItemCommand before it makes the change.
            AssignItemCommand command = new AssignItemCommand(this, device as ProjectDomainObjectBase);
            command.Execute();

            if (supressAutoPowersupplyCreationOnLink)
            {
                (device as EnclosureDevice).AutoPluginPowersupplyCreationSupressed = false;
            }
        }

        /// <summary>
        /// Goes through the same AssignItemCommand rule checks as devices, and AssignItemInternal
        /// places the sensor in the sensor list.
        /// </summary>
        public void AssignPowerDrawnSensors(Sensor sensor)
        {
            AssignItemCommand command = new AssignItemCommand(this, sensor);
            command.Execute();
        }

        /// <summary>
        /// Evaluates the assignment through CanExecute only, so nothing changes; this gives callers
        /// a way to test an assignment before making it.
        /// </summary>
        public bool CanAssignPowerDrawnDevice(DomainDeviceBase device)
        {
            AssignItemCommand command = new AssignItemCommand(this, device);
            return command.CanExecute();
        }

        /// <summary>
        /// Issued once per device by DeleteInternal and by Disconnect.
        /// </summary>
        public void UnassignPowerDrawnDevice(DomainDeviceBase device)
        {
            UnassignItemCommand command = new UnassignItemCommand(this, device);
            command.Execute();
        }

        public void UnassignPowerDrawnSensor(Sensor sensor)
        {
            UnassignItemCommand command = new UnassignItemCommand(this, sensor);
            command.Execute();
        }

        /// <summary>
        /// A read-only snapshot; reading it triggers the lazy creation of the list if needed.
        /// </summary>
        public ReadOnlyCollection<DomainDeviceBase> GetAssignedPowerDrawnDevices()
        {
            return AssignedPowerDrawnDevices.GetContents();
        }

        public ReadOnlyCollection<Sensor> GetAssignedPowerDrawnSensors()
        {
            return AssignedPowerDrawnSensors.GetContents();
        }

        /// <summary>
        /// The observable form that AllowMoreConnectable, ConnectionTypes and
        /// UpdateShadesInformation query for shades.
        /// </summary>
        public BelridorObservableReadOnlyCollection<DomainDeviceBase> ObservableAssignedPowerDrawnDevices
        {
            get
            {
                return this.AssignedPowerDrawnDevices.GetObservableContents();
            }
        }

        public BelridorObservableReadOnlyCollection<Sensor> ObservableAssignedPowerDrawnSensors
        {
            get
            {
                return this.AssignedPowerDrawnSensors.GetObservableContents();
            }
        }

        #endregion

        /// <summary>
        /// False for anything that is not a DomainDeviceBase. Using &gt;= means an exact fit
        /// passes. Example: 10 remaining and a draw of 10 gives true.
        /// </summary>
        public bool IsRemainingPowerAvailableForDevice(ILinkAssignable deviceToMove)
        {
            return deviceToMove is DomainDeviceBase device && this.RemainingPowerSupply >= device.GetPowerDrawFromLink(this);
        }

        /// <summary>
        /// For RadioRa products this output's id is added to the processor transfer map directly,
        /// instead of going through the base behaviour.
        /// </summary>
        public override void CompileProcessorsToTransferTo()
        {
            if (GulliverConfiguration.Instance.ProductType.IsRadioRaProduct())
            {
                ObjectToProcessorMap.Add(this.Id);
            }
            else
            {
                base.CompileProcessorsToTransferTo();
            }
        }

        /// <summary>
        /// An output has no links of its own and reports the links of its parent device.
        /// </summary>
        public override IEnumerable<Link> GetLinksAssignedTo()
        {
            return ((DomainDeviceBase)this.BelridorParent).GetLinksAssignedTo();
        }

        #region IConnection Members

        /// <summary>
        /// Always throws; outputs do not support reconnection through IConnection.
        /// </summary>
        public ReConnectResult ReConnect(IConnection targetConnection)
        {
            throw new NotImplementedException("Reconnection is not supported for this type");
        }

        #endregion

        /// <summary>
        /// Refreshes the parent power supply device and, if the drawing device has a communications
        /// master, that master as well, so both reflect the changed load.
        /// </summary>
        internal void RefreshPowerSupplyData(DomainDeviceBase deviceDrawningPower)
        {
            ((DomainDeviceBase)this.BelridorParent).RefreshPowerSupplyData();

            if (deviceDrawningPower.LinkToCommunicationsMasterDevice != null)
            {
                deviceDrawningPower.LinkToCommunicationsMasterDevice.RefreshPowerSupplyData();
            }
        }

        /// <summary>
        /// True only when the device is a shade enclosure device and both this output's parent and
        /// its current output's parent are FortissimoHv2 or Fortissimo processor power supplies. A
        /// device with no current output gives false.
        /// </summary>
        private bool IsShadeBeingShiftedFromOnePowerSupplyToAnother(DomainDeviceBase device)
        {
            if (device.IsShadeEnclosureDevice() && BelridorParent is EnclosureDevice)
            {
                if (((EnclosureDevice)BelridorParent).ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.FortissimoHv2 || ((EnclosureDevice)BelridorParent).ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.FortissimoProcessorPowerSupply)
                {
                    if (device.PowerSupplyOutputAssignedTo != null)
                    {
                        if (((EnclosureDevice)device.PowerSupplyOutputAssignedTo.BelridorParent).ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.FortissimoHv2 || ((EnclosureDevice)device.PowerSupplyOutputAssignedTo.BelridorParent).ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.FortissimoProcessorPowerSupply)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Asks the drawing device to update its graphical power details against this output's
        /// parent device; it is called after both adding and removing a device.
        /// </summary>
        private void UpdateGraphicalPowerInformations(DomainDeviceBase deviceDrawningPower)
        {
            DomainDeviceBase powerSupplyDevice = BelridorParent as DomainDeviceBase;
            deviceDrawningPower.UpdateGraphicalPowerInformations(powerSupplyDevice, true);
        }

        /// <summary>
        /// Non-shade devices do nothing. For shades, property notifications are raised first, then
        /// the graphical objects of the power supply and the shade are collected whenever their
        /// floors differ or are unknown, so that their cross-floor reference notes are updated
        /// together.
        /// </summary>
        internal void UpdateShadesInformation(DomainDeviceBase device)
        {
            if (device.IsShadeEnclosureDevice())
            {
                GraphicalDomainObjectBase parentGdo = ((EnclosureDevice)BelridorParent).GetAssignedGraphicalObject();
                GraphicalDomainObjectBase childGdo = ((EnclosureDevice)device).GetAssignedGraphicalObject();

                List<GraphicalDomainObjectBase> graphicalObjectsToBeUpdatedForCrossFloorReferences = new List<GraphicalDomainObjectBase>();

                UpdateConnectedConnectables();

                if (parentGdo != null)
                {
                    // A shade with no floor, or one on a different floor from the power supply,
                    // adds the power supply's graphic and the graphics of every assigned device
                    // that has one.
                    if (((EnclosureDevice)device).DefaultParentFloor == null || (parentGdo.DefaultParentFloor != ((EnclosureDevice)device).DefaultParentFloor))
                    {
                       graphicalObjectsToBeUpdatedForCrossFloorReferences.Add(parentGdo);
                       graphicalObjectsToBeUpdatedForCrossFloorReferences.AddRange(ObservableAssignedPowerDrawnDevices.Where(d => d.DefaultAssignedGraphicalObject != null).Select(d=>d.DefaultAssignedGraphicalObject));
                    }
                }
                // The shade's own graphic is added when the power supply's floor is unknown or
                // differs. A deleted shade instead causes the power supply graphic to be added,
                // provided one exists.
                if (childGdo != null && (((EnclosureDevice)BelridorParent).DefaultParentFloor == null || (childGdo.DefaultParentFloor != ((EnclosureDevice)BelridorParent).DefaultParentFloor)))
                {
                    graphicalObjectsToBeUpdatedForCrossFloorReferences.Add(childGdo);
                }
                else if (device.IsDeleted && parentGdo != null)
                {
                    graphicalObjectsToBeUpdatedForCrossFloorReferences.Add(parentGdo);
                }

                DomainObjectUtilities.UpdateCrossFloorReferenceNoteFor(graphicalObjectsToBeUpdatedForCrossFloorReferences);
            }
        }

        /// <summary>
        /// Maps the stored parent type to a lazy loader, so the parent is fetched only on first
        /// access. AuxiliaryDevice parents load through ControlStationDevice.Fetch. Any type not
        /// listed leaves the parent unset.
        /// </summary>
        protected override void SetParent(ObjectType parentObjectType, uint? parentID)
        {
            switch (parentObjectType)
            {
                case ObjectType.EnclosureDevice:
                    this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, EnclosureDevice.Fetch));
                    break;
                case ObjectType.ControlStationDevice:
                    this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, ControlStationDevice.Fetch));
                    break;
                case ObjectType.AuxiliaryDevice:
                    this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, ControlStationDevice.Fetch));
                    break;
                case ObjectType.Processor:
                    this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, Processor.FetchProcessor));
                    break;
            }
        }

        /// <summary>
        /// Uses LoadItem rather than the AddItem used by AssignItemInternal, and skips the move,
        /// graphics and power refresh steps; unsupported types throw.
        /// </summary>
        internal override void LoadItemInternal(DomainObjectBase child)
        {
            switch (child.ObjectType)
            {
                case ObjectType.EnclosureDevice:
                case ObjectType.WallControl:
                case ObjectType.AuxiliaryDevice:
                    AssignedPowerDrawnDevices.LoadItem((DomainDeviceBase)child);
                    break;
                case ObjectType.Sensor:
                case ObjectType.OblaniaSensor:
                    AssignedPowerDrawnSensors.LoadItem((Sensor)child);
                    break;
                default:
                    throw new BelridorInvalidArgumentException(InfoObjectsResourceKey.NOTIMPLEMENTED_FORCLASS, typeof(Domain).ToString());
            }
        }

        #region IConnectionOwner Members

        /// <summary>
        /// Assigns the connectable at the given index through the rearranging command, so the rules
        /// registered for AssignAndReArrangeDevicesOnPowerSupplyOutput apply.
        /// </summary>
        public void Connect(IConnectionParameters connectionParameters)
        {
            PowerSupplyOutputConnectionParameters parameter = connectionParameters as PowerSupplyOutputConnectionParameters;

            AssignAndReArrangeDevicesOnPowerSupplyOutput command = new AssignAndReArrangeDevicesOnPowerSupplyOutput(this, parameter.Connectable as DomainDeviceBase, parameter.Index);
            command.Execute();
        }

        /// <summary>
        /// Works only for DomainDeviceBase items and goes through the same unassign command as
        /// UnassignPowerDrawnDevice.
        /// </summary>
        public void Disconnect(IConnectable item)
        {
            DomainDeviceBase device = item as DomainDeviceBase;
            UnassignPowerDrawnDevice(device);
        }

        /// <summary>
        /// Non-null only when the parent is an EnclosureDevice.
        /// </summary>
        public IConnectionOwner ConnectionOwner
        {
            get
            {
                return BelridorParent as EnclosureDevice;
            }
        }
        #endregion

        #region IParent Members

        /// <summary>
        /// Reports the shade output connection type while a shade is assigned and no T-tap link
        /// carries this output; in every other case it reports the ordinary power supply output
        /// type.
        /// </summary>
        public IEnumerable<ConnectionType> ConnectionTypes
        {
            get
            {
                if (ObservableAssignedPowerDrawnDevices.Any(device => device.IsShadeEnclosureDevice()) && this.GetPowerSupplyTLink() == null)
                    return new ConnectionType[] { OutputConnection.ShadePowerSupplyOutput };

                // Also the result for an output with no assigned devices.
                return new ConnectionType[] { OutputConnection.PowerSupplyOutput };
            }
        }
        /// <summary>
        /// Raises change notifications for the connectables list and for the two derived values
        /// that depend on it, because neither value raises its own notification.
        /// </summary>
        public void UpdateConnectedConnectables()
        {
            OnPropertyChanged("Connectables");
            OnPropertyChanged("RemainingPowerSupply");
            OnPropertyChanged("AllowMoreConnectable");
        }

        /// <summary>
        /// False once any shade is assigned or once no power remains. Unlike
        /// IsRemainingPowerAvailableForDevice, exactly 0 remaining blocks further connections.
        /// </summary>
        public bool AllowMoreConnectable
        {
            get
            {
                return !ObservableAssignedPowerDrawnDevices.Any(device => device.IsShadeEnclosureDevice()) && RemainingPowerSupply > 0;
            }
        }
        #endregion 

        #region IConnectable Members

        /// <summary>
        /// Connection order follows SortOrder, which is loaded from and saved to the database.
        /// </summary>
        public int Order
        {
            get { return this.SortOrder; }
        }
        #endregion
    }
}

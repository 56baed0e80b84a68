/*
 * Models a link fed by one power supply output. The static constructor registers the business
 * rules for this link type, the first two for AddNewGraphicalTTapLinkCommand and the rest for
 * MergeLinkAsTTapCommand. Instances come from Create, which subscribes to the output's list
 * changes at once, or from Fetch and CreateNewIfNotInCacheElseReturnCachedVersion, which check
 * pending deletions, then the cache, then load from the database. When a device is added to the
 * output's AssignedPowerDrawnDevices list, the handler puts that device's node on this link,
 * either moving its existing node or adding a new one. DeleteInternal unsubscribes the handler
 * before the base deletion.
 */
using System;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    public class PowerSupplyTLink : TLink
    {
        /// <summary>
        /// Set once, by the private constructor or by SetPowerSupplyOutput during a database load;
        /// it stays null if the loaded id was null or that output could not be fetched.
        /// </summary>
        private PowerSupplyOutput powerSupplyOutput;

        /// <summary>
        /// Used on a cache miss; it sets only the object type, and DBFetch or
        /// InitializeFromDatabase fills in the rest.
        /// </summary>
        internal PowerSupplyTLink()
        {
            this.ObjectType = ObjectType.PowerSupplyTLink;
        }

        private PowerSupplyTLink(string name, ProjectDomainObjectBase belridorParent, PowerSupplyOutput powerSupplyOutput)
             : base(ObjectType.PowerSupplyTLink, name, belridorParent)
        {
            this.powerSupplyOutput = powerSupplyOutput;
            // This subscription is what makes newly powered devices join the link; DeleteInternal
            // removes it.
            this.PowerSupplyOutput.BelridorListChanged += PowerSupplyOutput_BelridorListChanged;
        }

        /// <summary>
        /// Runs once, before the type is first used. Each rule is registered with a command type,
        /// this link type and a message key; the order of the two type arguments differs between
        /// rule classes, as written here.
        /// </summary>
        static PowerSupplyTLink()
        {
            CannotTTapDevice.Create(typeof(PowerSupplyTLink), typeof(AddNewGraphicalTTapLinkCommand), I18NStringKey._Choosegrapheithertoconnectorexpandtheexistinggraph);
            ValidateDeviceAssignmentOnPowerSupplyOutput.Create(typeof(AddNewGraphicalTTapLinkCommand), typeof(PowerSupplyTLink), I18NStringKey._Choosegrapheithertoconnectorexpandtheexistinggraph);

            // Merge as TTap related rules
            CanMergeLinksIntoSingleLink.Create(typeof(MergeLinkAsTTapCommand), typeof(PowerSupplyTLink), I18NStringKey._Choosegrapheithertoconnectorexpandtheexistinggraph);
            CannotTTapDevice.Create(typeof(PowerSupplyTLink), typeof(MergeLinkAsTTapCommand), I18NStringKey._Choosegrapheithertoconnectorexpandtheexistinggraph);
            SingleRoomLinkRestrictionsRule.Create(typeof(MergeLinkAsTTapCommand), typeof(PowerSupplyTLink), I18NStringKey._ReplaceexistingPowersupplyoutput);
            IsAddressFreeOnLinkRule.Create(typeof(MergeLinkAsTTapCommand), typeof(PowerSupplyTLink), I18NStringKey._Addressfieldcannotbeblankandmustbebetween1to236);

            LinkNodeIsCompatibleWithLinkRule.Create(typeof(MergeLinkAsTTapCommand), typeof(PowerSupplyTLink), I18NStringKey._Senceofthecurrentsystemdoesnotmatchthatofthisdevice);
            CannotConnectDevicesOnRestrictedLinkType.Create(typeof(MergeLinkAsTTapCommand), typeof(PowerSupplyTLink), I18NStringKey._Senceofthecurrentsystemdoesnotmatchthatofthisdevice);
            IsLinkNodeAssignmentRestrictedInSystem.Create(typeof(MergeLinkAsTTapCommand), typeof(PowerSupplyTLink), I18NStringKey._LinkNodeAssignmentRestrictedInSystem);

            MaxDMXOnStandAloneQSLink.Create(typeof(PowerSupplyTLink), typeof(MergeLinkAsTTapCommand), I18NStringKey._LimitExceeded1DevicesRemovepreviousassignmentstoadd0Links);
            MaxNumOfNWKInterfaceOnStandAloneQS.Create(typeof(PowerSupplyTLink), typeof(MergeLinkAsTTapCommand), I18NStringKey._MaxNetworkInterfacesOnStandAloneLinkExceeded);
            MaxPicoIRWallControlsOnLink.Create(typeof(PowerSupplyTLink), typeof(MergeLinkAsTTapCommand), I18NStringKey._MaxPicoIRWallControlsOnLinkExceeded);
            MaxAssignedZoneCountOnLink.Create(typeof(PowerSupplyTLink), typeof(MergeLinkAsTTapCommand), I18NStringKey._MaxAssignedZonesOnLinkExceeded);
            MaxDaylightSensorsOnLink.Create(typeof(MergeLinkAsTTapCommand), typeof(PowerSupplyTLink), I18NStringKey._MaxDaylightSensorsOnLinkExceeded);
            MaxOccVacSensorsCanBeAssignedOnLink.Create(typeof(PowerSupplyTLink), typeof(MergeLinkAsTTapCommand), I18NStringKey._MaxOccVacSensorsOnLinkExceeded);
            MaximunNumberOfDoorSensorsOnMyRoomPrimeLink.Create(typeof(MergeLinkAsTTapCommand), typeof(PowerSupplyTLink), I18NStringKey._LimitExceededforsensorsonphototapedlink);
            SerialNumberUniqueForDevicesRule.Create(typeof(MergeLinkAsTTapCommand), typeof(PowerSupplyTLink), I18NStringKey._Duplicatevixelserialnumbersareinconflictwithoneormoreexistingdevices);
            LinkCompatibilityForMovingAssignmentsRule.Create(typeof(MergeLinkAsTTapCommand), typeof(PowerSupplyTLink), I18NStringKey._AppendedlinksarenotcompatibleforswitchWouldyoulikecommunicationlinksfornearbytargeteddevicestobedeleted);
            CannotAssignSensorToIncompatibleLink.Create(typeof(MergeLinkAsTTapCommand), typeof(PowerSupplyTLink), I18NStringKey._atleastonesensoronthelinkisnotcompatiblewithnewlink);
            CannotAssignSensorWithMultipleAssociationsOnLink.Create(typeof(PowerSupplyTLink), typeof(MergeLinkAsTTapCommand), I18NStringKey._AssociatedLinkIsInTypeEcosystemThereforeNS);
            CannotAssignShadeGroupToIncompatibleLink.Create(typeof(MergeLinkAsTTapCommand), typeof(PowerSupplyTLink), I18NStringKey._AverageAssociatedLinkTypeIsIncompatibleTheSingle);
            BusinessRules.ValidateDeviceAssignmentOnPowerSupplyOutput.Create(typeof(MergeLinkAsTTapCommand), typeof(PowerSupplyTLink), I18NStringKey._Pleasedeletedeviceassignmentsinordertoaccessthedefaultepass);
            MaxSensorLinkAssociationsOnLink.Create(typeof(MergeLinkAsTTapCommand), typeof(PowerSupplyTLink), I18NStringKey._LocaltapInputCannotBeAssignedHerePleaseremoveitsSo);
        }

        public PowerSupplyOutput PowerSupplyOutput
        {
            get
            {
                return powerSupplyOutput;
            }
        }

        /// <summary>
        /// Reads through PowerSupplyOutput, so an output must be set.
        /// </summary>
        public ushort PowerSupplyOutputNumber
        {
            get
            {
                return this.PowerSupplyOutput.OutputNumber;
            }
        }

        /// <summary>
        /// The TLinkNode is passed on as the base parent, and the new link subscribes to the output
        /// in the constructor.
        /// </summary>
        internal static PowerSupplyTLink Create(string name, TLinkNode belridorParent, PowerSupplyOutput powerSupplyOutput)
        {
            PowerSupplyTLink powerSupplyTLink = new PowerSupplyTLink(name, belridorParent, powerSupplyOutput);
            return powerSupplyTLink;
        }

        internal static PowerSupplyTLink CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // The id comes from the PowerSupplyLinkId column, and the same reader initializes the
            // object if the cache misses.
            return FetchInternal(reader.GetUInt32("PowerSupplyLinkId").Value, reader);
        }

        ///<summary>
        ///Returns a instance of the object from Cache if it's there else create a new one and return that!
        ///</summary>
        public static PowerSupplyTLink Fetch(uint id)
        {
            // Passing no reader makes a cache miss load the object by id with DBFetch.
            return FetchInternal(id, null);
        }

        private static PowerSupplyTLink FetchInternal(uint id, IBelridorDataReader reader)
        {
            // An object pending deletion is never returned, even if it is still in the cache.
            if (DeleteManager.IsContained(ObjectType.PowerSupplyTLink, id))
                return null;

            // On a cache hit the cached instance is used and the reader is not read.
            PowerSupplyTLink powerSupplyTLink = Cache.GetCache().Get(ObjectType.PowerSupplyTLink, id) as PowerSupplyTLink;

            if (powerSupplyTLink == null)
            {
                powerSupplyTLink = new PowerSupplyTLink();
                //Was not available in cache!!!
                //So fetch it from the database. Return an empty(No Properties) object if Fetch Fails.
                if (reader == null)
                {
                    // With no reader the new object loads itself by id.
                    powerSupplyTLink.DBFetch(id);
                }
                else
                {
                    powerSupplyTLink.InitializeFromDatabase(reader);
                }
            }

            return ValidateAndReturn(powerSupplyTLink);
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            base.InitializeFromDatabase(reader);
            // SuppressEvent stays true while the output is set, the object is marked old and it is
            // added to the cache, and is cleared only after these steps.
            SuppressEvent = true;
            SetPowerSupplyOutput(reader.GetUInt32("PowerSupplyOutputId"));
            MarkOld();

            // Once cached, later fetches with this id return this same instance.
            Cache.GetCache().Add(this);
            SuppressEvent = false;
        }

        protected override void DeleteInternal()
        {
            // Unsubscribes only when an output is set, just as SetPowerSupplyOutput subscribes
            // only when the fetch returned one.
            if (this.PowerSupplyOutput != null)
            {
                this.PowerSupplyOutput.BelridorListChanged -= PowerSupplyOutput_BelridorListChanged;
            }
            base.DeleteInternal();
        }

        private void SetPowerSupplyOutput(uint? powerSupplyOutputId)
        {
            if (powerSupplyOutputId.HasValue)
            {
                // A null id leaves the field unchanged and adds no subscription.
                this.powerSupplyOutput = PowerSupplyOutput.Fetch(powerSupplyOutputId.Value);

                if (this.PowerSupplyOutput != null)
                {
                    this.PowerSupplyOutput.BelridorListChanged += PowerSupplyOutput_BelridorListChanged;
                }
            }
        }

        protected override void WriteSpecificProperties(Belridor.Gulliver.Infrastructure.DomainObjectFramework.IWriter writer)
        {
            if (this.PowerSupplyOutput != null)
            {
                // With no output, the same property is written as null through
                // WriteNullProperties.
                writer.Write("PowerSpplyOutputId", this.PowerSupplyOutput.Id);
            }
            else
            {
                WriteNullProperties(writer);
            }
        }

        /// <summary>
        /// Static and hiding the base member with new, so the null form of this property can be
        /// written without an instance.
        /// </summary>
        internal static new void WriteNullProperties(Belridor.Gulliver.Infrastructure.DomainObjectFramework.IWriter writer)
        {
            writer.Write("PowerSpplyOutputId", (uint?)null);
        }

        void PowerSupplyOutput_BelridorListChanged(object sender, BelridorListChangedEventArgs e)
        {
            // Reacts only to additions to AssignedPowerDrawnDevices, and not while
            // Link.SuppressLinkEvents is set; removals and other lists are ignored.
            if (string.Equals(e.ListName, "AssignedPowerDrawnDevices") && e.ChangeType == BelridorListChangedType.ItemAdded
                && !Link.SuppressLinkEvents)
            {
                DomainDeviceBase deviceAffected = e.ObjectAffected as DomainDeviceBase;
                // A device with no node takes the else branch and gets a new node.
                TLinkNode existingTLinkNode = TLinkNode.GetTLinkNodeOfDevice(deviceAffected);
                if (existingTLinkNode != null)
                {
                    PowerSupplyOutput powerSupplyOutput = existingTLinkNode.IsChildOfPowerSupplyTLink();
                    // A node already under a link fed by this same output stays where it is. A
                    // node under another output's link, or under no power supply link, is moved to
                    // index ObservableChildTLinkNodes.Count, after the current children; with
                    // three children it lands at index 3.
                    if (powerSupplyOutput == null || powerSupplyOutput != this.PowerSupplyOutput)
                    {
                        MoveTLinkNodeToDaisyChain(existingTLinkNode, this, ObservableChildTLinkNodes.Count, true, false);
                    }
                }
                else
                {
                    // The new node's name comes from the string lookup, and it is appended at
                    // index ObservableChildTLinkNodes.Count, after the current children.
                    string nodeName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey._DrawInFeet);
                    AddNewTLinkNode(nodeName, ObservableChildTLinkNodes.Count, deviceAffected);
                }
            }
        }
    }
}

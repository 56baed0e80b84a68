/*
 * Describes one lighting zone: the parameter choices shown for each kind of assignment command,
 * the high-end and low-end limits gathered from its assigned switch legs, and the colour rows of
 * the single DIN enclosure driving a DMX zone. Loading goes Fetch or a reader, then FetchInternal
 * (delete check, cache lookup, database query), then FetchZone (picks the subclass from
 * ObjectType), then InitializeFromDatabase, which fills the fields and adds the zone to the shared
 * cache. Copying goes through CloneInternal, which uses the shared clipboard cache so each source
 * zone is copied once, pastes its loads and then CopySingleChildPropertyInternal.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.PCDesigner.DatabaseAccessServices;
using Compiler = Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;

namespace Belridor.Gulliver.DomainObjects
{
    public partial class Zone : AssignableObjectBase, IComponent, IAreaBasedAssignableObject, IObjectActivationState, IGloballyUniquelyIdentifiable
    {
        #region Display Parameter Values Methods

        /// <summary>
        /// Builds the choices by appending default parameter lists in a fixed order, so the order
        /// of the AddRange calls is the order of the result. Any command group not named in the
        /// switch yields an empty read-only list.
        /// </summary>
        public override ReadOnlyCollection<ParameterValueDisplayObject> GetListOfDisplayParameterValues(AssignmentCommandGroup assignmentCommandGroup)
        {
            List<ParameterValueDisplayObject> listOfDisplayValues = new List<ParameterValueDisplayObject>();

            switch (assignmentCommandGroup)
            {
                case AssignmentCommandGroup.DimmedLevel:
                    listOfDisplayValues.AddRange(ControlTypeCommandTypeParameterTypeReference.GetDefaultListOfParameters(ControlType, AssignmentCommandType.Unaffected));

                    // Colour-temperature zones get the range-based colour temperature choices in
                    // place of the fade choices; every other control type gets the fade defaults.
                    if (ControlType != ControlType.ColorTemperature)
                    {
                        listOfDisplayValues.AddRange(ControlTypeCommandTypeParameterTypeReference.GetDefaultListOfParameters(ControlType, AssignmentCommandType.GotoLevel));
                    }
                    else
                    {
                        listOfDisplayValues.AddRange(GetColorTempDisplayParameterValues());
                    }

                    // The combined set-control-and-fade choices are added only when the configured
                    // product type passes this check.
                    if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
                    {
                        listOfDisplayValues.AddRange(ControlTypeCommandTypeParameterTypeReference.GetDefaultListOfParameters(ControlType, AssignmentCommandType.GotoLevelWithOptions));
                    }

                    break;

                case AssignmentCommandGroup.SwitchedLevel:
                case AssignmentCommandGroup.ReceptacleSwitch:
                    listOfDisplayValues.AddRange(ControlTypeCommandTypeParameterTypeReference.GetDefaultListOfParameters(ControlType, AssignmentCommandType.Unaffected));
                    listOfDisplayValues.AddRange(ControlTypeCommandTypeParameterTypeReference.GetDefaultListOfParameters(ControlType, AssignmentCommandType.GotoSwitchedLevel));

                    if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
                    {
                        listOfDisplayValues.AddRange(ControlTypeCommandTypeParameterTypeReference.GetDefaultListOfParameters(ControlType, AssignmentCommandType.GotoLevelWithOptions));
                    }

                    break;
                // These groups look up defaults by the group itself rather than by a
                // single command type.
                case AssignmentCommandGroup.MotorLimit:
                case AssignmentCommandGroup.OccupancyState:
                case AssignmentCommandGroup.FanSpeed:
                case AssignmentCommandGroup.ContactClosureMaintainedLevel:
                case AssignmentCommandGroup.ContactClosurePulsedLevel:
                case AssignmentCommandGroup.QSShadeLevel:
                case AssignmentCommandGroup.HVACData:
                case AssignmentCommandGroup.VenetianBlind:
                    listOfDisplayValues.AddRange(ControlTypeCommandTypeParameterTypeReference.GetDefaultListOfParameters(ControlType, assignmentCommandGroup));
                    break;

                // Chroma state offers the default parameters followed by one entry per named
                // colour row of the zone's DMX enclosure, which is empty when there is no single
                // enclosure.
                case AssignmentCommandGroup.DMX3ChannelLighting:
                    listOfDisplayValues.AddRange(ControlTypeCommandTypeParameterTypeReference.GetDefaultListOfParameters(ControlType, assignmentCommandGroup));
                    listOfDisplayValues.AddRange(GetDMXZoneDisplayParameterValues());
                    break;
                case AssignmentCommandGroup.DMX1ChannelIntegration:
                    listOfDisplayValues.AddRange(ControlTypeCommandTypeParameterTypeReference.GetDefaultListOfParameters(ControlType, AssignmentCommandType.GoToDMXColorLevel));
                    break;
            }
            return listOfDisplayValues.AsReadOnly();
        }

        /// <summary>
        /// These six limits fold over the assigned switch legs; with no legs assigned, LINQ Min and
        /// Max on ushort throw InvalidOperationException. MinValueOfHighEnd with MaxValueOfLowEnd
        /// gives the range every leg can reach: legs with high ends 900 and 1000 and low ends 10
        /// and 50 give 900 and 50.
        /// </summary>
        public ushort MinValueOfHighEnd()
        {
            return GetAssignedSwitchLegs().Min(switchLeg => switchLeg.HighEnd);
        }

        /// <summary>
        /// Uses each leg's own MinValueOfHighEnd rather than its set HighEnd.
        /// </summary>
        public ushort MinValueOfPhysicalHighEnd()
        {
            return GetAssignedSwitchLegs().Min(switchLeg => switchLeg.MinValueOfHighEnd());
        }

        public ushort MaxValueOfLowEnd()
        {
            return GetAssignedSwitchLegs().Max(switchLeg => switchLeg.LowEnd);
        }

        /// <summary>
        /// Uses each leg's own MaxValueOfLowEnd rather than its set LowEnd.
        /// </summary>
        public ushort MaxValueOfPhysicalLowEnd()
        {
            return GetAssignedSwitchLegs().Max(switchLeg => switchLeg.MaxValueOfLowEnd());
        }

        public ushort MaxValueOfHighEnd()
        {
            return GetAssignedSwitchLegs().Max(switchLeg => switchLeg.HighEnd);
        }

        public ushort MinValueOfLowEnd()
        {
            return GetAssignedSwitchLegs().Min(switchLeg => switchLeg.LowEnd);
        }

        public ReadOnlyCollection<ParameterValueDisplayObject> GetDMXZoneDisplayParameterValues()
        {
            return GetDMXZoneDisplayParameterValues(false);
        }

        /// <summary>
        /// When checkForAllAssignedSwitchlegs is true, legs with no zonable controller are skipped
        /// instead of ending the search.
        /// </summary>
        public ReadOnlyCollection<ParameterValueDisplayObject> GetDMXZoneDisplayParameterValues(bool checkForAllAssignedSwitchlegs)
        {
            List<ParameterValueDisplayObject> listOfDisplayValues = new List<ParameterValueDisplayObject>();
            EnclosureDevice enclosure = GetDMXAssignedTo(checkForAllAssignedSwitchlegs);

            //Does it exist
            if (enclosure != null)
            {
                // Rows with an empty colour name are left out, so the numbering in the result can
                // have gaps.
                foreach (CyanMagentaYellowKeyColorTableRow row in enclosure.GetChildCyanMagentaYellowKeyColorTable()
                            .GetChildCyanMagentaYellowKeyColorTableRows())
                {
                    //Is the color name blank
                    if (!string.IsNullOrEmpty(row.ColorName))
                    {
                        // The label joins row number and name, so row 3 named Amber shows as "3 -
                        // Amber" and carries 3 as its value.
                        ParameterValueDisplayObject colorObject = new ParameterValueDisplayObject(row.RowNumber + " - " + row.ColorName, row.RowNumber, AssignmentCommandType.SetChromaState);

                        listOfDisplayValues.Add(colorObject);
                    }
                }
            }
            return listOfDisplayValues.AsReadOnly();
        }


        /// <summary>
        /// The range passed is the common range across all legs, MinValueOfHighEnd then
        /// MaxValueOfLowEnd.
        /// </summary>
        public ReadOnlyCollection<ParameterValueDisplayObject> GetColorTempDisplayParameterValues()
        {
            return ControlTypeCommandTypeParameterTypeReference.Instance.GetColorTempDisplayParameterValues(MinValueOfHighEnd(), MaxValueOfLowEnd());
        }

        /// <summary>
        /// Uses the same two limits, in the same order, as GetColorTempPercentage, so the two
        /// conversions work over one range.
        /// </summary>
        public ushort GetColorTempLevelValue(ushort percentage)
        {
            // Convert the percentage from high end to low end into a level value.
            return Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.Utilities.ConvertPercentToValue(MinValueOfHighEnd(), MaxValueOfLowEnd(), percentage);
        }

        public ushort GetColorTempPercentage(ushort levelValue)
        {
            // Convert the level from high end to low end to get a percentage between these 2.
            return Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.Utilities.ConvertValueToPercent(MinValueOfHighEnd(), MaxValueOfLowEnd(), levelValue);
        }


        /// <summary>
        /// Returns null when the zone has no single Smart DIN enclosure, checking with the stricter
        /// search that stops at the first unassigned leg.
        /// </summary>
        public CyanMagentaYellowKeyColorTableRow GetDMXZoneColorTableRow(int index)
        {
            EnclosureDevice enclosure = GetDMXAssignedTo(false);

            return enclosure?.GetChildCyanMagentaYellowKeyColorTable().GetChildCyanMagentaYellowKeyColorTableRow(index);
        }

        /// <summary>
        /// Returns the enclosure only when the zone is DMX and every leg it examines sits under the
        /// same Smart DIN enclosure. Legs on enclosures 7 and 7 return enclosure 7; legs on 7 and 9
        /// return null, as does a leg under any other device class. For non-DMX zones, or when no
        /// leg is assigned, the result is null.
        /// </summary>
        private EnclosureDevice GetDMXAssignedTo(bool checkForAllAssignedSwitchlegs)
        {
            //Check to see if it is assigned to a DIN Enclosure
            uint? enclosureId = null;
            EnclosureDevice enclosure = null;

            if (ControlType == ControlType.DMX)
            {
                foreach (SwitchLeg l in GetAssignedSwitchLegs())
                {
                    if (l.ZonableControllerAssignedTo != null)
                    {
                        // The cast throws InvalidCastException if the controller's parent is not
                        // an EnclosureDevice.
                        enclosure = (EnclosureDevice)l.ZonableControllerAssignedTo.BelridorParent;
                        if (enclosure.DeviceClassType == DeviceClassType.Smart_DIN_Enclosure)
                        {
                            //Is this the first one
                            if (!enclosureId.HasValue)
                            {
                                // The first Smart DIN enclosure found sets the id that every later
                                // leg must match.
                                enclosureId = enclosure.Id;
                                continue;
                            }

                            //Is this the same enclosure as the one in the first instance
                            if (enclosureId == enclosure.Id)
                            {
                                continue;
                            }

                            return null;
                        }

                        return null;
                    }
                    else if (!checkForAllAssignedSwitchlegs)
                    {
                        //If we did not find an assigned zonable we are done here, this zone is not a DMX zone
                        return null;
                    }
                }
            }
            return enclosure;
        }

        #endregion

        #region Create / Fetch / Save Methods + Related

        /// <summary>
        /// Both Create overloads only call the matching constructor; they neither cache nor save
        /// the zone.
        /// </summary>
        internal static Zone Create(string name, Area parent, uint zoneNumber)
        {
            var zone = new Zone(name, parent, zoneNumber);
            return zone;
        }

        internal static Zone Create(string name, Area parent, uint zoneNumber, uint groupId, bool isLeaf)
        {
            var zone = new Zone(name, parent, zoneNumber, groupId, isLeaf);
            return zone;
        }

        /// <summary>
        /// Reads the id from the reader's current row, so a zone already cached is returned without
        /// building one from that row.
        /// </summary>
        internal static Zone CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            var zone = FetchInternal(GetZoneIdFromReader(reader), reader);
            return zone;
        }

        public static Zone Fetch(uint id)
        {
            var zone = FetchInternal(id, null);
            return zone;
        }

        /// <summary>
        /// A zone queued for deletion is reported as null before the cache is consulted.
        /// </summary>
        private static Zone FetchInternal(uint id, IBelridorDataReader reader)
        {
            // caching code assumes always passed objects are valid zone types
            ObjectType[] availableZoneTypes = Zone.AvailableZoneTypes.ToArray();
            if (DeleteManager.IsContained(availableZoneTypes, id))
            {
                return null;
            }

            Zone zone = Cache.GetCache().Get(availableZoneTypes, id) as Zone;
            if (zone == null)
            {

                // If the query finds no row, this blank Zone is what reaches ValidateAndReturn.
                zone = new Zone();
                if (reader == null)
                {
                    // Opens the sel_Zone query with the id as its only parameter and reads at most
                    // one row.
                    using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_Zone"))
                    {
                        dbProvider.Add("@InpZoneID", id);
                        reader = dbProvider.ExecuteReader();
                        if (reader.Read())
                        {
                            zone = FetchZone(reader);
                        }
                    }
                }
                else
                {
                    zone = FetchZone(reader);
                }
            }
            return DomainObjectBase.ValidateAndReturn(zone);
        }

        /// <summary>
        /// Chooses the class from the ObjectType column before any other field is read; shade,
        /// HVAC, device and chroma types get their own subclasses and anything else is a plain
        /// Zone. GetUInt32(...).Value throws InvalidOperationException if the column is null.
        /// </summary>
        private static Zone FetchZone(IBelridorDataReader reader)
        {
            Zone zone;
            ObjectType objectType = (ObjectType)reader.GetUInt32("ObjectType").Value;
            switch (objectType)
            {
                case ObjectType.ShadeZone:
                case ObjectType.SoftSheerZone:
                case ObjectType.VenetianBlindZone:
                case ObjectType.HawaiiBlind:
                case ObjectType.SevenSeriesBlind:
                    zone = new ShadeZone(objectType);
                    break;
                case ObjectType.PhantomHVACZone:
                    zone = new PhantomHVACZone(objectType);
                    break;
                case ObjectType.HVACZone:
                    zone = new HVACZone();
                    break;
                case ObjectType.DeviceZone:
                    zone = new DeviceZone();
                    break;
                case ObjectType.ChromaZone:
                    zone = new ChromaZone();
                    break;
                default:
                    zone = new Zone();
                    break;
            }

            zone.InitializeFromDatabase(reader);
            return zone;

        }


        /// <summary>
        /// Value on the nullable result throws InvalidOperationException when ZoneID is null.
        /// </summary>
        public static uint GetZoneIdFromReader(IBelridorDataReader reader)
        {
            return reader.GetUInt32("ZoneID").Value;
        }


        /// <summary>
        /// Walks every row of every result set the reader returns, so one batch may hold several
        /// zone result sets.
        /// </summary>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.UNSPECIFIED, "reader");
            }

            do
            {
                while (reader.Read())
                {
                    Zone zone = Zone.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                    if (Cache.GetCache().LoadRuntimeDomainObjects == true)
                    {
                        // Reading the property only to discard it forces the runtime object to be
                        // built while the cache's flag asks for it.
                        _ = zone.RuntimeDomainObject;
                    }
                }
            } while (reader.NextResult());
        }

        /// <summary>
        /// Fields are assigned with events suppressed, so loading does not raise change
        /// notifications.
        /// </summary>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            SuppressEvent = true;

            this.id = GetZoneIdFromReader(reader);
            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            SetWhereUsed(whereUsedId);
            this.name = reader.GetNotNullString("Name");
            SetParent(reader.GetUInt32("ParentID"));
            this.databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
            // A null ZoneNumber is stored as 0.
            this.zoneNumber = (uint)(reader.GetUInt32("ZoneNumber").GetValueOrDefault(0));
            this.sortOrder = reader.GetInt32("SortOrder").Value;
            this.raiseLowerConfiguration = (RaiseLowerConfiguration)(reader.GetByte("RaiseLowerConfiguration"));
            this.currentControlType = (ControlType)(reader.GetByte("ControlType"));

            // Optional columns are tested for null before the not-null read, leaving the field at
            // its current value when the column is empty.
            if (reader.GetUInt32("ComponentNumber") != null)
            {
                this.componentNumber = reader.GetNotNullUInt16("ComponentNumber");
            }

            if (reader.GetUInt32("DeviceObjectID") != null)
            {
                this.communicationsMasterDeviceId = reader.GetNotNullUInt32("DeviceObjectID");
                this.communicationsMasterDevice = Processor.FetchProcessor(this.communicationsMasterDeviceId);
            }

            if (reader.GetUInt32("AddressOnLink") != null)
            {
                this.addressOnLink = reader.GetNotNullUInt32("AddressOnLink");
            }

            if (string.IsNullOrEmpty(reader.GetString("ZoneDescription")) != true)
            {
                this.zoneDescription = reader.GetString("ZoneDescription");
            }

            // A null colour column clears zoneColor; otherwise the colour info is fetched by its
            // id.
            if (reader.GetUInt32("ZoneColorInfo") == null)
            {
                this.zoneColor = null;
            }
            else
            {
                this.zoneColor = ZoneColorInfo.Fetch(reader.GetUInt32("ZoneColorInfo").Value);
            }

            this.objectActivationState = (ObjectActivationState)reader.GetByte(ObjectActivationStatePropertyName);
            this.templateID = reader.GetUInt32("TemplateID");
            this.templateUsedID = reader.GetUInt32("TemplateUsedID");
            this.templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            this.templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");
            this.zoneConfiguration = (ZoneConfigurations)(reader.GetByte("ZoneConfiguration"));
            this.zoneLayer = (ZoneLayerType)reader.GetByte("ZoneLayer");

            this.guid = reader.GetGuid("Guid");

            // Events are enabled only around adding the zone to the cache, and MarkOld runs both
            // before and after that add, so the zone is marked old on either side of it.
            MarkOld();
            SuppressEvent = false;
            Cache.GetCache().Add(this);
            SuppressEvent = true;
            MarkOld();
            SuppressEvent = false;
            // A zone loaded without an Xid gets one generated here, after it is already in the
            // cache.
            this.xid = reader.GetString("Xid");
            if (xid == null)
            {
                this.generateXID(true);
            }
            // The assignment lists are built last, once every field and the cache entry are in
            // place.
            CreateAssignedZoneControlUIList();
            CreateAssignedZonablesList();
        }

        /// <summary>
        /// Stores the parent as a lazy reference with Area.Fetch as its fetch method, so the parent
        /// is always treated as an Area.
        /// </summary>
        protected virtual void SetParent(uint? parentID)
        {
            base.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>.TypeFetchMethod(Area.Fetch)));
        }

        /// <summary>
        /// The zone deletes no child objects through this override.
        /// </summary>
        protected override void DeleteDescendants()
        {
        }



        /// <summary>
        /// Copies only into an Area; any other parent makes the result null.
        /// </summary>
        protected override DomainObjectBase CloneInternal(DomainObjectBase parent)
        {
            Zone newZone = null;

            if (parent is Area)
            {
                // A zone already copied in the current clipboard operation returns its existing
                // copy, so it is not added twice.
                if (ClipboardContext.Instance.Cache.Keys.Contains(this))
                {
                    return ClipboardContext.Instance.Cache[this] as DomainObjectBase;
                }

                Area parentArea = (Area)parent;
                string copiedName = parentArea.GetNextAvailableNameInList(ObjectType, Name);
                newZone = parentArea.AddNewZone(ObjectType, copiedName);
                // The mapping is recorded before the loads are pasted, so anything that clones
                // this zone again during the paste gets this copy.
                ClipboardContext.Instance.Cache.Add(this, newZone);

                if (IsCurrentPasteTypeZone)
                {

                    foreach (SwitchLeg switchLeg in GetAssignedSwitchLegs())
                    {
                        switchLeg.PasteIn(parentArea);
                    }
                    // An emitter under a smart lamp has the whole lamp pasted, not the emitter
                    // alone.
                    foreach (Emitter zonable in GetAssignedZonables().OfType<Emitter>())
                    {
                        SmartLampBase smartLampBase = zonable.BelridorParent as SmartLampBase;

                        if (smartLampBase != null)
                        {
                            smartLampBase.PasteIn(parentArea);
                        }
                        else
                        {
                            zonable.PasteIn(parentArea);
                        }
                    }
                    GetAssignedSwitchLegGroups().ToList().ForEach(switchLegGroup => { switchLegGroup.PasteIn(parentArea); });

                    // Stairwell zones and zones with an auto-added device also bring that device
                    // along.
                    if (IsStairwellLoadZone || DoesLoadZoneHaveAutoAddedDevice)
                    {
                        CloneAssociatedDevice(parentArea);
                    }

                }

                CopySingleChildPropertyInternal(newZone);

                // HVAC area associations are recreated on the copy whether or not the loads were
                // pasted.
                GetAssignedHvacZoneAreaAssociations().ToList().ForEach(hvacZoneAreaAssociation => { newZone.CreateAreaAssociation(hvacZoneAreaAssociation.BelridorParent as Area); });
            }
            return newZone;
        }

        /// <summary>
        /// Pastes the parent of the first zone control UI only; without any, it pastes each
        /// distinct, non-null auto-associated controller taken from the first fixture assignment of
        /// each switch leg.
        /// </summary>
        private void CloneAssociatedDevice(Area parentArea)
        {
            if (ObservableAssignedZoneControlUIs.Count > 0)
            {
                ObservableAssignedZoneControlUIs[0].BelridorParent.PasteIn(parentArea);
            }
            else if (this.GetAssignedSwitchLegs().Any())
            {
                foreach (DomainObjectBase autoAssociatedController in GetAssignedSwitchLegs().Select(swl => swl.ObservableFixtureAssignments[0].AutoAssociatedController).Distinct())
                {
                    if (autoAssociatedController != null)
                    {
                        autoAssociatedController.PasteIn(parentArea);
                    }
                }
            }
        }

        /// <summary>
        /// Copies raise/lower configuration, description and layer; other properties are not
        /// carried over here.
        /// </summary>
        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            Zone targetZone = (Zone)target;
            targetZone.RaiseLowerConfiguration = this.RaiseLowerConfiguration;
            targetZone.ZoneDescription = this.ZoneDescription;
            targetZone.ZoneLayer = this.ZoneLayer;

            Area parentArea = target.BelridorParent as Area;
            if (parentArea != null)
            {
                // The zone number is copied only when no zone in the target's area already uses
                // it: copying zone 4 into an area with zones 1 and 2 gives the copy number 4,
                // while into 1, 2 and 4 the copy keeps the number it was created with.
                bool isZoneNumberExists = parentArea.GetZones().Any(zone => zone.ZoneNumber == this.ZoneNumber);
                if (!isZoneNumberExists)
                {
                    targetZone.ZoneNumber = this.ZoneNumber;
                }
            }
        }
        #endregion
    }
}

/*
 * Models a receptacle control station device tied to one fixture assignment on a switch leg. When
 * a device is created with a receptacle model, CreateDescendants builds a zone and a switch leg in
 * the enclosing area. It assigns this device to the leg's first fixture assignment and sets that
 * fixture's load type and voltage. The link is kept in a lazy reference, filled from the saved
 * AssociatedFixtureAssignmentID or set through the association callbacks. Copy, clone and compile
 * all reach the switch leg through that assignment's parent, and paste uses the clipboard cache to
 * merge switch legs and map zones.
 */
#nullable enable

using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    public class ReceptacleControlStationDevice : ControlStationDevice, IAssociationObject<ReceptacleControlStationDevice, FixtureAssignment>
    {
        /// <summary>
        /// Stays null until InitializeFromDatabase reads a saved ID or LazyLoadedFixtureAssignment
        /// is first set.
        /// </summary>
        private ReferenceLazyLoad<uint, ObjectType, FixtureAssignment>? lazyLoadedFixtureAssignment;

        /// <summary>
        /// Runs once per type and registers a CanMergeReceptacleDevices rule for
        /// ChangeModelInfoForDeviceCommand and a paste rule for PasteEngravingCommand, each with
        /// its message key.
        /// </summary>
        static ReceptacleControlStationDevice()
        {
            //Init common business rule for ReceptacleControlStationDevice 

            CanMergeReceptacleDevices.Create(typeof(ReceptacleControlStationDevice), typeof(ChangeModelInfoForDeviceCommand), I18NStringKey.CannotSupportReceptacleMerging);

            //paste business rules
            PasteControlStationDeviceToControlStationDeviceRule.Create(typeof(PasteEngravingCommand), typeof(ReceptacleControlStationDevice), I18NStringKey.NotSupportedPasteEngraving);
        }

        public SwitchLeg AssociatedSwitchLeg
        {
            // Uses an as cast, so the result is null when the assignment's parent is not a
            // SwitchLeg.
            get { return this.AssociatedFixtureAssignment!.BelridorParent as SwitchLeg; }
        }

        public bool SupportFixturesInCircuit
        {
            get
            {
                // Comes from the model info, not from the associated circuit.
                return this.ModelInfo.SupportReceptacleInCircuit;
            }
        }

        #region Construction

        internal ReceptacleControlStationDevice()
        {
            // Sets only the object type; Create is the path that also passes the name, model and
            // parent.
            this.ObjectType = ObjectType.ReceptacleControlStationDevice;
        }

        private ReceptacleControlStationDevice(string name, ModelInfo modelInfo, ControlStation belridorParent) :
            base(name, modelInfo, belridorParent, ObjectType.ReceptacleControlStationDevice)
        {
        }

        internal static ReceptacleControlStationDevice Create(string name, ModelInfo modelInfo, ControlStation belridorParent)
        {
            return new ReceptacleControlStationDevice(name, modelInfo, belridorParent);
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            base.InitializeFromDatabase(reader);

            // Events are suppressed during loading and the object is marked old afterwards, so
            // reading saved values raises no change notifications and does not leave the object
            // marked as new.
            this.SuppressEvent = true;

            // The ID column is nullable; a null leaves the lazy reference unset, so
            // AssociatedFixtureAssignment returns null.
            if (reader.GetUInt32("AssociatedFixtureAssignmentID") != null)
            {
                this.lazyLoadedFixtureAssignment = new ReferenceLazyLoad<uint, ObjectType, FixtureAssignment>(reader.GetUInt32("AssociatedFixtureAssignmentID"), FixtureAssignment.Fetch);
            }

            this.MarkOld();

            this.SuppressEvent = false;
        }
        #endregion
        protected override void DeleteInternal()
        {
            base.DeleteInternal();
            // After the base deletion, the link is cleared through SetAssociatedFixtureAssignment,
            // which also deletes the fixture assignment when no other receptacle device uses it.
            if (this.AssociatedFixtureAssignment != null)
            {
                this.SetAssociatedFixtureAssignment(null);
            }
        }
        protected override void CreateDescendants(ModelInfo modelInfo, bool isModelInfoChanged, ModelInfo sourceModelInfo)
        {
            base.CreateDescendants(modelInfo, isModelInfoChanged, sourceModelInfo);

            // Skipped when the model of an existing device is being changed, and when the model
            // has no receptacle load. Otherwise a new zone and a switch leg assigned to it are
            // created in the enclosing Area.
            if (!isModelInfoChanged && modelInfo.ReceptacleInfo.LoadType != LoadType.Unknown)
            {
                var area = (Area)GetAncestorObject(ObjectType.Area);

                var zone = (Zone)area.AddNewChildInternal(ObjectType.Zone);
                var newSwitchLeg = area.AddNewSwitchLegAndAssign(zone);

                // Uses the new leg's first fixture assignment; First throws if the leg has none.
                var fixtureAssignment = newSwitchLeg.GetFixtureAssignments().First();

                fixtureAssignment.AssignReceptacleDevice(this);
                newSwitchLeg.GetFixtureAssignments()[0].AssignedFixture.LoadType = this.ModelInfo.ReceptacleInfo.LoadType;
                var voltage = newSwitchLeg.Voltage;
                var alternateVoltage = Project.Fetch().AlternateVoltage;
                // The project's alternate voltage replaces the leg's voltage in two cases. The
                // first is when the leg's voltage is higher and the model lists the alternate. The
                // second is when the model does not list the leg's voltage at all. For example,
                // with a leg at 277 and an alternate of 120 that the model lists, the fixture gets
                // 120.
                if ((voltage.GetValue() > alternateVoltage.GetValue() && modelInfo.VoltageTypeList.Contains(alternateVoltage)) || (!modelInfo.VoltageTypeList.Contains(voltage)))
                {
                    voltage = alternateVoltage;
                }
                newSwitchLeg.GetFixtureAssignments()[0].AssignedFixture.Voltage = voltage;
                // A receptacle controller also gets the new zone on its zone control UI; Single
                // throws unless there is exactly one.
                if (modelInfo.ReceptacleInfo.IsReceptacleController)
                {
                    this.GetZoneControlUIs().Single().AssignZone(zone);
                }
                // Runs last, once the assignment, load type and voltage are all in place.
                fixtureAssignment.AssignedFixture.RecalculateFixtureAssignmentCount(fixtureAssignment);
            }
        }

        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            // After the base copy, the target's switch leg takes this device's Feed. Both devices
            // need an associated fixture assignment whose parent is a SwitchLeg, or the casts
            // throw.
            base.CopySingleChildPropertyInternal(target);

            var targetDevice = (SwitchLeg)((ReceptacleControlStationDevice)target).AssociatedFixtureAssignment!.BelridorParent!;
            var thisDevice = (SwitchLeg)AssociatedFixtureAssignment!.BelridorParent!;
            targetDevice.Feed = thisDevice.Feed;
        }

        protected override DomainObjectBase CloneInternal(DomainObjectBase parent)
        {
            var target = (ReceptacleControlStationDevice)base.CloneInternal(parent);

            var targetDevice = (SwitchLeg)target.AssociatedFixtureAssignment!.BelridorParent!;
            var thisDevice = (SwitchLeg)this.AssociatedFixtureAssignment!.BelridorParent!;
            // The clipboard cache maps source objects to their pasted copies. The first device
            // copied from a source switch leg records its new leg. Later devices from the same
            // source leg merge their new leg into that recorded one, with validation suspended.
            if (!ClipboardContext.Instance.Cache.ContainsKey(thisDevice))
            {
                ClipboardContext.Instance.Cache.Add(thisDevice, targetDevice);
            }
            else
            {
                var clipboardSwitchLeg = ClipboardContext.Instance.Cache[thisDevice] as SwitchLeg;

                using (BusinessRuleManager.GetInstance().SuspendValidationsBlock())
                {
                    clipboardSwitchLeg!.MergeLoadInternal(targetDevice);
                }
            }

            // Each source zone is handled once. During a canvas or classic area paste, the new
            // zone gets the next free name in the target area, based on the source zone's name,
            // and the new leg takes the source leg's name. Then the zone pair is recorded.
            if (!ClipboardContext.Instance.Cache.ContainsKey(thisDevice.AssociatedZone!))
            {
                if (PasteTypesExtensionMethods.IsCanvasOrClassicAreaPasteInProgress())
                {
                    var area = target.GetAncestorObject(ObjectType.Area) as Area;
                    targetDevice.AssociatedZone!.Name = area!.GetNextAvailableNameInList(ObjectType.Zone, thisDevice.AssociatedZone!.Name);
                    targetDevice.Name = thisDevice.Name;
                }

                ClipboardContext.Instance.Cache.Add(thisDevice.AssociatedZone!, targetDevice.AssociatedZone!);
            }

            return target;
        }

        public override void CompileProcessorsToTransferTo()
        {
            // Controller models use the base mapping. Other receptacles follow their switch leg's
            // processors and master; with no assignment, an empty list or no master, only the Id
            // is added.
            if (this.ModelInfo.ReceptacleInfo.IsReceptacleController)
            {
                base.CompileProcessorsToTransferTo();
                return;
            }
            if (this.AssociatedFixtureAssignment != null)
            {
                var thisDevice = (SwitchLeg)this.AssociatedFixtureAssignment.BelridorParent!;

                var processorsToTransferToIds = thisDevice.ProcessorsToTransferToIds;
                var masterProcessorId = thisDevice.MasterProcessorId;

                if ((processorsToTransferToIds.Count > 0) && (masterProcessorId != null))
                {
                    Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.ObjectToProcessorMap.Add(this, processorsToTransferToIds, masterProcessorId);
                }
                else
                {
                    Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.ObjectToProcessorMap.Add(this.Id);
                }
            }
            else
            {
                Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.ObjectToProcessorMap.Add(this.Id);
            }
        }

        protected override void WriteCSDSpecificProperties(IWriter writer)
        {
            // Writes null slider and phantom keypad columns around this class's single
            // AssociatedFixtureAssignmentID column, which is null when there is no assignment.
            SliderControlStationDevice.WriteNullProperties(writer);

            UInt32? associatedFixtureAssignmentID = default;

            if (this.AssociatedFixtureAssignment != null)
            {
                associatedFixtureAssignmentID = this.AssociatedFixtureAssignment.Id;
            }

            writer.Write("AssociatedFixtureAssignmentID", associatedFixtureAssignmentID);

            PhantomKeypad.WriteNullProperties(writer);
        }

        /// <summary>
        /// Lets other device types write this class's column as null.
        /// </summary>
        internal static void WriteNullProperties(IWriter writer)
        {
            writer.Write("AssociatedFixtureAssignmentID", (UInt32?)null);
        }
        #region Association Methods

        public void SetAssociationCallback(AssociationCallbackMethods<ReceptacleControlStationDevice, FixtureAssignment> callbackMethods)
        {
            // Passes getter, setter, unassign and load delegates to the association framework. The
            // unassign delegate is bound to the assignment present at this call, or to the
            // framework's null delegate if there is none, so it does not follow later changes.
            callbackMethods.SetCallbackMethods(this.GetAssociatedFixtureAssignment,
                                               this.SetAssociatedFixtureAssignment,
                                               this.AssociatedFixtureAssignment != null
                                                   ? new AssociationBase<ReceptacleControlStationDevice, FixtureAssignment>.UnassignObjectMethod(this.AssociatedFixtureAssignment.UnassignReceptacleDevice)
                                                   : callbackMethods.NullUnassignDelegate,
                                               this.LoadAssociatedFixtureAssignment);
        }
        private void LoadAssociatedFixtureAssignment(FixtureAssignment? fixtureAssignment)
        {
            // Sets the reference without the handling in SetAssociatedFixtureAssignment: no
            // deletion, no notification and no dirty mark.
            this.LazyLoadedFixtureAssignment = fixtureAssignment;
        }

        private void SetAssociatedFixtureAssignment(FixtureAssignment? newFixtureAssignment)
        {
            // Compares references, so assigning the same object does nothing.
            if (this.LazyLoadedFixtureAssignment != newFixtureAssignment)
            {
                var currentAssignment = this.LazyLoadedFixtureAssignment;
                this.LazyLoadedFixtureAssignment = newFixtureAssignment;

                // Only when the link is cleared is the old assignment deleted, and only if no
                // device other than this one is still associated with it.
                if (currentAssignment != null && newFixtureAssignment == null)
                {
                    if (!currentAssignment.GetAssociatedReceptacleDevices().Any(device => !device.Equals(this)))
                    {
                        currentAssignment.Delete();
                    }
                }

                RaisePropertyChangeAndMarkDirty(nameof(this.AssociatedFixtureAssignment));
            }
        }

        private FixtureAssignment? GetAssociatedFixtureAssignment()
        {
            return this.AssociatedFixtureAssignment;
        }

        public FixtureAssignment? AssociatedFixtureAssignment
        {
            get
            {
                return this.LazyLoadedFixtureAssignment;
            }
        }

        private FixtureAssignment? LazyLoadedFixtureAssignment
        {
            get
            {
                return this.lazyLoadedFixtureAssignment?.Value;
            }
            set
            {
                // Reuses the existing lazy reference when there is one; otherwise it wraps the
                // value in a new one.
                if (this.lazyLoadedFixtureAssignment != null)
                {
                    this.lazyLoadedFixtureAssignment.Value = value;
                }
                else
                {
                    this.lazyLoadedFixtureAssignment = new ReferenceLazyLoad<uint, ObjectType, FixtureAssignment>(value);
                }
            }
        }

        public override IEnumerable<IConnectable> GetConnectables()
        {
            // Downstream receptacles report only their fixture assignment as connectable.
            if (this.ModelInfo.ReceptacleInfo.IsDownstream)
            {
                return new IConnectable[] { AssociatedFixtureAssignment! };
            }
            return base.GetConnectables();
        }

        public override IEnumerable<IConnectable> GetConnectedObjects()
        {
            var terminalsConnectedTo = base.GetConnectedObjects();
            // A controller adds the other fixture assignments on its switch leg, leaving out its
            // own, and the result is de-duplicated.
            if (this.ModelInfo.ReceptacleInfo.IsReceptacleController)
            {
                terminalsConnectedTo = terminalsConnectedTo.Union(this.AssociatedSwitchLeg!.GetFixtureAssignments().Where(fa => fa != this.AssociatedFixtureAssignment)).Distinct();
            }
            return terminalsConnectedTo;
        }

        #endregion
    }
}

/*
 * Models a lighting-control programming model that raises or lowers in one direction and carries
 * no presets. Its state comes from a database reader, from the Direction setter, or from LoadState
 * when another model is converted. Every property change passes through SetPropertyInternal, which
 * runs pre-validation and marks the object dirty. Cloning creates an empty model under a supported
 * parent and then copies properties into it. WriteProperties emits either a short deletion record
 * or the full set of columns, with the preset-related columns left null.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects {
    /// <summary>
    /// Has no preset assignments, so the preset hooks below do nothing. Its compiled behaviour
    /// depends only on Direction and the LED settings.
    /// </summary>
    public class MasterRaiseLowerProgrammingModel : ProgrammingModel {
        /// <summary>
        /// Holds the cast of -1 until the database load, LoadState or the Direction setter replaces
        /// it.
        /// </summary>
        RaiseLowerDirection direction = (RaiseLowerDirection)(-1);

        /// <summary>
        /// The base constructor used here receives no object type, so it is set afterwards.
        /// </summary>
        internal MasterRaiseLowerProgrammingModel()
            : base() {
            ObjectType = ObjectType.MasterRaiseLowerProgrammingModel;
        }

        /// <summary>
        /// Falls back to "MRLPM" as the name when none is supplied.
        /// </summary>
        private MasterRaiseLowerProgrammingModel(ProjectDomainObjectBase belridorParent)
            : this("MRLPM", belridorParent) {
        }

        private MasterRaiseLowerProgrammingModel(string name, ProjectDomainObjectBase belridorParent)
            : base(name, belridorParent, ObjectType.MasterRaiseLowerProgrammingModel) {
        }

        public RaiseLowerDirection Direction {
            get {
                return this.direction;
            }

            // Routes through SetPropertyInternal, so every assignment is pre-validated and an
            // unchanged value raises no event.
            set {
                SetPropertyInternal("Direction", value);
            }
        }

        internal static MasterRaiseLowerProgrammingModel Create(ProjectDomainObjectBase belridorParent) {
            return new MasterRaiseLowerProgrammingModel(belridorParent);
        }

        /// <summary>
        /// A null or empty name gets the same default name as the one-argument Create.
        /// </summary>
        internal static MasterRaiseLowerProgrammingModel Create(string name, ProjectDomainObjectBase belridorParent) {
            if (string.IsNullOrEmpty(name)) {
                return new MasterRaiseLowerProgrammingModel(belridorParent);
            } else {
                return new MasterRaiseLowerProgrammingModel(name, belridorParent);
            }
        }

        /// <summary>
        /// Always throws, because this model holds no presets to orphan.
        /// </summary>
        internal override void OrphanAllPresets() {
            throw new Exception(stringManager.GetExceptionString(I18NStringKey.MethodShouldNotBeCalled, "MasterRaiseLowerProgrammingModel", "OrphanAllPresets"));
        }

        /// <summary>
        /// Left empty because the model owns no preset children.
        /// </summary>
        protected override void DeleteDescendants() {
        }

        /// <summary>
        /// SuppressEvent stays on while fields are assigned directly, so loading raises no
        /// property-change events. MarkOld then clears the dirty state that loading would otherwise
        /// leave behind.
        /// </summary>
        protected override void InitializeFromDatabase(IBelridorDataReader reader) {
            SuppressEvent = true;
            this.id = reader.GetNotNullUInt32("ProgrammingModelID");

            var whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            templateID = reader.GetUInt32("TemplateID");
            templateUsedID = reader.GetUInt32("TemplateUsedID");
            templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");

            SetWhereUsed(whereUsedId);

            this.name = reader.GetNotNullString("Name");
            this.databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
            this.sortOrder = reader.GetNotNullInt32("SortOrder");
            this.ledLogic = (LedLogicType)reader.GetByte("LedLogic");
            this.useReverseLedLogic = reader.GetBool("UseReverseLedLogic");
            this.notes = reader.GetNotNullString("Notes");
            this.direction = (RaiseLowerDirection)reader.GetByte("Direction");
            // When ControlType is null in the database, lightingControlType keeps its existing
            // value.
            if (reader.GetNullableByte("ControlType").HasValue) {
                lightingControlType = (LightingControlType)reader.GetByte("ControlType");
            }

            // The parent is only given a lazy reference here, so it is not fetched during the
            // load.
            SetParent((ObjectType)reader.GetByte("ParentType"), reader.GetUInt32("ParentID"));

            // The object is cached before events are re-enabled, so lookups by id find this
            // instance and do not trigger a second load.
            Cache.GetCache().Add(this);
            SuppressEvent = false;
            MarkOld();
            this.xid = reader.GetString("Xid");
            // A row without an Xid gets one generated after MarkOld has run.
            if (xid == null) {
                generateXID(true);
            }
        }

        /// <summary>
        /// For Direction, the previous value is returned and the new one is stored only when it
        /// differs. For example, setting the current value again returns it unchanged, with no
        /// event and no dirty mark. Pre-validation runs first for every property, so a rejected
        /// value changes nothing.
        /// </summary>
        public override object SetPropertyInternal(string propertyName, object propertyValue) {
            BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);
            object result;

            if (propertyName == "Direction") {
                result = Direction;

                if (Direction != (RaiseLowerDirection)propertyValue) {
                    this.direction = (RaiseLowerDirection)propertyValue;
                    RaisePropertyChangeAndMarkDirty("Direction");
                }
            } else {
                result = base.SetPropertyInternal(propertyName, propertyValue);
            }

            return result;
        }

        /// <summary>
        /// The checks run in order. A manually programmed control-station ancestor wins, then a
        /// manually programmed enclosure ancestor. Only after both does the model inherit its
        /// parent's processor list and master processor. If the parent has no target processors or
        /// no master processor, the model is mapped by Id alone.
        /// </summary>
        public override void CompileProcessorsToTransferTo() {
            ControlStationDevice controlStationDevice = GetAncestorObject(ObjectType.ControlStationDevice) as ControlStationDevice;
            if ((controlStationDevice != null) && (controlStationDevice.IsManuallyProgrammed)) {
                Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.ObjectToProcessorMap.Add(Id);
            } else {
                EnclosureDevice enclosureDevice = GetAncestorObject(ObjectType.EnclosureDevice) as EnclosureDevice;
                if ((enclosureDevice != null) && (enclosureDevice.IsManuallyProgrammed)) {
                    Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.ObjectToProcessorMap.Add(Id);
                } else {
                    ReadOnlyCollection<uint> belridorParentTransferToProcessorIds = ((ProjectDomainObjectBase)BelridorParent).ProcessorsToTransferToIds;
                    uint? belridorParentMasterProcessorId = ((ProjectDomainObjectBase)BelridorParent).MasterProcessorId;
                    if ((belridorParentTransferToProcessorIds.Count > 0) && (belridorParentMasterProcessorId.HasValue)) {
                        Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.ObjectToProcessorMap.Add(this, belridorParentTransferToProcessorIds, belridorParentMasterProcessorId);
                    } else {
                        Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.ObjectToProcessorMap.Add(Id);
                    }
                }
            }
        }

        /// <summary>
        /// Returns a new empty list on each call, since nothing is assigned.
        /// </summary>
        public override ReadOnlyCollection<IAssignableObject> GetAssignableObjectsAssigned() {
            return new List<IAssignableObject>().AsReadOnly();
        }

        internal override void AddNewPresetAssignmentsForTemplateValues(IAssignableObject assignableObject, TemplateProgrammingModelInfo templateProgrammingModelInfo) {
            // no presets
        }

        internal override void UpdatePresetAssignmentsForTemplateValues(IAssignableObject assignableObject, TemplateProgrammingModelInfo templateProgrammingModelInfo) {
            // no presets
        }

        internal override void RemoveAllPresetAssignmentsForAssignableObject(IAssignableObject assignableObject) {
            // no presets
        }

        /// <summary>
        /// Supports only keypad buttons, conditional states and contact-closure sensor connections
        /// as clone parents. For a keypad button, CreateProgrammingModel's return is not used, so
        /// the new model is read back from the button's container. Properties are copied only after
        /// the target exists under its parent.
        /// </summary>
        protected override DomainObjectBase CloneInternal(DomainObjectBase parent) {
            MasterRaiseLowerProgrammingModel target = null;

            switch (parent.ObjectType) {
                case ObjectType.Button:
                    KeypadButton keypadButton = (KeypadButton)parent;
                    keypadButton.CreateProgrammingModel(ObjectType.MasterRaiseLowerProgrammingModel);
                    target = (MasterRaiseLowerProgrammingModel)keypadButton.ProgrammingModelContainer.ProgrammingModel;
                    break;

                case ObjectType.ConditionalState:
                    ConditionalState conditionalState = (ConditionalState)parent;
                    target = (MasterRaiseLowerProgrammingModel)conditionalState.CreateProgrammingModel(ObjectType.MasterRaiseLowerProgrammingModel);
                    break;

                case ObjectType.ContactClosureInputSensorConnection:
                    ContactClosureInputSensorConnection sensorConnection = (ContactClosureInputSensorConnection)parent;
                    target = (MasterRaiseLowerProgrammingModel)sensorConnection.CreateProgrammingModel(ObjectType.MasterRaiseLowerProgrammingModel);
                    break;

                default:
                    // Any other parent type cannot hold a clone and is rejected.
                    throw new NotImplementedException("Cannot create clone  for " + GetType().ToString() + "parent" + parent.GetType().ToString() + ".");
            }

            CopySingleChildProperty(target);
            return target;
        }

        /// <summary>
        /// The base comparison must pass first, and the cast below relies on it. Direction is the
        /// only field compared beyond the base.
        /// </summary>
        protected override bool IsCloneOfInternal(DomainObjectBase target) {
            if (base.IsCloneOfInternal(target)) {
                MasterRaiseLowerProgrammingModel mrlpmTarget = (MasterRaiseLowerProgrammingModel)target;

                if (Direction != mrlpmTarget.Direction) {
                    return false;
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// Base properties are copied first. Direction is then set through its setter, so the
        /// target is validated and marked dirty like a user edit.
        /// </summary>
        protected override void CopySingleChildPropertyInternal(DomainObjectBase target) {
            MasterRaiseLowerProgrammingModel mrlpmTarget = (MasterRaiseLowerProgrammingModel)target;

            base.CopySingleChildPropertyInternal(mrlpmTarget);

            mrlpmTarget.Direction = Direction;
        }

        /// <summary>
        /// Converts another programming model into this one. Reverse LED logic is cleared before
        /// the valid types are looked up, because the allowed list depends on that flag. An LED
        /// logic not valid here falls back to the first valid type.
        /// </summary>
        internal override void LoadState(ProgrammingModel programmingModel) {
            UseReverseLedLogic = false;
            List<LedLogicType> validTypes = ProgrammingModelLedLogicInfo.GetValidLedLogicTypes(ObjectType.MasterRaiseLowerProgrammingModel, UseReverseLedLogic);
            if (validTypes.Contains(programmingModel.LedLogic)) {
                LedLogic = programmingModel.LedLogic;
            } else {
                LedLogic = validTypes[0];
            }
            Notes = programmingModel.Notes;

            // Only a single-scene raise/lower source supplies a direction. From any other source,
            // direction keeps its current value. The field is written directly, so no change event
            // is raised.
            if (programmingModel.ObjectType == ObjectType.SingleSceneRaiseLowerProgrammingModel) {
                SingleSceneRaiseLowerProgrammingModel ssrlProgrammingModel = (SingleSceneRaiseLowerProgrammingModel)programmingModel;
                this.direction = ssrlProgrammingModel.Direction;
            }
        }

        /// <summary>
        /// A raise/lower action needs both a press and a release event from the button.
        /// </summary>
        internal override ReadOnlyCollection<ButtonActionTypes> ButtonActionsNeeded() {
            return new List<ButtonActionTypes> {
                ButtonActionTypes.Press,
                ButtonActionTypes.Release
            }.AsReadOnly();
        }

        /// <summary>
        /// Each supported parent type gets a lazy reference using that type's Fetch. Any other type
        /// leaves the parent unset.
        /// </summary>
        protected override void SetParent(ObjectType parentObjectType, uint? parentID) {
            switch (parentObjectType) {
                case ObjectType.Domain:
                    SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, Domain.Fetch));
                    break;

                case ObjectType.Button:
                    SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, KeypadButton.Fetch));
                    break;

                case ObjectType.PartitionWall:
                    SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, PartitionWall.Fetch));
                    break;

                case ObjectType.SensorConnection:
                    SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, SensorConnection.Fetch));
                    break;

                case ObjectType.ConditionalState:
                    SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, ConditionalState.Fetch));
                    break;
            }
        }
        /// <summary>
        /// Always reports false, whatever direction is set.
        /// </summary>
        public override bool IsProgrammed() {
            return false;
        }

        /// <summary>
        /// The parent's template IDs are resolved first, so the base step works from current parent
        /// values.
        /// </summary>
        internal override void SetTemplateIDBasedOnParent() {
            BelridorParent.SetTemplateIDBasedOnParent();
            base.SetTemplateIDBasedOnParent();
        }

        /// <summary>
        /// A deleted object writes only Id, the DeleteDescendants flag and NeedsTransfer. Otherwise
        /// every column is written, and the preset, double-tap, hold and variable columns are
        /// written as explicit nulls.
        /// </summary>
        internal override void WriteProperties(IWriter writer) {
            writer.Write("Id", Id);

            if (IsDeleted) {
                writer.Write("DeleteDescendants", this.deletePresets);
            } else {
                writer.Write("WhereUsedId", GetWhereUsedId());
                // Refreshes the template IDs just before they are written, so the record matches
                // the current parent.
                SetTemplateIDBasedOnParent();
                writer.Write("TemplateID", TemplateID);
                writer.Write("TemplateUsedID", TemplateUsedID);
                writer.Write("TemplateReferenceID", TemplateReferenceID);
                writer.Write("TemplateInstanceNumber", TemplateInstanceNumber);

                writer.Write("ObjectType", (ushort)ObjectType);
                writer.Write("ParentId", BelridorParent.Id);
                writer.Write("ParentType", (ushort)BelridorParent.ObjectType);

                // Fixed design revision written with every record of this type.
                const ushort DESIGN_REVISION = 1;
                writer.Write("DesignRevision", DESIGN_REVISION);
                writer.Write("DatabaseRevision", DatabaseRevision);
                writer.Write("SortOrder", (int?)SortOrder);
                writer.Write("Name", Name);
                writer.Write("LedLogic", (byte)LedLogic);
                writer.Write("UseReverseLedLogic", UseReverseLedLogic);
                writer.Write("Notes", Notes);
                // The control type is written under two keys, once here and once further down.
                writer.Write("LightingControlType_Processor", (byte)lightingControlType);

                AdvancedConditionalProgrammingModel.WriteNullProperties(writer);
                writer.Write("AllowDoubleTap", default(bool?));
                writer.Write("HeldButtonAction", default(byte?));
                writer.Write("HoldTime", default(byte?));
                writer.Write("StopQedShadesIfMoving", default(bool?));
                writer.Write("Direction", (byte)Direction);
                // RaiseLowerData is derived from Direction at write time rather than stored.
                writer.Write("RaiseLowerData", (byte)GetRaiseLowerData(Direction));
                writer.Write("PresetId", default(int?));
                writer.Write("PressPresetId", default(int?));
                writer.Write("ReleasePresetId", default(int?));
                writer.Write("OnPresetID", default(int?));
                writer.Write("OffPresetID", default(int?));
                writer.Write("DoubleTapPresetId", default(int?));
                writer.Write("HoldPresetId", default(int?));
                writer.Write("LightingControlType", (byte)lightingControlType);
                writer.Write("VariableId", default(int?));
                writer.Write("Xid", Xid);

                WriteCommonProperties(writer);
            }

            // Written for both deleted and live objects.
            writer.Write("NeedsTransfer", NeedsTransfer);
        }
    }
}

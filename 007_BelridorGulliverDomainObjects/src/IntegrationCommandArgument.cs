/*
 * Represents one argument of an integration command as a project domain object. FetchInternal
 * loads it from the project database and keeps it in the shared cache. It is changed through
 * SetProperty, whose property names match the cases in SetPropertyInternal that pre-validate,
 * store, raise the change and mark dirty. The argument type decides what it points at. A
 * ProgrammingModel argument points at a lazily loaded third-party device and a programming model
 * in a lazily created container; other arguments point at another argument and a property
 * definition. That same choice drives processor assignment, template IDs, the reference columns
 * written by WriteProperties, and paste copying.
 */
using System;
using System.Globalization;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.DomainObjects.Commands;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// The association framework reads and writes the linked device through the callbacks handed
    /// over in SetAssociationCallback.
    /// </summary>
    public class IntegrationCommandArgument : ProjectDomainObjectBase, IProgrammableItem, IAssociationObject<IntegrationCommandArgument, ThirdPartyDevice>
    {
        private int integrationCommandArgumentIndex;
        /// <summary>
        /// Starts at -1 and keeps that value until set through RefIntegrationCommandArgumentIndex;
        /// InitializeFromDatabase does not read it and WriteProperties does not write it.
        /// </summary>
        private int refIntegrationCommandArgumentIndex = -1;
        private ProjectDomainObjectBase refPropertyDefinition;
        private IntegrationCommandArgument refIntegrationCommandArgument;
        private IntegrationCommandArgumentType integrationCommandArgumentType;
        private ProgrammingModelContainer programmingModelContainer;
        /// <summary>
        /// Prefix of the name rebuilt on every load; InitializeFromDatabase appends the one-based
        /// sort order to it.
        /// </summary>
        private const string INTEGRATION_COMMAND_ARGUMENT = "Integration Command Argument 0";
        /// <summary>
        /// Null until a device is first assigned; the LazyLoadedThirdPartyDevice getter treats null
        /// as no device linked.
        /// </summary>
        ReferenceLazyLoad<uint, ObjectType, ThirdPartyDevice> associatedThirdPartyDevice;

        /// <summary>
        /// Used only by FetchInternal for objects about to be filled from the database, so only the
        /// object type is set here.
        /// </summary>
        private IntegrationCommandArgument() : base()
        {
            this.ObjectType = ObjectType.IntegrationCommandArgument;
        }

        /// <summary>
        /// Used by Create for new arguments, giving them a name and the owning command as parent.
        /// </summary>
        private IntegrationCommandArgument(string name, IntegrationCommand belridorParent) :
            base(ObjectType.IntegrationCommandArgument, name, belridorParent)
        {
        }


        private ThirdPartyDevice LazyLoadedThirdPartyDevice
        {
            get
            {
                if (associatedThirdPartyDevice != null)
                {
                    return associatedThirdPartyDevice.Value;
                }
                return null;
            }

            // The first assignment wraps the value in a new lazy reference and later ones replace
            // the wrapped value, so assigning null first still creates a wrapper.
            set
            {
                if (associatedThirdPartyDevice != null)
                {
                    associatedThirdPartyDevice.Value = value;
                }
                else
                {
                    associatedThirdPartyDevice = new ReferenceLazyLoad<uint, ObjectType, ThirdPartyDevice>(value);
                }
            }
        }

        public int IntegrationCommandArgumentIndex
        {
            get
            {
                return this.integrationCommandArgumentIndex;
            }

            set
            {
                // The property name given to SetProperty matches the case label in
                // SetPropertyInternal; assigning the field directly would bypass pre-validation,
                // change events and dirty marking.
                SetProperty("IntegrationCommandArgumentIndex", value);
            }
        }

        public ProjectDomainObjectBase RefPropertyDefinition
        {
            get
            {
                return this.refPropertyDefinition;
            }

            set
            {
                SetProperty("RefPropertyDefinition", value);
            }
        }

        public IntegrationCommandArgument RefIntegrationCommandArgument
        {
            get
            {
                return this.refIntegrationCommandArgument;
            }

            set
            {
                SetProperty("RefIntegrationCommandArgument", value);
            }
        }

        public int RefIntegrationCommandArgumentIndex
        {
            get
            {
                return this.refIntegrationCommandArgumentIndex;
            }

            set
            {
                SetProperty("RefIntegrationCommandArgumentIndex", value);
            }
        }

        public IntegrationCommandArgumentType IntegrationCommandArgumentType
        {
            get
            {
                return this.integrationCommandArgumentType;
            }

            set
            {
                SetProperty("IntegrationCommandArgumentType", value);
            }
        }

        /// <summary>
        /// Read-only here; the device is set through the association callbacks, and null means no
        /// device is linked.
        /// </summary>
        public ThirdPartyDevice AssociatedThirdPartyDevice
        {
            get
            {
                return this.LazyLoadedThirdPartyDevice;
            }
        }

        /// <summary>
        /// Returns null for an id pending deletion; otherwise the cached instance, or a new one
        /// filled by its own single-row query.
        /// </summary>
        public static IntegrationCommandArgument Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        public static uint GetIntegrationCommandArgumentId(IBelridorDataReader reader)
        {
            // GetUInt32 yields a nullable value, so a row whose id column is null makes Value
            // throw InvalidOperationException.
            return reader.GetUInt32("IntegrationCommandArgumentID").Value;
        }

        internal static IntegrationCommandArgument Create(string name, IntegrationCommand belridorParent)
        {
            return new IntegrationCommandArgument(name, belridorParent);
        }

        /// <summary>
        /// Reads the id from the current row and fills a new object from that row only on a cache
        /// miss; a cached instance is returned unchanged and the row's other columns are ignored.
        /// </summary>
        internal static IntegrationCommandArgument CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            return FetchInternal(GetIntegrationCommandArgumentId(reader), reader);
        }

        private static IntegrationCommandArgument FetchInternal(uint id, IBelridorDataReader reader)
        {
            // Deleted ids are checked before the cache, so an argument pending deletion is never
            // returned, whether or not it is still cached.
            if (DeleteManager.IsContained(ObjectType.IntegrationCommandArgument, id))
            {
                return null;
            }

            IntegrationCommandArgument obj = Cache.GetCache().Get(ObjectType.IntegrationCommandArgument, id) as IntegrationCommandArgument;
            if (obj == null)
            {
                obj = new IntegrationCommandArgument();
                // Without a reader the object runs its own query by id; with one it is filled from
                // the caller's current row.
                if (reader == null)
                {
                    obj.DBFetch(id);
                }
                else
                {
                    obj.InitializeFromDatabase(reader);
                }
            }

            return ValidateAndReturn<IntegrationCommandArgument>(obj);
        }

        protected void DBFetch(uint id)
        {
            using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_IntegrationCommandArgument"))
            {
                dbProvider.Add("@InputIntegrationCmndArgmntID", id);

                IBelridorDataReader reader = dbProvider.ExecuteReader();
                // If no row comes back, InitializeFromDatabase never runs, so the object stays
                // unfilled and is not added to the cache.
                if (reader.Read())
                {
                    this.InitializeFromDatabase(reader);
                }
            }
        }

        /// <summary>
        /// Walks every row of every result set the reader holds, loading or reusing each argument;
        /// nothing is returned, and the filled cache is the result.
        /// </summary>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.OBJECT_IN_PARAMETER_IS_NULL, "reader");
            }

            while (true)
            {
                while (reader.Read())
                {
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }

                if (!reader.NextResult())
                {
                    break;
                }
            }
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // The setup calls below, such as SetWhereUsed and SetParent, run with events
            // suppressed; suppression is lifted only after MarkOld.
            SuppressEvent = true;
            id = GetIntegrationCommandArgumentId(reader);
            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            templateID = reader.GetUInt32("TemplateID");
            templateUsedID = reader.GetUInt32("TemplateUsedID");
            templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");
            SetWhereUsed(whereUsedId);
            sortOrder = reader.GetNotNullInt32("SortOrder");
            integrationCommandArgumentType = (IntegrationCommandArgumentType)reader.GetByte("ArgumentType");
            integrationCommandArgumentIndex = reader.GetNotNullInt32("FieldIndex");
            // Stored names are not read: the name is rebuilt from the sort order, so sortOrder 0
            // gives "Integration Command Argument 01" and sortOrder 2 gives "Integration Command
            // Argument 03".
            name = INTEGRATION_COMMAND_ARGUMENT;
            name = name + (sortOrder + 1).ToString(CultureInfo.InvariantCulture);
            // The parent command is not fetched now; the lazy reference holds the stored parent id
            // together with IntegrationCommand.Fetch to resolve it.
            SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentIntegrationCommandID"), IntegrationCommand.Fetch));
            MarkOld();
            SuppressEvent = false;
            // Caching comes before the model and device loads below, so a fetch of this same id
            // made during them is answered by FetchInternal's cache check instead of building a
            // second instance.
            Cache.GetCache().Add(this);
            if (integrationCommandArgumentType == IntegrationCommandArgumentType.ProgrammingModel)
            {
                // A model is fetched only for ProgrammingModel arguments whose model column is not
                // null.
                if (reader.GetInt32("RefProDescriptionObjectId").HasValue)
                {
                    this.ProgrammingModelContainer.FetchProgrammingModel(reader.GetUInt32("RefProDescriptionObjectId").Value);
                }
                if (reader.GetUInt32("RefObjectIdOwner").HasValue)
                {
                    // Fetches the owning device by id and, unless it is missing or deleted, has it
                    // load its assigned arguments; the device is not stored on this object here.
                    ThirdPartyDevice thirdPartyObject = ThirdPartyDevice.FetchThirdPartyDevice(reader.GetUInt32("RefObjectIdOwner").Value);
                    if (thirdPartyObject != null && !thirdPartyObject.IsDeleted)
                    {
                        thirdPartyObject.GetAssignedIntegrationCommandArguments();
                    }
                }
            }
        }

        protected override void DeleteDescendants()
        {
            // Reading ProgrammingModelContainer creates the container if it does not exist, so the
            // clear always has a container to act on.
            this.ProgrammingModelContainer.Clear();
        }

        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Pre-validation sees the new value before any field below is written.
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);
            object prevValue;
            switch (propertyName)
            {
                case "IntegrationCommandArgumentIndex":
                    // Every case follows the same pattern: record the old value and cast the new
                    // one, then store it and raise the change with dirty marking only when it
                    // differs. A value of the wrong runtime type makes the cast throw, and null
                    // passed for an int case fails to unbox.
                    prevValue = this.integrationCommandArgumentIndex;
                    int argIndex = (int)propertyValue;
                    if (this.integrationCommandArgumentIndex != argIndex)
                    {
                        this.integrationCommandArgumentIndex = argIndex;
                        RaisePropertyChangeAndMarkDirty("IntegrationCommandArgumentIndex");
                    }
                    break;
                case "RefPropertyDefinition":
                    prevValue = this.refPropertyDefinition;
                    ProjectDomainObjectBase refPropertyValue = (ProjectDomainObjectBase)propertyValue;
                    if (this.refPropertyDefinition != refPropertyValue)
                    {
                        this.refPropertyDefinition = refPropertyValue;
                        RaisePropertyChangeAndMarkDirty("RefPropertyDefinition");
                    }
                    break;
                case "RefIntegrationCommandArgument":
                    prevValue = this.refIntegrationCommandArgument;
                    IntegrationCommandArgument refIntCmdArgumentValue = (IntegrationCommandArgument)propertyValue;
                    if (this.refIntegrationCommandArgument != refIntCmdArgumentValue)
                    {
                        this.refIntegrationCommandArgument = refIntCmdArgumentValue;
                        RaisePropertyChangeAndMarkDirty("RefIntegrationCommandArgument");
                    }
                    break;
                case "RefIntegrationCommandArgumentIndex":
                    prevValue = this.refIntegrationCommandArgumentIndex;
                    int refArgIndex = (int)propertyValue;
                    if (this.refIntegrationCommandArgumentIndex != refArgIndex)
                    {
                        this.refIntegrationCommandArgumentIndex = refArgIndex;
                        RaisePropertyChangeAndMarkDirty("RefIntegrationCommandArgumentIndex");
                    }
                    break;
                case "IntegrationCommandArgumentType":
                    prevValue = this.integrationCommandArgumentType;
                    IntegrationCommandArgumentType argType = (IntegrationCommandArgumentType)propertyValue;
                    if (this.integrationCommandArgumentType != argType)
                    {
                        this.integrationCommandArgumentType = argType;
                        RaisePropertyChangeAndMarkDirty("IntegrationCommandArgumentType");
                    }
                    break;
                case "ProgrammingModel":
                    // The model lives in the container rather than in a field, so both the
                    // comparison and the store go through ProgrammingModelContainer.
                    prevValue = this.ProgrammingModel;
                    ProgrammingModel progModel = (ProgrammingModel)propertyValue;
                    if (this.ProgrammingModelContainer.ProgrammingModel != progModel)
                    {
                        this.ProgrammingModelContainer.ProgrammingModel = progModel;
                        RaisePropertyChangeAndMarkDirty("ProgrammingModel");
                    }
                    break;
                default:
                    // Names not handled here go to the base class, whose returned value is passed
                    // back as the previous value.
                    prevValue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }

            // The value held before the call is returned, also when nothing changed.
            return prevValue;
        }

        protected override void OnNameChanged()
        {
            base.OnNameChanged();
        }

        protected override void DeleteInternal()
        {
            base.DeleteInternal();
        }

        /// <summary>
        /// Chooses the target processors and the master processor, then registers this argument in
        /// the processor map.
        /// </summary>
        public override void CompileProcessorsToTransferTo()
        {
            IList<uint> processorsToTransferToList = BelridorParent.ProcessorsToTransferToIds;
            uint? masterProcessorId;

            if (this.integrationCommandArgumentType == IntegrationCommandArgumentType.ProgrammingModel)
            {
                // ProgrammingModel arguments go only to processors shared by the parent command
                // and the linked device, with the device's master; for example parent {1,2,3} and
                // device {2,3,4} give {2,3}.
                processorsToTransferToList = this.BelridorParent.ProcessorsToTransferToIds.Intersect(this.AssociatedThirdPartyDevice.ProcessorsToTransferToIds).ToList();
                masterProcessorId = AssociatedThirdPartyDevice.MasterProcessorId;
            }
            else
            {
                masterProcessorId = BelridorParent.MasterProcessorId;
            }
            // With an empty processor list or no master, only the id is registered, through the
            // one-argument overload.
            if ((processorsToTransferToList.Count() > 0) && masterProcessorId != null)
            {
                ObjectToProcessorMap.Add(this, processorsToTransferToList, masterProcessorId);
            }
            else
            {
                ObjectToProcessorMap.Add(Id);
            }
        }

        protected override void MarkTemplateObjectDirty()
        {
            // The linked device is used for ProgrammingModel arguments that have one, otherwise
            // the referenced argument; with neither, null is passed on.
            DomainObjectBase refStoredObject = null;
            if (this.integrationCommandArgumentType == IntegrationCommandArgumentType.ProgrammingModel && this.AssociatedThirdPartyDevice != null)
            {
                refStoredObject = this.AssociatedThirdPartyDevice;
            }
            else if (this.RefIntegrationCommandArgument != null)
            {
                refStoredObject = this.RefIntegrationCommandArgument;
            }
            MarkTemplateObjectDirty(refStoredObject);
        }

        internal override void SetTemplateIDBasedOnParent()
        {
            // A ProgrammingModel argument without a device does not fall back to the referenced
            // argument, and its template ids stay as they are.
            if (this.integrationCommandArgumentType == IntegrationCommandArgumentType.ProgrammingModel)
            {
                if (this.AssociatedThirdPartyDevice != null)
                {
                    // The referenced object computes its own template ids first, so the values
                    // copied on the next line are the ones it has just worked out.
                    this.AssociatedThirdPartyDevice.SetTemplateIDBasedOnParent();
                    SetTemplateIDBasedOnObject(this.AssociatedThirdPartyDevice);
                }
            }
            else if (this.RefIntegrationCommandArgument != null)
            {
                this.RefIntegrationCommandArgument.SetTemplateIDBasedOnParent();
                SetTemplateIDBasedOnObject(this.RefIntegrationCommandArgument);
            }
        }

        internal override void WriteProperties(IWriter writer)
        {
            // The id is written even for deleted objects, which then write nothing else.
            writer.Write("Id", Id);
            if (IsDeleted)
                return;

            writer.Write("WhereUsedId", GetWhereUsedId());
            // Template ids are recomputed from the referenced object just before they are written.
            SetTemplateIDBasedOnParent();

            writer.Write("TemplateID", TemplateID);
            writer.Write("TemplateUsedID", TemplateUsedID);
            writer.Write("TemplateReferenceID", TemplateReferenceID);
            writer.Write("TemplateInstanceNumber", TemplateInstanceNumber);

            writer.Write("ObjectType", (ushort)ObjectType);
            writer.Write("ParentID", BelridorParent.Id);
            writer.Write("ParentType", (ushort)BelridorParent.ObjectType);
            writer.Write("SortOrder", SortOrder);

            // Index and type are written as single bytes, so both must fit in the range 0 to 255.
            writer.Write("FieldIndex", (byte)IntegrationCommandArgumentIndex);
            writer.Write("Type", (byte)IntegrationCommandArgumentType);

            // InitializeFromDatabase reads these two columns back only when the argument type is
            // ProgrammingModel.
            writer.Write("RefProDescriptionObjectId", this.GetRefProDescriptionObjectId());
            writer.Write("RefObjectIdOwner", this.GetRefObjectIdOwner());
        }

        /// <summary>
        /// Gives the linked device's id for ProgrammingModel arguments, otherwise the referenced
        /// argument's id, and 0 when the argument references neither.
        /// </summary>
        internal uint? GetRefObjectIdOwner()
        {
            uint? refIdOwner = (uint?)0;
            if (this.integrationCommandArgumentType == IntegrationCommandArgumentType.ProgrammingModel)
            {
                if (this.AssociatedThirdPartyDevice != null)
                {
                    refIdOwner = this.AssociatedThirdPartyDevice.Id;
                }
            }
            else if (this.RefIntegrationCommandArgument != null)
            {
                refIdOwner = this.RefIntegrationCommandArgument.Id;
            }

            return refIdOwner;
        }

        internal uint? GetRefProDescriptionObjectId()
        {
            // For ProgrammingModel arguments a missing model gives null, not 0, and load tests
            // only HasValue, so it is that null which skips the model fetch; other types give the
            // property definition's id, or 0 when there is none.
            uint? refProDescriptionObjectId = (uint?)0;
            if (this.integrationCommandArgumentType == IntegrationCommandArgumentType.ProgrammingModel)
            {
                if (this.ProgrammingModel != null)
                {
                    refProDescriptionObjectId = this.ProgrammingModel.Id;
                }
                else
                {
                    refProDescriptionObjectId = null;
                }
            }
            else if (this.RefPropertyDefinition != null)
            {
                refProDescriptionObjectId = this.RefPropertyDefinition.Id;
            }

            return refProDescriptionObjectId;
        }

        #region ProDescription
        /// <summary>
        /// Created on first read under the name "ProgrammingModel" and then kept; every model
        /// access, including the clear in DeleteDescendants, goes through this getter.
        /// </summary>
        internal ProgrammingModelContainer ProgrammingModelContainer
        {
            get
            {
                if (this.programmingModelContainer == null)
                {
                    this.programmingModelContainer = new ProgrammingModelContainer(this, "ProgrammingModel");
                }

                return this.programmingModelContainer;
            }
        }

        public ProgrammingModel ProgrammingModel
        {
            get
            {
                return this.ProgrammingModelContainer.ProgrammingModel;
            }

            set
            {
                SetProperty("ProgrammingModel", value);
            }
        }

        public ProgrammingModel CreateProgrammingModel(ObjectType objectType)
        {
            // The result of Execute is cast to IntegrationCommandArgument, so the command must
            // return this argument; its model is read afterwards.
            return ((IntegrationCommandArgument)(new CreateProgrammingModelCommand(this, objectType).Execute())).ProgrammingModel;
        }

        public ProgrammingModel CreateSimpleConditionalProgrammingModel(Variable associatedVariableObject)
        {
            return ((IntegrationCommandArgument)(new CreateSimpleConditionalProgrammingModelCommand(this, associatedVariableObject).Execute())).ProgrammingModel;
        }

        internal ProgrammingModel CreateProgrammingModelInternal(ObjectType objectType)
        {
            // A model is replaced only when none exists or its object type differs; asking again
            // for the same type keeps the existing model and raises no event.
            if ((this.ProgrammingModel == null) || 
                (this.ProgrammingModel.ObjectType != objectType))
            {
                this.ProgrammingModelContainer.CreateNewLocalProgrammingModel(objectType);
                RaisePropertyChangeAndMarkDirty("ProgrammingModel");
            }

            return this.ProgrammingModel;
        }

        internal ProgrammingModel CreateSimpleConditionalProgrammingModelInternal(Variable variableObject)
        {
            // Unlike CreateProgrammingModelInternal, this always builds a new model and raises the
            // change, even when a model already exists.
            this.ProgrammingModelContainer.CreateNewLocalSimpleConditionalProgrammingModel(variableObject);
            RaisePropertyChangeAndMarkDirty("ProgrammingModel");

            return this.ProgrammingModel;
        }

        #endregion programmingModel


        #region Association

        private void SetAssociatedThirdParty(ThirdPartyDevice thirdPartyDevice)
        {
            // Assigns only on change, so setting the same device again leaves the lazy reference
            // untouched.
            if (LazyLoadedThirdPartyDevice != thirdPartyDevice)
            {
                this.LazyLoadedThirdPartyDevice = thirdPartyDevice;
            }
        }

        private ThirdPartyDevice GetAssociatedThirdPartyDevice()
        {
            return this.LazyLoadedThirdPartyDevice;
        }

        private void LoadAssociatedThirdPartyDevice(ThirdPartyDevice thirdPartyDevice)
        {
            // Unlike SetAssociatedThirdParty, this assigns without reading the current device
            // first.
            this.LazyLoadedThirdPartyDevice = thirdPartyDevice;
        }

        public void SetAssociationCallback(AssociationCallbackMethods<IntegrationCommandArgument, ThirdPartyDevice> callbackMethods)
        {
            // The unassign delegate is bound to the device linked at the time of this call; with
            // no device, the framework's null delegate is used, and a device linked later is not
            // picked up by it.
            callbackMethods.SetCallbackMethods(GetAssociatedThirdPartyDevice,
                                               SetAssociatedThirdParty,
                                               (this.LazyLoadedThirdPartyDevice != null ? new AssociationBase<IntegrationCommandArgument, ThirdPartyDevice>.UnassignObjectMethod(this.LazyLoadedThirdPartyDevice.UnassignIntegrationCommandArgument) : callbackMethods.NullUnassignDelegate),
                                               LoadAssociatedThirdPartyDevice);
        }

        #endregion

        protected override DomainObjectBase CloneInternal(DomainObjectBase parent)
        {
            // When the paste parent is not an IntegrationCommand, the parent itself is the target
            // and only the properties below are copied into it.
            DomainObjectBase clonedObject = parent;

            IntegrationCommand integrationCmd = parent as IntegrationCommand;
            if (integrationCmd != null)
            {
                clonedObject =  integrationCmd.AddNewIntegrationCommandArgument();
                // The pair of original and newly added argument is recorded in the clipboard
                // cache.
                ClipboardContext.Instance.Cache.Add(this, clonedObject);
            }

            CopySingleChildPropertyInternal(clonedObject);
            return clonedObject;
        }

        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            IntegrationCommandArgument integrationCommandArg = target as IntegrationCommandArgument;
            if (integrationCommandArg != null)
            {
                // Only the argument type is copied field by field, written straight to the field
                // without events; index and references are not copied here.
                integrationCommandArg.integrationCommandArgumentType = this.integrationCommandArgumentType;
            }
            //Proceess Prog Model copy
            if (this.ProgrammingModel != null)
            {
                // The target's model is cleared before the paste, using the container of a keypad
                // button or of an argument; other target types are not cleared.
                if (target.ObjectType == ObjectType.Button)
                {
                    KeypadButton kpbtn = (KeypadButton)target;
                    kpbtn.ProgrammingModelContainer.Clear();
                }
                else
                {
                    if (integrationCommandArg != null)
                    {
                        integrationCommandArg.ProgrammingModelContainer.Clear();
                    }
                }

                // PasteIn receives the target itself, whatever its type.
                ProgrammingModel.PasteIn(target);
            }
        }

        internal override void CloneAssociations()
        {
            // Associations are cloned only through the model, so an argument without a model does
            // nothing here.
            if (this.ProgrammingModel != null)
            {
                this.ProgrammingModel.CloneAssociations();
            }
        }
    }
}

/*
 * Links one natural show step to an assignable object (only a zone when loaded from the database),
 * together with a command type and a set of command parameters. The parameters arrive as raw text
 * and are parsed into an AssignmentCommandParameterList only on first access. From then on the
 * list is the source of truth, and it is serialized back with ToString when the row is written.
 * Changing the command type clears the parameters and refills them with the defaults for the new
 * type. A parameter that names a curve guide makes this assignment watch that guide and delete
 * itself when the guide reports a change to IsDeleted.
 */
using System;
using System.Collections.Generic;

using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using System.ComponentModel;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;

namespace Belridor.Gulliver.DomainObjects
{
    public class NaturalShowStepAssignment : ProjectDomainObjectBase, IAssignmentCommandParameterOwner
    {
        /// <summary>
        /// A lazy reference, so the assignable object is resolved only when read.
        /// </summary>
        private ReferenceLazyLoad<UInt32, ObjectType, AssignableObjectBase> assignableObject;
        /// <summary>
        /// Starts as Unknown, which Create rejects, so every created assignment goes through the
        /// type-change path in its constructor.
        /// </summary>
        private NaturalShowAssignmentCommandType naturalShowAssignmentCommandType = NaturalShowAssignmentCommandType.Unknown;
        private AssignmentCommandParameterList<NaturalShowStepAssignment> childAssignmentCommandParameterList;
        /// <summary>
        /// Raw parameter text from the database; it is cleared once parsed, so it is non-null only
        /// before the list is first built.
        /// </summary>
        private string assignmentCommandParameterData;

        internal NaturalShowStepAssignment() : base()
        {
            ObjectType = ObjectType.NaturalShowStepAssignment;
        }

        private NaturalShowStepAssignment(string name, ProjectDomainObjectBase belridorParent, AssignableObjectBase assignableObject, NaturalShowAssignmentCommandType naturalShowAssignmentCommandType)
            : base(ObjectType.NaturalShowStepAssignment, name, belridorParent)
        {
            this.AssignableObject = assignableObject;
            // The new type always differs from the Unknown default, so SetPropertyInternal resets
            // the parameters to this type's defaults immediately.
            this.NaturalShowAssignmentCommandType = naturalShowAssignmentCommandType;
        }

        public AssignableObjectBase AssignableObject
        {
            // Returns null when no reference exists, as happens for a loaded row whose assignable
            // type is not Zone.
            get { return this.assignableObject == null ? null : this.assignableObject.Value; }
            private set
            {
                // Reuses an existing lazy reference by replacing its value, or wraps the object in
                // a new one; the change is raised even when the same object is set again.
                if (this.assignableObject != null)
                {
                    this.assignableObject.Value = value;
                }
                else
                {
                    this.assignableObject = new ReferenceLazyLoad<uint, ObjectType, AssignableObjectBase>(value);
                }
                this.RaisePropertyChangeAndMarkDirty("AssignableObject");
            }
        }

        public NaturalShowAssignmentCommandType NaturalShowAssignmentCommandType
        {
            get { return naturalShowAssignmentCommandType; }
            internal set
            {
                // Skips SetProperty for an unchanged value, so assigning the same type does not
                // reset the parameters.
                if (naturalShowAssignmentCommandType != value)
                {
                    this.SetProperty("NaturalShowAssignmentCommandType", value);
                }
            }
        }

        internal AssignmentCommandParameterList<NaturalShowStepAssignment> ChildAssignmentCommandParameterList
        {
            get
            {
                if (this.childAssignmentCommandParameterList == null)
                {
                    // Passes the remove and add handlers, which subscribe this assignment to, or
                    // unsubscribe it from, the objects that parameter values refer to.
                    this.childAssignmentCommandParameterList = new AssignmentCommandParameterList<NaturalShowStepAssignment>(assignmentCommandParameterData, this, RemoveParameterValuePropertyChangedHandler, AddParameterValuePropertyChangedHandler ,null);
                    // The raw text is dropped after being handed over, so a later access never
                    // parses it a second time.
                    this.assignmentCommandParameterData = null;
                }
                return this.childAssignmentCommandParameterList;
            }
        }

        //Property use to show the executionOrder in OutputUI to show sequence number rather than the saved step number
        public override int SortOrder
        {
            get { return this.sortOrder; }
            internal set
            {
                // Raises SortOrder only when the value differs.
                if (sortOrder != value)
                {
                    this.sortOrder = value;
                    OnPropertyChanged("SortOrder");
                }
            }
        }

        internal static NaturalShowStepAssignment Create(string name, ProjectDomainObjectBase belridorParent, AssignableObjectBase assignableObject, NaturalShowAssignmentCommandType naturalShowAssignmentCommandType)
        {
            // A null assignable object or an Unknown command type throws before any object is
            // built.
            if (assignableObject == null || naturalShowAssignmentCommandType == NaturalShowAssignmentCommandType.Unknown)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.CreationArgumentInvalid, typeof(NaturalShowStepAssignment).ToString());
            }

            return new NaturalShowStepAssignment(name, belridorParent, assignableObject, naturalShowAssignmentCommandType);
        }

        internal static NaturalShowStepAssignment CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            return FetchInternal(reader.GetUInt32("StepAssignmentID").Value, reader);
        }

        /// <summary>
        /// Same order as for steps: deleted ids give null, cached instances are reused, and
        /// otherwise the object is read from the reader or from its own query.
        /// </summary>
        private static NaturalShowStepAssignment FetchInternal(UInt32 id, IBelridorDataReader reader)
        {
            if (DeleteManager.IsContained(ObjectType.NaturalShowStepAssignment, id))
            {
                return null;
            }

            NaturalShowStepAssignment onObject = Cache.GetCache().Get(ObjectType.NaturalShowStepAssignment, id) as NaturalShowStepAssignment;
            if (onObject == null)
            {
                onObject = new NaturalShowStepAssignment();
                if (reader == null)
                {
                    onObject.DBFetch(id);
                }
                else
                {
                    onObject.InitializeFromDatabase(reader);
                }
            }

            return ValidateAndReturn(onObject);
        }

        internal static NaturalShowStepAssignment Fetch(UInt32 id)
        {
            return FetchInternal(id, null);
        }

        /// <summary>
        /// If no row matches, the object stays uninitialized and is not cached.
        /// </summary>
        protected void DBFetch(uint id)
        {
            using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_NaturalShowStepAssignment"))
            {
                dbProvider.Add("@InpStepAssignmentID", id);
                IBelridorDataReader reader = dbProvider.ExecuteReader();
                if (reader.Read())
                {
                    this.InitializeFromDatabase(reader);
                }
            }
        }

        /// <summary>
        /// Consumes every result set; rows whose ids are already cached are returned unchanged.
        /// </summary>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.ConstructorInvalidArguments, "reader");
            }
            do
            {
                while (reader.Read())
                {
                    NaturalShowStepAssignment.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            } while (reader.NextResult());
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            this.SuppressEvent = true;
            this.id = reader.GetUInt32(BasicNaturalShowStepAssignment.IdField).Value;
            this.SetWhereUsed(reader.GetNotNullUInt32(BasicNaturalShowStepAssignment.WhereUsedIdField));
            this.name = reader.GetNotNullString(BasicNaturalShowStepAssignment.NameField);
            this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32(BasicNaturalShowStepAssignment.ParentIdField), NaturalShowStep.Fetch));
            // Only zone rows get an assignable reference, resolved through Zone.Fetch; for any
            // other stored type the field stays null.
            if (reader.GetUInt16(BasicNaturalShowStepAssignment.AssignableObjectTypeField) == (ushort)ObjectType.Zone)
            {
                this.assignableObject = new ReferenceLazyLoad<uint, ObjectType, AssignableObjectBase>(reader.GetUInt32(BasicNaturalShowStepAssignment.AssignableObjectIdField), Zone.Fetch);
            }
            this.naturalShowAssignmentCommandType = (NaturalShowAssignmentCommandType)reader.GetByte(BasicNaturalShowStepAssignment.NaturalShowAssignmentCommandTypeField);
            // Kept as text and parsed lazily by ChildAssignmentCommandParameterList.
            this.assignmentCommandParameterData = reader.GetString(BasicNaturalShowStepAssignment.AssignmentCommandParameterField);
            this.MarkOld();
            this.SuppressEvent = false;
            Cache.GetCache().Add(this);
        }

        /// <summary>
        /// Parameters are saved as a string on this object, so there is nothing separate to delete.
        /// </summary>
        protected override void DeleteDescendants()
        {
            // Do nothing
        }

        internal override void WriteProperties(IWriter writer)
        {
            // The id is always written; the remaining columns are written only when not deleted.
            // Writing the parameters reads ChildAssignmentCommandParameterList, which parses the
            // raw data if it was never touched.
            writer.Write(DBConstants.NaturalShowStepAssignmentIdInputParameter, this.Id);
            if (!this.IsDeleted)
            {
                writer.Write(DBConstants.WhereUsedIdInputParameter, this.GetWhereUsedId());
                writer.Write(DBConstants.ParentIdInputParameter, this.BelridorParent.Id);
                writer.Write(DBConstants.NameInputParameter, this.Name);
                writer.Write(DBConstants.AssignableObjectIdInputParameter, this.AssignableObject.Id);
                writer.Write(DBConstants.AssignableObjectTypeInputParameter, (UInt16)this.AssignableObject.ObjectType);
                writer.Write(DBConstants.NaturalShowAssignmentCommandTypeInputParameter, (byte)this.NaturalShowAssignmentCommandType);
                writer.Write(DBConstants.NaturalShowStepAssignmentCommandParameterInputParameter, this.ChildAssignmentCommandParameterList.ToString());
            }
        }

        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // After pre-validation, a changed command type replaces the parameter set with the new
            // type's defaults; the change notification and dirty mark are raised whether or not
            // the value changed.
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);
            object old;
            switch (propertyName)
            {
                case "NaturalShowAssignmentCommandType":
                    old = this.naturalShowAssignmentCommandType;
                    if (naturalShowAssignmentCommandType != (NaturalShowAssignmentCommandType)propertyValue)
                    {
                        naturalShowAssignmentCommandType = (NaturalShowAssignmentCommandType)propertyValue;
                        SetNaturalShowCurveGuideCommandParameters(naturalShowAssignmentCommandType);
                    }
                    RaisePropertyChangeAndMarkDirty("NaturalShowAssignmentCommandType");
                    break;
                default:
                    old = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }
            return old;
        }

        private void AddParameterValuePropertyChangedHandler(AssignmentCommandParameterType parameterType, int parameterValue)
        {
            ProjectDomainObjectBase parameterValueObject = GetParameterValueObject(parameterType, parameterValue);

            if (parameterValueObject != null)
            {
                // Removing before adding keeps at most one subscription per object even when the
                // same parameter is set repeatedly, since removing an absent handler does nothing.
                parameterValueObject.PropertyChanged -= ParameterValue_PropertyChanged;
                parameterValueObject.PropertyChanged += ParameterValue_PropertyChanged;
            }
        }

        private void RemoveParameterValuePropertyChangedHandler(AssignmentCommandParameterType parameterType, int parameterValue)
        {
            ProjectDomainObjectBase parameterValueObject = GetParameterValueObject(parameterType, parameterValue);

            if (parameterValueObject != null)
            {
                parameterValueObject.PropertyChanged -= ParameterValue_PropertyChanged;
            }
        }


        /// <summary>
        /// Only NaturalShowCurveGuideId maps to an object. Int32.MinValue skips the fetch, and
        /// every other parameter type yields null, so both handlers then do nothing.
        /// </summary>
        private ProjectDomainObjectBase GetParameterValueObject(AssignmentCommandParameterType parameterType, Int32 parameterValue)
        {
            ProjectDomainObjectBase result = null;
            switch (parameterType)
            {
                case AssignmentCommandParameterType.NaturalShowCurveGuideId:
                    if (parameterValue != Int32.MinValue)
                    {
                        result = NaturalShowCurveGuide.Fetch((UInt32)parameterValue);
                    }
                    break;
            }
            return result;
        }

        private void ParameterValue_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // An IsDeleted change raised by a watched curve guide deletes this assignment.
            if (e.PropertyName == "IsDeleted" && sender is NaturalShowCurveGuide)
            {
                Delete();
            }
        }

        public event AssignmentCommandParameterChangedEventHandler AssignmentCommandParameterChanged
        {
            // These accessors forward to the parameter list, so subscribing builds the list and
            // parses any pending raw data.
            add { this.ChildAssignmentCommandParameterList.AssignmentCommandParameterChanged += value; }
            remove { this.ChildAssignmentCommandParameterList.AssignmentCommandParameterChanged -= value; }
        }

        public event EventHandler AssignmentCommandParameterListCleared
        {
            add { this.ChildAssignmentCommandParameterList.AssignmentCommandParameterListCleared += value; }
            remove { this.ChildAssignmentCommandParameterList.AssignmentCommandParameterListCleared -= value; }
        }

        public void SetAssignmentCommandParameter(AssignmentCommandParameterType parameterType, int parameterValue)
        {
            this.ChildAssignmentCommandParameterList.SetAssignmentCommandParameter(parameterType, parameterValue);
        }

        public AssignmentCommandParameter GetAssignmentCommandParameter(AssignmentCommandParameterType parameterType)
        {
            return this.ChildAssignmentCommandParameterList.GetAssignmentCommandParameter(parameterType);
        }

        public void RaiseAssignmentCommandPropertyChanged(AssignmentCommandParameter assignmentCommandParameter)
        {
            // Marks this assignment dirty before forwarding, since its parameters are persisted as
            // part of this object.
            this.MarkDirty(false);
            ((IAssignmentCommandParameterOwner)this.ChildAssignmentCommandParameterList).RaiseAssignmentCommandPropertyChanged(assignmentCommandParameter);
        }

        public void RaiseAssignmentCommandParameterListCleared()
        {
            ((IAssignmentCommandParameterOwner)this.ChildAssignmentCommandParameterList).RaiseAssignmentCommandParameterListCleared();
        }

        internal void SetNaturalShowCurveGuideCommandParameters(NaturalShowAssignmentCommandType naturalShowAssignmentCommandType)
        {
            // Clears first so parameters from the previous type do not survive, then applies each
            // default pair that NaturalShowDefaultValueProvider supplies for the given type.
            ChildAssignmentCommandParameterList.Clear();
            foreach (KeyValuePair<AssignmentCommandParameterType, int> parameter in NaturalShowDefaultValueProvider.NaturalShowAssignmentCommandParameters(naturalShowAssignmentCommandType))
            {
                SetAssignmentCommandParameter(parameter.Key, parameter.Value);
            }
        }
    }
}

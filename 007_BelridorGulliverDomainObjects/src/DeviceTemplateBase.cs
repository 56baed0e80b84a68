/*
 * Serves as the base for every device template. It owns the ITemplateParameters bag, which holds
 * the model, the warning flag and type-specific values, plus an optional extended-properties
 * record. Loading from a row sets the shared columns, passes the reader to
 * InitializeSpecificProperties for subclasses, calls MarkOld, adds the template to the cache and
 * builds its user list. Saving writes the Id and, unless the template is deleted, the shared
 * columns followed by WriteSpecificProperties. Matching compares the parameter bags, and deletion
 * unregisters the template and removes its extended record.
 */
using System;
using Belridor.Gulliver.DomainObjects.DeviceExtendedPropertiesData;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    // Base Class
    public class DeviceTemplateBase : DeviceTemplateReadOnly
    {
        #region Constructors

        /// <summary>
        /// Only the parameter bag is set here; no parent or user-defined flag is passed.
        /// </summary>
        internal DeviceTemplateBase(DeviceTemplateParameters templateParameters)
        {
            deviceTemplateParameters = templateParameters;
        }

        /// <summary>
        /// The parent and IsUserDefined come from the arguments. InitializeFromDatabase sets the
        /// name from the row when one is read.
        /// </summary>
        protected DeviceTemplateBase(ITemplateParameters templateParameters, ProjectDomainObjectBase belridorParent) : base("Temp", belridorParent, templateParameters.IsUserDefined)
        {
            deviceTemplateParameters = templateParameters;
        }

        #endregion

        #region Members

        /// <summary>
        /// Null until a subclass creates or fetches a record. DeleteDeviceExtendedProperties
        /// deletes the record and sets this back to null.
        /// </summary>
        internal DeviceExtendedProperties DeviceExtendedProperties
        {
            get { return deviceExtendedProperties; }

            set
            {
                if (deviceExtendedProperties != value)
                {
                    deviceExtendedProperties = value;
                }
            }
        }

        public ITemplateParameters DeviceTemplateParameters
        {
            get { return deviceTemplateParameters; }
        }

        /// <summary>
        /// Null means no warning choice is stored. It is saved as-is into the nullable ShowWarning
        /// column.
        /// </summary>
        public bool? ShowWarning
        {
            get
            {
                return DeviceTemplateParameters.GetProperty<bool?>(Parameter.ShowWarning);
            }
            set
            {
                DeviceTemplateParameters.SetProperty(Parameter.ShowWarning, value);
                OnPropertyChanged(nameof(ShowWarning));
            }
        }

        #endregion

        #region DomainObjectBase Overrides
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // The order matters: ModelInfo is set before InitializeSpecificProperties, because
            // subclasses such as ColorDeviceTemplate read it to pick a default colour.
            SuppressEvent = true;

            this.id = reader.GetNotNullUInt32("DeviceTemplateId");
            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            SetWhereUsed(whereUsedId);
            this.name = reader.GetString("Name");
            sortOrder = reader.GetNotNullInt32("SortOrder");
            IsUserDefined = reader.GetBool("IsUserDefined");
            // The parent is passed as a ReferenceLazyLoad built from ParentId and Project.Fetch,
            // not as a loaded object.
            SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentId"), Project.Fetch));
            DeviceTemplateParameters.SetProperty(Parameter.ModelInfo, ModelInfoController.GetController().GetModelInfo(reader.GetNotNullUInt32("ModelInfoID")));
            DeviceTemplateParameters.SetProperty(Parameter.ShowWarning, reader.GetNullableBool("ShowWarning"));
            InitializeSpecificProperties(reader);
            MarkOld();
            SuppressEvent = false;
            // The template is cached and its user list is built only after every property is read
            // and SuppressEvent is cleared.
            Cache.GetCache().Add(this);
            CreateTemplateUserList();
        }
        #endregion

        #region Functions

        internal override bool Match(ITemplateParameters templateParametersToMatch)
        {
            // Two templates match when their parameter bags are equal, so matching depends
            // entirely on the parameters' Equals.
            return (deviceTemplateParameters.Equals(templateParametersToMatch));
        }

        internal static DeviceTemplateBase CreateTemplate(ITemplateParameters deviceParameters, ProjectDomainObjectBase belridorParent)
        {
            return new DeviceTemplateBase(deviceParameters, belridorParent);
        }

        
        public override T GetProperty<T>(string propertyName)
        {
            return deviceTemplateParameters.GetProperty<T>(propertyName);
        }

        
        /// <summary>
        /// Builds a new DeviceTemplateParameters from the current ones and sets one property on the
        /// new instance. The cast requires the bag to be a DeviceTemplateParameters.
        /// </summary>
        public override ITemplateParameters GetParameters(string propertyName, object value)
        {
            DeviceTemplateParameters deviceTemplateParameters = new DeviceTemplateParameters((DeviceTemplateParameters)DeviceTemplateParameters);
            ((ITemplateParameters)deviceTemplateParameters).SetProperty(propertyName, value);
            return deviceTemplateParameters;
        }

        
        public override ITemplateParameters GetParameters()
        {
            return new DeviceTemplateParameters((DeviceTemplateParameters)DeviceTemplateParameters);
        }

        protected override void DeleteDescendants()
        {
        }

        protected override void DeleteInternal()
        {
            // Steps run in order: the template is unregistered from the factory, its extended
            // record is deleted, then base deletion runs.
            DeviceTemplateFactory.Instance.Unregister(this);
            DeleteDeviceExtendedProperties();
            base.DeleteInternal();
        }

        internal override void WriteProperties(IWriter writer)
        {
            // The Id is written even for a deleted template; all other columns are written only
            // for a live one.
            writer.Write("Id", base.Id);
            if (!base.IsDeleted)
            {
                writer.Write("WhereUsedId", GetWhereUsedId());
                writer.Write("ObjectType", (ushort)ObjectType);
                writer.Write("ParentId", BelridorParent.Id);
                writer.Write("ParentType", (ushort)BelridorParent.ObjectType);
                writer.Write("Name", Name);
                writer.Write("IsUserDefined", IsUserDefined);
                writer.Write("SortOrder", (int?)SortOrder);
                // ModelInfo must be set before a write, because its Id is read with no null check.
                writer.Write("ModelInfoId", DeviceTemplateParameters.GetProperty<ModelInfo>(Parameter.ModelInfo).Id);
                writer.Write("ShowWarning", DeviceTemplateParameters.GetProperty<bool?>(Parameter.ShowWarning));
                WriteSpecificProperties(writer);
            }
        }

        public override void CompileProcessorsToTransferTo()
        {
            ObjectToProcessorMap.Add(Id);
        }

        protected virtual void InitializeSpecificProperties(IBelridorDataReader reader) { }

        /// <summary>
        /// The default for templates with no type-specific data. Number and flag columns are
        /// written as null, and the text columns as empty strings.
        /// </summary>
        protected virtual void WriteSpecificProperties(IWriter writer)
        {
            int? value = null;
            bool? valueBool = null;
            string valueString = string.Empty;

            writer.Write("ColorInfoId", value);
            writer.Write("PowerPanelModelSolutionId", value);
            writer.Write("HardwareModelSolutionId", value);
            writer.Write("PowerSupplyModelInfoId", value);
            writer.Write("ShadeGroupCount", value);
            writer.Write("UseLensMaskingKit", valueBool);
            writer.Write("UseRecessedMountingBracket", valueBool);
            writer.Write("RequiresTranslucentLid", valueBool);
            writer.Write("RequiresPicoPedestal", valueBool);
            writer.Write("RequiresReplacementKey", valueBool);
            writer.Write("RequiresBackBox", valueBool);
            writer.Write("RequiresThirdPartySwitch", valueBool);
            writer.Write("ModelNumber", valueString);
            writer.Write("Description", valueString);
            writer.Write("CustomControlData", valueString);
        }

        protected void DeleteDeviceExtendedProperties()
        {
            // Does nothing when no record exists. After a delete the field is cleared, so a second
            // call also does nothing.
            if (deviceExtendedProperties != null)
            {
                deviceExtendedProperties.Delete();
                deviceExtendedProperties = null;
            }
        }
        #endregion

        //private members
        private readonly ITemplateParameters deviceTemplateParameters;
        private DeviceExtendedProperties deviceExtendedProperties;
    }
}

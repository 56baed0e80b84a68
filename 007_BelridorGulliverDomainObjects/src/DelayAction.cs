/*
 * Models a timed delay in a trigger's action list, holding one delay time saved in the DelayTime
 * column of the action row. Setting DelayTime goes through SetProperty into SetPropertyInternal,
 * which pre-validates, stores the value and raises a change notice. Loading fills the same field
 * with events suppressed and then caches the object. Other action types write a zero delay through
 * WriteNullProperties, so the shared row always has the column set.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using Belridor.Gulliver.DomainObjects.BusinessRules;

    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.CachingFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
    using Belridor.PCDesigner.DatabaseAccessServices;

    using System;
    using Belridor.Gulliver.Infrastructure.Configuration;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;

    public class DelayAction : ActionBase
    {
        static DelayAction()
        {
            // Registers a range rule on DelayTime with bounds 0 and 14400 and the given message
            // key.
            RangeValidationRules<uint>.Create(typeof (DelayAction), DELAYTIME, (I18NStringKey)9903, 0, 14400);
        }

        #region STATIC DATA MEMBERS
        private const string DELAY_ACTION_NAME = "DelayAction";
        private const string DELAYTIME = "DelayTime";
        #endregion

        #region INSTANCE DATA MEMBERS

        /// <summary>
        /// Backing value for DelayTime. It is zero until set or loaded.
        /// </summary>
        private uint delayTime;

        #endregion

        #region CONSTRUCTORS

        // This is for sub classing
        internal DelayAction()
        {
            // Sets only the object type. The fields are filled later by InitializeFromDatabase.
            ObjectType = ObjectType.DelayAction;
        }

        private DelayAction(Trigger belridorParent)
            : base(
            DELAY_ACTION_NAME,
            belridorParent,
            ObjectType.DelayAction )
        {}

        private DelayAction(Trigger belridorParent, uint delayTime)
            : base(DELAY_ACTION_NAME, belridorParent, ObjectType.DelayAction)
        {
            // The initial delay is assigned directly, bypassing SetProperty, so no pre-validation
            // or change notice happens for it.
            this.delayTime = delayTime;
        }

        #endregion

        #region DOMAIN OBJECT PROPERTIES


        public uint DelayTime
        {
            get { return delayTime; }
            // The setter routes through SetProperty under the DelayTime name, which reaches
            // SetPropertyInternal below.
            set { SetProperty(DELAYTIME, value); }
        }

        #endregion

        #region METHODS

        internal static DelayAction Create(Trigger belridorParent, uint delayTime)
        {
            return new DelayAction(belridorParent, delayTime);
        }

        public override void CompileProcessorsToTransferTo()
        {
            AdvancedConditionalProgrammingModel advancedConditionalProgrammingModel = (AdvancedConditionalProgrammingModel) GetAncestorObject(ObjectType.AdvancedConditionalProgrammingModel);
            var processorsToTransferToIds = advancedConditionalProgrammingModel.ProcessorsToTransferToIds;
            var masterProcessorId = advancedConditionalProgrammingModel.MasterProcessorId;
            
            // The delay is mapped to the model's processors and master processor only when
            // processors are listed, a master exists and the product is not RadioRa. Otherwise
            // only its id is registered.
            if (processorsToTransferToIds.Count > 0 && masterProcessorId != null && !GulliverConfiguration.Instance.ProductType.IsRadioRaProduct())
            {
                ObjectToProcessorMap.Add(this, processorsToTransferToIds, masterProcessorId);
            }
            else
            {
                ObjectToProcessorMap.Add(this.Id);
            }
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            SuppressEvent = true;

            // ActionID must be present in the row, since Value on an empty nullable throws.
            id = reader.GetUInt32("ActionID").Value;
            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");

            this.templateID = reader.GetUInt32("TemplateID");
            this.templateUsedID = reader.GetUInt32("TemplateUsedID");
            this.templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            this.templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");

            SetWhereUsed(whereUsedId);
            this.databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
            this.sortOrder = reader.GetNotNullInt32("SortOrder");
            SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentID"), Trigger.Fetch));

            // A null DelayTime column leaves the field at zero.
            if (reader.GetUInt32(DELAYTIME).HasValue)
                this.delayTime = reader.GetUInt32(DELAYTIME).Value;
            this.name = DELAY_ACTION_NAME;

            this.MarkOld();

            SuppressEvent = false;

            Cache.GetCache().Add(this);
        }

        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Pre-validation runs for every property name, including names passed on to the base
            // class.
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);

            object returnValue;

            if (propertyName == DELAYTIME)
            {
				// The previous value is returned to the caller whether or not it changes.
				returnValue = this.delayTime;
                uint newValue = Convert.ToUInt32(propertyValue);

                // Setting the same value is a no-op, so setting 30 when the delay is already 30
                // raises no notice and leaves the object clean.
                if (this.delayTime != newValue)
                {
                    this.delayTime = newValue;
                    RaisePropertyChangeAndMarkDirty(DELAYTIME);
                }
            }
            else
            {
                returnValue = base.SetPropertyInternal(propertyName, propertyValue);
            }

            return returnValue;
        }

        protected override void WriteSpecificProperties(IWriter writer)
        {
            // Writes the real delay plus null execution columns, filling every column of the
            // shared action row.
            writer.Write(DELAYTIME, this.delayTime);
            ExecutionAction.WriteNullProperties(writer);
        }

        internal static void WriteNullProperties(IWriter writer)
        {
            // Zero is written as the delay column's null value by the other action types.
            writer.Write(DELAYTIME, 0u);
        }

        protected override DomainObjectBase CloneInternal(DomainObjectBase parent)
        {
            if (parent.ObjectType != ObjectType.UserDefinedTrigger)
            {
                throw new NotImplementedException("Cannot create clone  for " + GetType() + "parent" + parent.GetType() + ".");
            }

            // The clone is created through the parent trigger with the same delay, which is the
            // only property carried over.
            return ((Trigger) parent).AddNewDelayAction(this.DelayTime);
        }

        internal override void CloneAssociations()
        {
            // A delay has no associations to clone.
            return;
        }

        #endregion
    }
}

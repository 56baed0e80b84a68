/*
 * Abstract base for the nodes of a condition tree: plain conditions, range-based conditions and
 * relationships. A fetch checks pending deletions first, then the cache, then the sel_Evaluation
 * query, and picks the concrete class from the row's ObjectType. The shared EvaluationOperator is
 * set through SetPropertyInternal, and WriteProperties writes the common columns before each
 * subclass writes its own. CreateEvaluation chooses the concrete type from the default operator of
 * the leaf condition wrapper.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.CachingFramework;
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
    using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
    using Belridor.Gulliver.Infrastructure.Configuration;
    using Belridor.Gulliver.Infrastructure.ExceptionFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;

    using Belridor.PCDesigner.DatabaseAccessServices;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    public abstract class EvaluationBase : ProjectDomainObjectBase
    {
        #region CONSTANTS

        /// <summary>
        /// Serves as both the change notice key and the column name for the operator.
        /// </summary>
        protected const string EVALUATION_OPERATOR_NAME = "EvaluationOperator";
        
        private const int PARENT_TYPE_NOT_VALID_ERROR = 7062;

        private const int PARENT_IS_INVALID_ERROR = 927;

        private const int NULL_PARAMETER_ERROR = 722;

        protected const int ERROR_MESSAGE_STRING_ID = 20618;

        #endregion

        #region FIELDS

        /// <summary>
        /// Saved as a byte column by WriteProperties.
        /// </summary>
        protected EvaluationOperator evaluationOperator;

        #endregion

        #region CONSTRUCTORS

        protected EvaluationBase()
		{
			ObjectType = ObjectType.EvaluationBase;
        }

        protected EvaluationBase(string name, ProjectDomainObjectBase belridorParent, ObjectType objectType)
            : base(objectType, name, belridorParent)
        {
		}

		#endregion

        #region DONAMIN OBJECT PROPERTIES

        public EvaluationOperator EvaluationOperator
        {
            get { return this.evaluationOperator; }
            set { this.SetProperty(EVALUATION_OPERATOR_NAME, value); }
        }

        /// <summary>
        /// Built on first use. AvailableEvaluationTypes hands out a read-only wrapper on each call,
        /// so callers cannot change the list.
        /// </summary>
        private static List<ObjectType> evaluationBaseTypes;

        public static ReadOnlyCollection<ObjectType> AvailableEvaluationTypes
        {
            get
            {
                if (evaluationBaseTypes == null)
                {
                    evaluationBaseTypes = new List<ObjectType>();
                    evaluationBaseTypes.Add(ObjectType.Condition);
                    evaluationBaseTypes.Add(ObjectType.Relationship);
                    evaluationBaseTypes.Add(ObjectType.RangeBasedCondition);
                }

                return evaluationBaseTypes.AsReadOnly();
            }
        }
        #endregion

        #region METHODS
        private static EvaluationBase FetchInternal(uint id, IBelridorDataReader reader)
        {
            // The same three types form the key set for both the deletion check and the cache
            // lookup.
            ObjectType[] evaluationBaseTypes = new ObjectType[] 
            {
                ObjectType.Condition, ObjectType.Relationship, ObjectType.RangeBasedCondition
            };            

            // An id pending deletion is treated as absent and yields null, even if it is still
            // cached or stored.
            if (DeleteManager.IsContained(evaluationBaseTypes, id))
                return null;

            // A cache hit returns the existing instance, so each id maps to a single object.
            EvaluationBase evaluationBase = (EvaluationBase)Cache.GetCache().Get(evaluationBaseTypes, id);

            if (evaluationBase == null)
            {
                // Without a reader, the row is queried by id, and evaluationBase stays null if no
                // row comes back. With a reader, its current row is used as it stands.
                if (reader == null)
                {
                    using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_Evaluation"))
                    {
                        dbProvider.Add("@InpEvaluationID", id);
                        reader = dbProvider.ExecuteReader();

                        if (reader.Read())
                        {
                            evaluationBase = FetchEvaluation(reader);
                        }
                    }
                }
                else
                {
                    evaluationBase = FetchEvaluation(reader);
                }
            }

            // Cached and newly loaded objects both pass through ValidateAndReturn.
            return ValidateAndReturn(evaluationBase);
        }

        private static EvaluationBase FetchEvaluation(IBelridorDataReader reader)
        {
            EvaluationBase evaluationBase;

            // The ObjectType column, read as a byte, picks the concrete class. Any other type
            // throws an invalid-argument exception.
            switch ((ObjectType)reader.GetByte("ObjectType"))
            {
                case ObjectType.Condition:
                   evaluationBase = new Condition();
                   break;
                case ObjectType.Relationship:
                   evaluationBase = new Relationship();
                   break;
                case ObjectType.RangeBasedCondition:
                   evaluationBase = new RangeBasedCondition();
                    break;
                default:
                    throw new BelridorInvalidArgumentException((I18NStringKey)PARENT_TYPE_NOT_VALID_ERROR);
            }

            // The subclass fills its own fields from the same row.
            evaluationBase.InitializeFromDatabase(reader);
            return evaluationBase;
        }

        internal static EvaluationBase CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // The id is taken from the EvaluationID column of the current row, so during bulk
            // loading a cached object is reused rather than rebuilt.
            return FetchInternal((uint)reader.GetUInt32("EvaluationID"), reader);
        }

        public static EvaluationBase Fetch(uint id)
        {
            return FetchInternal(id, null);
        }
        protected override void SetParent(ObjectType parentObjectType, uint? parentID)
        {
            switch (parentObjectType)
            {
                case ObjectType.ConditionalAction:
                    // A ConditionalAction parent is resolved through ActionBase.Fetch and a
                    // Relationship parent through EvaluationBase.Fetch, which lets conditions nest
                    // under relationships. Any other parent type throws.
                    this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, ActionBase.Fetch));
                    break;
                case ObjectType.Relationship:
                    this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, EvaluationBase.Fetch));
                    break;
                default:
                    throw new BelridorInvalidArgumentException((I18NStringKey)PARENT_IS_INVALID_ERROR, parentObjectType, this.ObjectType);
            }
        }

        public override void CompileProcessorsToTransferTo()
        {
            // RadioRa products register only the id. Other products use the base class mapping.
            if (GulliverConfiguration.Instance.ProductType.IsRadioRaProduct())
            {
                ObjectToProcessorMap.Add(this.Id);
            }
            else
            {
                base.CompileProcessorsToTransferTo();
            }
        }

        internal override void SetTemplateIDBasedOnParent()
        {
            // The parent is updated before this object, so the base call sees the parent's current
            // template values.
            BelridorParent.SetTemplateIDBasedOnParent();
            base.SetTemplateIDBasedOnParent();
        }

        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException((I18NStringKey)NULL_PARAMETER_ERROR, "reader");
            }

            // The outer loop walks every result set and the inner loop every row, so a batched
            // result loads completely. Ids already cached are kept instead of reloaded.
            do
            {
                while (reader.Read())
                {
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            } while (reader.NextResult());
        }

        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);

            object returnValue;

            // The value is cast to EvaluationOperator. Setting an equal operator changes nothing,
            // and the previous operator is returned either way.
            if (propertyName == EVALUATION_OPERATOR_NAME)
            {
                returnValue = this.evaluationOperator;
                if (this.evaluationOperator != (EvaluationOperator)propertyValue)
                {
                    this.evaluationOperator = (EvaluationOperator)propertyValue;
                    RaisePropertyChangeAndMarkDirty(EVALUATION_OPERATOR_NAME);
                }
            }
            else
            {
                returnValue = base.SetPropertyInternal(propertyName, propertyValue);
            }

            return returnValue;
        }

        internal override void WriteProperties(IWriter writer)
        {
            // Id is written even for deleted objects. The remaining columns are written only while
            // the object is not deleted.
            writer.Write("Id", this.Id);

            if (!this.IsDeleted)
            {
                writer.Write("WhereUsedId", this.GetWhereUsedId());

                // Template ids are refreshed from the parent just before they are written, so the
                // saved values match the current parent.
                this.SetTemplateIDBasedOnParent();
                writer.Write("TemplateID", this.TemplateID);
                writer.Write("TemplateUsedID", this.TemplateUsedID);
                writer.Write("TemplateReferenceID", this.TemplateReferenceID);
                writer.Write("TemplateInstanceNumber", this.TemplateInstanceNumber);

                writer.Write("ObjectType", (ushort)this.ObjectType);

                // Design revision is always written as 1.
                ushort designRevision = 1;
                writer.Write("DesignRevision", designRevision);
                writer.Write("DatabaseRevision", this.DatabaseRevision);

                // Parent id and parent type are written together, and they are the pair SetParent
                // uses to choose how the parent is fetched.
                writer.Write("ParentId", this.BelridorParent.Id);
                writer.Write("ParentType", (ushort)this.BelridorParent.ObjectType);
                writer.Write("SortOrder", this.SortOrder);

                writer.Write(EVALUATION_OPERATOR_NAME, (byte)this.EvaluationOperator);

                this.WriteSpecificProperties(writer);
            }
        }


        public abstract void WriteSpecificProperties(IWriter writer);


        internal static EvaluationBase CreateEvaluation(ProjectDomainObjectBase belridorParent, ConditionObjectWrapper conditionObjectWrapper)
        {
            // The leaf wrapper's default operator picks the type. For example, IsNotFrom gives a
            // RangeBasedCondition, Nor gives a Relationship (built without the wrapper), and any
            // other operator gives a Condition.
            EvaluationOperator evaluationOperator = ConditionType.GetLeafConditionObjectWrapper(conditionObjectWrapper).GetDefaultEvaluationOperator();
            EvaluationBase evaluationBase = null;

            if (evaluationOperator.IsRangeBased())
            {
                evaluationBase = RangeBasedCondition.Create(belridorParent, conditionObjectWrapper);
            }
            else if (evaluationOperator.IsRelationShip())
            {
                evaluationBase = Relationship.Create(belridorParent);
            }
            else
            {
                evaluationBase = Condition.Create(belridorParent, conditionObjectWrapper);
            }

            return evaluationBase;
        }

        /// <summary>
        /// Each subclass defines how a new condition is added under it with the given operator.
        /// </summary>
        public abstract EvaluationBase AddNewCondition(EvaluationOperator evaluationOperator, ConditionObjectWrapper conditionObjectWrapper);

        #endregion
    }
}

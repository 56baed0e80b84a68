/*
 * Serves as the base for domain objects that act as conditions. Before a condition is deleted, it
 * loads every evaluation that refers to that condition from the database. It also reports whether
 * the condition can be integrated. It gives subclasses default hooks for their BACnet group type
 * and for runtime operand values, and these hooks can be overridden.
 */
using System.Diagnostics.CodeAnalysis;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using System;

namespace Belridor.Gulliver.DomainObjects
{
    public abstract class ConditionDomainObjectBase : ProjectDomainObjectBase, IConditionObject
    {
        #region Constructor

        public ConditionDomainObjectBase()
            : base()
        {
            // no op
        }

        public ConditionDomainObjectBase(ObjectType objectType, string name, ProjectDomainObjectBase parent)
            : base(objectType, name, parent)
        {
            // no op
        }
        #endregion

        #region Protected Properties
        /// <summary>
        /// False only when the parent is a ControlStationDevice whose IsHWQSPalladiomThermostat is
        /// true. Any other parent, including a null one, gives true.
        /// </summary>
        internal virtual bool IsIntegrable //Virtual for SC
        {
            get
            {
                bool isIntegrable = true;
                if (BelridorParent is ControlStationDevice cs && cs.IsHWQSPalladiomThermostat)
                {
                    isIntegrable = false;
                }

                return isIntegrable;
            }
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Defaults to the object's own type; subclasses can override it to report a different one.
        /// </summary>
        public virtual ObjectType BacnetGroupObjectType => ObjectType;

        #endregion

        #region Protected Methods

        protected override void DeleteInternal()
        {
            // Evaluations are loaded first, so they are in memory by the time the base delete
            // runs.
            LoadAllConditions();

            base.DeleteInternal();
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Skipped for new objects, which have no stored rows, and when the cache already reports
        /// all evaluations loaded. Otherwise each evaluation tied to this condition's id is fetched
        /// by id. The returned objects are not kept here, so the call matters only for the loading
        /// it causes.
        /// </summary>
        public void LoadAllConditions()
        {
            if (!IsNew)
            {
                if (!Cache.GetCache().AreAllObjectsLoaded(ObjectType.Evaluation))
                {
                    using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_EvaluationForObject"))
                    {
                        dbProvider.Add("@InpConditionObjectID", Id);
                        IBelridorDataReader dataReader = dbProvider.ExecuteReader();
                        while (dataReader.Read())
                        {
                            EvaluationBase.Fetch(dataReader.GetNotNullUInt32("EvaluationID"));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Default for conditions without runtime operands: it always throws, naming the property,
        /// the condition type and the object type. Subclasses that support a property override it.
        /// </summary>
        public virtual ConditionOperandValueBase GetConditionOperandValue(RuntimePropertyNumberEnum propertyEnum, ConditionType conditionType)
        {
            throw new NotImplementedException($"{propertyEnum.ToString()} for {conditionType.ToString()} is not supported for {ObjectType.ToString()}");
        }
        #endregion
    }
}

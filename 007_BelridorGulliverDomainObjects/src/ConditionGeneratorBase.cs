/*
 * Shared base for the singleton condition generators. Each subclass passes its ConditionType to
 * the protected constructor and overrides Generate to list the objects a rule can test for that
 * kind. RootArea gives subclasses the area tree to search, and it is resolved from the fetched
 * project on every access.
 */
using System.Collections.Generic;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.DomainObjects.Interfaces;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Base class for all condition generators
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public abstract class ConditionGeneratorBase<T> : Singleton<T>, IConditionGenerator where T : Singleton<T>
    {
        /// <summary>
        /// the Condition Type associated with this condition generator
        /// </summary>
        public ConditionType ConditionType
        {
            get;
            private set;
        }

        /// <summary>
        /// generate a list of conditions associated with the ConditionType. May need to base the generation on a particular
        /// object stored in item.
        /// </summary>
        /// <param name="item">the ConditionObjectWrapper that was selected, Null if nothing selected</param>
        /// <returns></returns>
        public virtual List<ConditionObjectWrapper> Generate(object item)
        {
            // An empty list, not null, so callers such as GetItems can chain OfType and ToList
            // safely; a subclass falls back to this when it has nothing to offer for a selection.
            return new List<ConditionObjectWrapper> ();
        }

        protected ConditionGeneratorBase (ConditionType conditionType)
        {
            // Set only here; for example ContactClosureInputGenerator passes ConditionType.CCI.
            ConditionType = conditionType;
        }

        /// <summary>
        /// Root area of a Domain if we are dealing with a Domain Based hierarchy or RootArea of a Processor System
        /// if we are dealing with Processor System based hierarchy.
        /// </summary>
        protected Area RootArea
        {
            get {
                return RootAreaParent.RootArea;
            }
        }
        /// <summary>
        /// Returns RootAreaParent of Active Project set.
        /// </summary>
        protected IRootAreaParent RootAreaParent
        {
            get
            {
                IRootAreaParent rootAreaParent = null;
                // Evaluated on each access, not cached. Only the first domain is used, and under a
                // processor-system hierarchy only that domain's first processor system.
                if (GulliverConfiguration.Instance.ProductType.IsProcessorSystemBasedHierarchy())
                {
                    rootAreaParent = Project.Fetch().GetDomains()[0].GetChildProcessorSystems()[0];
                }
                else
                {
                    rootAreaParent = Project.Fetch().GetDomains()[0];
                }
                return rootAreaParent;
            }
        }
    }
}

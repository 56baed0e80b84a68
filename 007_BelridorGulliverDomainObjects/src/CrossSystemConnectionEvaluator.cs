/*
 * Runs the cross-system connection business rules over every device, leaf area, project and system
 * variable, and collects the objects whose validation reports broken rules. Evaluate first clears
 * the previous results. For projects with more than one processor system it then saves the
 * project, switches the cache to strong references, loads every object of the visited types,
 * validates each one, and finally updates the cache and resets its ForceStrongReferencesOnAdd
 * setting. Rule selection depends on the evaluation type stored for the run, so warning and error
 * passes use separate rule sets. Results stay readable through DomainObjectsWithAuditErrors until
 * the next Evaluate call.
 */
using Belridor.Gulliver.DomainObjects.CacheLoader;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.DomainObjects
{
    public class CrossSystemConnectionEvaluator : ICrossConnectionEvaluator
    {
        /// <summary>
        /// Refilled on each Evaluate call; a validated object with broken rules that does not
        /// derive from ProjectDomainObjectBase makes the cast when adding throw
        /// InvalidCastException.
        /// </summary>
        private readonly List<ProjectDomainObjectBase> domainObjectsWithAuditErrors = new List<ProjectDomainObjectBase>();

        private bool isForceStrongReferencesOnAddFlagSet;
        private CrossSystemEvaluationType crossSystemEvaluationType;

        public ReadOnlyCollection<ProjectDomainObjectBase> DomainObjectsWithAuditErrors
        {
            get
            {
                // AsReadOnly returns a wrapper over the live list, so a collection taken earlier
                // also shows the results of a later Evaluate call, including its clear.
                return domainObjectsWithAuditErrors.AsReadOnly();
            }
        }

        /// <summary>Evaluates the specified evaluation type.</summary>
        public void Evaluate(CrossSystemEvaluationType evaluationType)
        {
            domainObjectsWithAuditErrors.Clear();
            crossSystemEvaluationType = evaluationType;

            // With zero or one processor system nothing is evaluated, and the list stays empty
            // after the clear above.
            if (Project.Fetch().AllProcessorSystems.Count > 1)
            {
                PrepareEvaluator();
                EvaluateAllObjects();
                FinalizeEvaluator();
            }
        }

        /// <summary>Prepares the cache for evaluation.</summary>
        private void PrepareEvaluator()
        {
            isForceStrongReferencesOnAddFlagSet = false;
            // The project is saved and the processor-to-system map reset before any object is
            // loaded, so the rules run against a saved project and a fresh map.
            Project.SaveProject(false, false);

            ProcessorToSystemMap.Instance.Reset();
            // Strong references are switched on only when they were off;
            // isForceStrongReferencesOnAddFlagSet records whether this run changed the setting.
            if (!Cache.GetCache().ForceStrongReferencesOnAdd)
            {
                Cache.GetCache().ForceStrongReferencesOnAdd = true;
                isForceStrongReferencesOnAddFlagSet = true;
            }

            // Objects already cached are turned strong as well, so they are held against garbage
            // collection for the whole evaluation along with those loaded next.
            Cache.GetCache().MoveAllWeakRefsToStrongRefs();
        }

        /// <summary>Evaluates all objects.</summary>
        private void EvaluateAllObjects()
        {
            List<ObjectType> visitedObjectTypes = GetVisitedObjectTypes();
            foreach (ObjectType objectType in visitedObjectTypes)
            {
                // All four types are loaded into the cache before the first visit, so visiting
                // never interleaves with loading.
                CacheLoader.CacheLoader.GetAllObjectsOfType(objectType);
            }

            foreach (ObjectType objectType in visitedObjectTypes)
            {
                Visit(objectType);
            }
        }

        /// <summary>Visits the visitor using the specified object.</summary>
        private void Visit(ObjectType objectType)
        {
            // Non-leaf areas are skipped; every other cached object of the type is validated.
            CacheManager.GetAll(objectType).ForEach(domainObject =>
                                                    {
                                                        /*Area domain object is visited only if it is leaf*/
                                                        if (domainObject is Area areaObj)
                                                        {
                                                            if (areaObj.IsLeaf)
                                                            {
                                                                Evaluate(domainObject);
                                                            }
                                                        }
                                                        else
                                                        {
                                                            Evaluate(domainObject);
                                                        }
                                                    });
        }

        private void Evaluate(IDomainObject domainObject)
        {
            // ShouldIncludeBusinessRule is passed as the filter, so only cross-system rules
            // matching the current evaluation type run.
            BusinessRuleManager.GetInstance().ValidateCrossSystemConnectionRules(domainObject, ShouldIncludeBusinessRule);

            // An object with no validation state counts as having no broken rules.
            if (domainObject.ValidationState?.HasBrokenRules ?? false)
            {
                domainObjectsWithAuditErrors.Add((ProjectDomainObjectBase)domainObject);
            }
        }

        /// <summary>Finalizes this instance.</summary>
        private void FinalizeEvaluator()
        {
            Cache.GetCache().Update();
            Cache.GetCache().ForceStrongReferencesOnAdd = !isForceStrongReferencesOnAddFlagSet;
        }

        private static List<ObjectType> GetVisitedObjectTypes()
        {
            // This order is both the loading order and the visiting order: devices, areas, the
            // project, then system variables.
            return [
                ObjectType.DomainDevice,
                ObjectType.Area,
                ObjectType.Project,
                ObjectType.Variable
            ];
        }

        private bool ShouldIncludeBusinessRule(IBusinessRule businessRules)
        {
            PostValidationBusinessRuleBase businessRule = businessRules as PostValidationBusinessRuleBase;

            // Warning selects rules flagged as cross-system warning rules and Error those flagged
            // as error rules; any other evaluation type includes no rule.
            return crossSystemEvaluationType switch
            {
                CrossSystemEvaluationType.Warning => businessRule!.IsCrossSystemConnectionValidationWarningRule,
                CrossSystemEvaluationType.Error => businessRule!.IsCrossSystemConnectionValidationErrorRule,
                _ => false,
            };
        }
    }
}

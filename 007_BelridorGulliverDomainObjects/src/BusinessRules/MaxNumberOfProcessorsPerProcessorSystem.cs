/*
 * Written for the build from its callers (Area, Enclosure and GraphicalSheet register it; the first commit declares it
 * nowhere): refuses an add, model change, move or paste that would leave the processor system more processors than its
 * MaximumProcessorsAllowed. It counts the way Area.AssignAllProcessorsOfEnclosure assigns: only when processors are
 * assigned on their own (the product auto-assigns, or the domain holds a single processor system), into its first system.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Maximum number of processors that a processor system holds.
    /// </summary>
    internal class MaxNumberOfProcessorsPerProcessorSystem : PreValidationBusinessRuleBase
    {
        private MaxNumberOfProcessorsPerProcessorSystem(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
        }

        /// <summary>
        /// Creates the rule for a command on a domain object type.
        /// </summary>
        public static MaxNumberOfProcessorsPerProcessorSystem Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new MaxNumberOfProcessorsPerProcessorSystem(commandType, domainObjectType, errorMessageStringKey);
        }

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            ProjectDomainObjectBase owner = target as ProjectDomainObjectBase;
            int incoming = 0;
            int leaving = 0;
            if (command is AddNewAreaChildCommand addAreaChild)
            {
                incoming = GetProcessorCount(addAreaChild.ModelInfo);
            }
            else if (command is AddNewGraphicalObjectAndAssociatedDomainObjectCommand addGraphical)
            {
                owner = addGraphical.ParentObject ?? owner;
                incoming = addGraphical.ChildObjectType == ObjectType.GraphicalEnclosure ? GetProcessorCount(addGraphical.ModelInfo) : 0;
            }
            else if (command is AddNewEnclosureChildCommand addEnclosureChild)
            {
                incoming = GetProcessorCount(addEnclosureChild.ModelInfo);
            }
            else if (command is ChangeModelInfoCommand changeModel)
            {
                owner = changeModel.Enclosure ?? owner;
                incoming = GetProcessorCount(changeModel.NewModelInfo);
                leaving = changeModel.Enclosure?.ObservableProcessors.Count ?? 0;
            }
            else if (command is ReplaceCanvasChildItemCommand replace)
            {
                owner = replace.ParentObject ?? owner;
                incoming = GetProcessorCount(replace.Template?.ModelInfo);
                leaving = GetProcessorCount(replace.ModelInfoToBeReplaced);
            }
            else if (command is PasteCommand paste)
            {
                // A pasted copy is new, so all its processors arrive.
                incoming = GetEnclosures(paste.Source).Sum(enclosure => enclosure.ObservableProcessors.Count);
            }
            else
            {
                DomainObjectBase child = (command as MoveChildCommand)?.Child ?? (command as MoveBeforeOrAfterChildCommand)?.Child ?? (command as MoveGraphicalShapeCommand)?.Child;
                ProcessorSystem system = GetProcessorSystem(owner);
                if (system != null)
                {
                    incoming = GetEnclosures(child).SelectMany(enclosure => enclosure.ObservableProcessors).Count(processor => processor.ProcessorSystemAssignedTo != system);
                }
            }

            if (incoming <= leaving)
            {
                return true;
            }
            ProcessorSystem processorSystem = GetProcessorSystem(owner);
            return processorSystem == null || processorSystem.GetAssignedProcessors().Count - leaving + incoming <= processorSystem.MaximumProcessorsAllowed;
        }

        /// <summary>
        /// The system new processors go to, or null where they are not assigned on their own.
        /// </summary>
        private static ProcessorSystem GetProcessorSystem(ProjectDomainObjectBase owner)
        {
            ReadOnlyCollection<ProcessorSystem> processorSystems = owner?.Domain?.GetChildProcessorSystems();
            if (processorSystems == null || processorSystems.Count == 0)
            {
                return null;
            }
            return GulliverConfiguration.Instance.ProductType.CanAutoAssignProcessor() || processorSystems.Count == 1 ? processorSystems[0] : null;
        }

        /// <summary>
        /// Processors a model brings: its contained processors, or one when the model itself is a processor.
        /// </summary>
        private static int GetProcessorCount(ModelInfo modelInfo)
        {
            if (modelInfo == null)
            {
                return 0;
            }
            int contained = modelInfo.ContainedModelInfoList.Count(contained => contained.HeldModelInfo.EnclosureInfo is not null && contained.HeldModelInfo.EnclosureInfo.EnclosureType.IsProcessor());
            if (contained > 0)
            {
                return contained;
            }
            return modelInfo.EnclosureInfo is not null && modelInfo.EnclosureInfo.EnclosureType.IsProcessor() ? 1 : 0;
        }

        private static IEnumerable<Enclosure> GetEnclosures(DomainObjectBase item)
        {
            if (item is GraphicalEnclosure graphicalEnclosure)
            {
                item = graphicalEnclosure.AssociatedDomainObject;
            }
            if (item is Enclosure enclosure)
            {
                return new[] { enclosure };
            }
            if (item is Area area)
            {
                return area.GetAllEnclosures();
            }
            return Enumerable.Empty<Enclosure>();
        }
    }
}

/*
 * Blocks commands that would remove IsAthenaProcessor processors when the ones left could no
 * longer support the project's IsScarletMacawTouchScreenKeypad control station devices.
 * ValidateRule first works out, for each kind of command, how many such processors go away and,
 * for area targets, how many such keypads go with them. It then compares what remains against
 * project totals from the root area: at most five keypads per remaining processor, or five when
 * none remain. GetProcessorsFromModelInfo serves the replace path.
 */
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// This class represents the business rule which validates the deletion of Processors till Processors are present along with Scarlet Macaw.
    /// </summary>
    internal class CanNotDeleteProcessorAsTouchscreenLimitIsReached : PreValidationBusinessRuleBase
    {
        private CanNotDeleteProcessorAsTouchscreenLimitIsReached(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
           : base(commandType, domainObjectType, errorMessageStringKey)
        {
        }

        /// <summary>
        /// Creates an instance of <see cref="CanNotDeleteProcessorAsTouchscreenLimitIsReached"/>.
        /// </summary>
        /// <param name="commandType">Type of command for which this Business Rule must be validated.</param>
        /// <param name="domainObjectType">Type of domain object for which this Business Rule must be validated.</param>
        /// <param name="errorMessageStringKey">Error Message to be displayed when command will be validated against this business rule and returns false.</param>
        /// <returns>Instance of <see cref="CanNotDeleteProcessorAsTouchscreenLimitIsReached"/></returns>
        public static CanNotDeleteProcessorAsTouchscreenLimitIsReached Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new CanNotDeleteProcessorAsTouchscreenLimitIsReached(commandType, domainObjectType, errorMessageStringKey);
        }

        /// <summary>
        /// Validates the business rule for the given <paramref name="command"/> and <paramref name="target"/>.
        /// </summary>
        /// <param name="command">Command for which this Business Rule must be validated.</param>
        /// <param name="target">Domain Object for which this Business Rule must be validated.</param>
        /// <returns>True, if valid; <see langword="false"/>, otherwise.</returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // Starts valid; with no processor leaving, the rule always passes.
            var canBeDeleted = true;
            Enclosure enclosureToBeDeleted = null;
            Area areaToBeDeleted = null;
            // Count of IsAthenaProcessor processors that the command takes out of the project,
            // filled by the branches below.
            var numberOfProcessors = 0;
            // Count of keypads that leave together with an area target; subtracted from the
            // project total later.
            var numberOfControlStationDevices = 0;

            // Graphical delete: the target is a sheet or a graphical enclosure, and the domain
            // object behind it becomes the area or enclosure counted further down.
            if (command is DeleteGraphicalObjectAndAssociatedDomainObject)
            {
                GraphicalSheet sheetToBeDeleted = target as GraphicalSheet;
                GraphicalEnclosure graphicalEnclosureToBeDeleted = target as GraphicalEnclosure;
                if (sheetToBeDeleted != null)
                {
                    areaToBeDeleted = sheetToBeDeleted.AssociatedDomainObject;
                }
                else if (graphicalEnclosureToBeDeleted != null)
                {
                    // Unchecked cast of the associated domain object to Enclosure.
                    enclosureToBeDeleted = (Enclosure)graphicalEnclosureToBeDeleted.AssociatedDomainObject;
                }
            }
            else if (command is DeleteCommand)
            {
                // Plain delete: an Area or Enclosure target is kept for counting below; other
                // types give null.
                areaToBeDeleted = target as Area;
                enclosureToBeDeleted = target as Enclosure;

                Processor processor = target as Processor;
                // A single processor target counts as one leaving processor only when its
                // enclosure type passes IsAthenaProcessor; any other processor leaves the tallies
                // at zero.
                if (processor != null && processor.ParentEnclosureType.IsAthenaProcessor())
                {
                    numberOfProcessors = 1;
                }
            }
            else if (command is ReplaceCanvasChildItemCommand replaceChildItemCommand && replaceChildItemCommand.ModelInfoToBeReplaced?.EnclosureInfo != null && replaceChildItemCommand.ModelInfoToBeReplaced.EnclosureInfo.EnclosureType.IsAthenaProcessor())
            {
                // Replace path, entered only when the item being replaced has enclosure info of an
                // IsAthenaProcessor type. Its processors are counted from its model info before
                // looking at the template.
                int numberOfProcessorsBeforeReplace = GetProcessorsFromModelInfo(replaceChildItemCommand.ModelInfoToBeReplaced);
                // If the template has no enclosure info, every processor of the replaced item is
                // treated as leaving.
                if (replaceChildItemCommand.Template.ModelInfo.EnclosureInfo != null)
                {
                    EnclosureType templateEnclosureType = replaceChildItemCommand.Template.ModelInfo.EnclosureInfo.EnclosureType;
                    if (templateEnclosureType.IsAthenaProcessor())
                    {
                        int numberOfProcessorsAfterReplace = GetProcessorsFromModelInfo(replaceChildItemCommand.Template.ModelInfo);
                        // Only a net loss counts. Replacing a 2-processor item with a 1-processor
                        // template gives 2 - 1 = 1 leaving, while an equal or larger template
                        // leaves the tally at 0.
                        if (numberOfProcessorsBeforeReplace > numberOfProcessorsAfterReplace)
                        {
                            numberOfProcessors = numberOfProcessorsBeforeReplace - numberOfProcessorsAfterReplace;
                        }
                    }
                    else
                    {
                        // A template whose enclosure type is not IsAthenaProcessor removes all of
                        // the replaced item's processors.
                        numberOfProcessors = numberOfProcessorsBeforeReplace;
                    }
                }
                else
                {
                    numberOfProcessors = numberOfProcessorsBeforeReplace;
                }
            }
            else if (command.CommandParameters != null)
            {
                // Fallback for any other command. It scans every dictionary in CommandParameters
                // for the first entry whose key matches PanelComponent, ignoring case, and whose
                // value is non-null, then reads that value as a Processor. When nothing matches,
                // FirstOrDefault returns a default pair whose Value is null, so processor is null
                // instead of an exception.
                Processor processor = command.CommandParameters.OfType<Dictionary<string, object>>().SelectMany(parameter => parameter).FirstOrDefault(parameter => string.Compare(parameter.Key, "PanelComponent", true) == 0 && parameter.Value != null)
                           .Value as Processor;

                if (processor != null && processor.ParentEnclosureType.IsAthenaProcessor())
                {
                    // The tally starts at zero on this path, so this adds exactly one processor.
                    numberOfProcessors++;
                }
            }

            // Fetched once; the project-wide totals below are read from its root area.
            Project project = Project.Fetch();
            if (enclosureToBeDeleted != null)
            {
                // An enclosure target overwrites any earlier tally with the count of its
                // IsAthenaProcessor children. No keypads are subtracted for enclosures.
                numberOfProcessors = enclosureToBeDeleted.GetChildProcessors().Count(processor => processor.ParentEnclosureType.IsAthenaProcessor());
            }
            else if (areaToBeDeleted != null)
            {
                // An area target overwrites the tally with every IsAthenaProcessor processor
                // beneath it.
                numberOfProcessors = areaToBeDeleted.GetAllProcessors().Count(processor => processor.ParentEnclosureType.IsAthenaProcessor());
                // Keypads beneath the area are counted so that they are not required to be
                // supported after it is gone.
                numberOfControlStationDevices = areaToBeDeleted.GetAllControlStationDevices().Count(csd => csd.ModelInfo.IsScarletMacawTouchScreenKeypad());

                // For a sheet, graphical objects shown on it that are not its children are also
                // followed to their domain objects. Enclosures add their processors and control
                // stations add their keypads to the two tallies.
                if (areaToBeDeleted.IsSheet())
                {
                    numberOfProcessors += areaToBeDeleted.GetNonChildGraphicalObjects()
                    .OfType<IGraphicalDomainObject>()
                    .Select(gdo => gdo.GetAssociatedDomainObject())
                    .OfType<Enclosure>()
                    .SelectMany(enc => enc.GetChildProcessors())
                    .Count(processor => processor.ParentEnclosureType.IsAthenaProcessor());

                    numberOfControlStationDevices += areaToBeDeleted.GetNonChildGraphicalObjects()
                    .OfType<IGraphicalDomainObject>()
                    .Select(gdo => gdo.GetAssociatedDomainObject())
                    .OfType<ControlStation>()
                    .SelectMany(cs => cs.GetControlStationDevices())
                    .Count(csd => csd.ModelInfo.IsScarletMacawTouchScreenKeypad());
                }
            }

            if (numberOfProcessors > 0)
            {
                // Keypads that remain: the project total minus those leaving with the target. If
                // none remain, the rule passes.
                var totalNumberOfControlStationDevices = project.GetRootArea().GetAllControlStationDevices().Count(csd => csd.ModelInfo.IsScarletMacawTouchScreenKeypad()) - numberOfControlStationDevices;
                if (totalNumberOfControlStationDevices > 0)
                {
                    // IsAthenaProcessor processors left in the project after removing the leaving
                    // ones.
                    var numberOfProcessorsAfterDelete = project.GetRootArea().GetAllProcessors().Count(processor => processor.ParentEnclosureType.IsAthenaProcessor()) - numberOfProcessors;
                    if (numberOfProcessorsAfterDelete == 0)
                    {
                        // With no processor left, up to five keypads are still allowed: 5 passes
                        // and 6 fails.
                        canBeDeleted = totalNumberOfControlStationDevices <= 5;
                    }
                    else
                    {
                        // Otherwise each remaining processor allows five keypads: 2 remaining
                        // processors permit 10, so 11 keypads fail.
                        canBeDeleted = totalNumberOfControlStationDevices <= (numberOfProcessorsAfterDelete * 5);
                    }
                }
            }

            return canBeDeleted;
        }

        private int GetProcessorsFromModelInfo(ModelInfo modelInfo)
        {
            // Counts the contained model infos whose held model info carries processor info. The
            // replace path compares this count for the old item and for the template.
            return modelInfo.ContainedModelInfoList.Count(processorModelInfo => processorModelInfo.HeldModelInfo.ProcessorInfo != null);
        }
    }
}

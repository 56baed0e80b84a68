/*
 * Limits Scarlet Macaw touchscreen keypads to five for each Athena processor in the project, or
 * five in total when there is none. Each supported command yields the model info being added and,
 * for an area paste, the number of keypads and Athena processors arriving with it; a shared check
 * at the end adds the counts already in the project and compares. A floor paste during a clipboard
 * paste computes its own limit from the paste and copy sheets and returns early. Project.Fetch
 * supplies the project whose root area is counted.
 */
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{

    /// <summary>
    /// Class <c>CannotAddNewTouchScreenKeypad</c>  To validate that user can add new Scarlet Macaw TouchScreen Keypad to a given area
    /// </summary>
    internal class CannotAddNewTouchScreenKeypad : PreValidationBusinessRuleBase
    {
        #region Constructor

        /// <summary>
        /// Constructor of CannotAddNewTouchScreenKeypad
        /// </summary>
        /// <param name="domainObjectType">Initialized with specific domain object type.</param>
        /// <param name="commandType">Initialized with specific command type.</param>
        /// <param name="errorMessageStringKey">Sets an i18N string key for the error.</param>
        private CannotAddNewTouchScreenKeypad(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            :
            base(commandType, domainObjectType, errorMessageStringKey)
        {
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.FailedToCreateCannotCreateMoreThan5TouchScreenkeypadPerProcessor;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Create method of CannotAddNewTouchScreenKeypad
        /// </summary>
        /// <param name="domainObjectType">Initialized with specific domain object type.</param>
        /// <param name="commandType">Initialized with specific command type.</param>
        /// <param name="errorMessageStringKey">Sets an i18N string key for the error.</param>
        /// <returns>CannotAddNewTouchScreenKeypad</returns>
        public static CannotAddNewTouchScreenKeypad Create(Type commnadType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new CannotAddNewTouchScreenKeypad(commnadType, domainObjectType, errorMessageStringKey);
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// Validation rule method to determine whether a Scarlet Macaw touch screen keypad can be added with 5 per Athena processor
        /// maximum
        /// </summary>
        /// <param name="command">The <c>ICommand</c> that is being validated.</param>
        /// <param name="target">The <c>IDomainObject</c> being validated.</param>
        /// <returns>False if number of Scarlet Macaw touchscreen keypads exceeds 5 keypads per athena processor, otherwise True</returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            bool isValid = true;
            // Holds the projected keypad total rather than a maximum: it starts at 1 for the
            // keypad being added, and the project's existing keypads are added to it later.
            int maxTouchScreenKeypadCount = 1;
            // Athena processors arriving with the edit; only an area paste sets it, and existing
            // processors are added later.
            int atheneProcsesorCount = 0;
            Project project = Project.Fetch();
            ModelInfo modelInfo = null;

            if (command is AddNewGraphicalControlStationCommand newCSModelInfo)
            {
                // Without a template the model info stays null and the add passes.
                if (newCSModelInfo.Template != null)
                {
                    modelInfo = newCSModelInfo.Template.ModelInfo;
                }
            }
            else if (command is AddNewAreaChildCommand newAreaChildCommand)
            {
                modelInfo = newAreaChildCommand.ModelInfo;
            }
            else if (command is PasteAreaCommand pastAreaCommand)
            {
                System.Collections.Generic.IEnumerable<GraphicalObjectBase> graphicalObjects = pastAreaCommand
                    .PasteParameter.ObjectsToPaste.Select(pasteParameter => pasteParameter.GraphicalObjectToPaste);
                GraphicalObjectBase graphicalObject = graphicalObjects.FirstOrDefault();
                // Only when the first pasted object is an area are counts taken; other pastes
                // leave the model info null and pass.
                if (graphicalObject is GraphicalArea)
                {
                    // Keypads inside the pasted control stations; the query is lazy and is
                    // enumerated again by Any, First and Count.
                    System.Collections.Generic.IEnumerable<ControlStationDevice> controlStationDevices = graphicalObjects.OfType<GraphicalControlStation>()
                                            .SelectMany(gdo => gdo.AssociatedDomainObject.GetControlStationDevices().Where(csd => csd.ModelInfo.IsScarletMacawTouchScreenKeypad()));
                    if (controlStationDevices.Any())
                    {
                        modelInfo = controlStationDevices.First().ModelInfo;
                        // Replaces the starting 1 with the number of pasted keypads, to which the
                        // project's keypads are added below.
                        maxTouchScreenKeypadCount = controlStationDevices.Count();
                    }

                    // Athena processors inside pasted enclosures, so a pasted area that brings its
                    // own processors also raises its own limit.
                    atheneProcsesorCount = graphicalObjects.OfType<GraphicalEnclosure>().SelectMany
                        (gdo => gdo.AssociatedDomainObject.GetChildProcessors()).Count(processor => processor.ParentEnclosureType.IsAthenaProcessor());
                }
            }
            else if (command is ReplaceCanvasChildItemCommand replaceCanvasChildItemCommand)
            {
                // Replacing a keypad with another keypad leaves the count unchanged, so only a
                // replacement of a different model is checked, using the template's model.
                if (replaceCanvasChildItemCommand.ModelInfoToBeReplaced != null
                    && !replaceCanvasChildItemCommand.ModelInfoToBeReplaced.IsScarletMacawTouchScreenKeypad())
                {
                    modelInfo = replaceCanvasChildItemCommand.Template.ModelInfo;
                }
            }
            else if (command is PasteCommand pasteCommand)
            {
                if (ClipboardContext.Instance.IsPasteInProgress && ClipboardContext.Instance.Options.ContainsKey(PasteTypes.Floor))
                {
                    if (pasteCommand.Source is ControlStationDevice csd && csd.ModelInfo.IsScarletMacawTouchScreenKeypad())
                    {
                        // The first cached pair whose key is a sheet area gives the paste sheet as
                        // key and the copy sheet as value; First throws if there is none.
                        System.Collections.Generic.KeyValuePair<object, object> keyValuePair = ClipboardContext.Instance.Cache.Where(c
                            => (c.Key is Area) && ((Area)c.Key).IsSheet()).First();
                        Area pasteSheet = (Area)keyValuePair.Key;
                        Area copySheet = (Area)keyValuePair.Value;
                        // Example: 0 Athena processors on the paste sheet, 1 on the copy sheet and
                        // 2 in the project give 0 - 1 + 2 = 1.
                        int sheetAthenaProcessorsDiff = GetAthenaProcessorsCount(pasteSheet)
                            - GetAthenaProcessorsCount(copySheet) + project.GetRootArea().GetAllProcessors().Count(processor => processor.ParentEnclosureType.IsAthenaProcessor());
                        // Existing keypads plus one for the device being pasted.
                        int controlStationDeviceCount = 1 + project.GetRootArea().GetAllControlStationDevices().Count(csd => csd.ModelInfo.IsScarletMacawTouchScreenKeypad());
                        // A result of 0 becomes 1, so at least five keypads stay allowed.
                        sheetAthenaProcessorsDiff = sheetAthenaProcessorsDiff == 0 ? 1 : sheetAthenaProcessorsDiff;
                        // Continuing the example with 5 keypads in the project: 6 exceeds 1 * 5,
                        // so the paste is refused.
                        if (controlStationDeviceCount > sheetAthenaProcessorsDiff * 5)
                        {
                            isValid = false;
                        }
                    }
                    // Returns for every floor paste, so a source that is not a keypad passes
                    // without reaching the shared check.
                    return isValid;
                }
                else if (target is Area || target is GraphicalSheet || target is ControlStation)
                {
                    ControlStation controlStation = pasteCommand.Source as ControlStation;
                    if (controlStation == null && pasteCommand.Source is GraphicalControlStation)
                    {
                        controlStation = ((GraphicalControlStation)pasteCommand.Source).AssociatedDomainObject;
                    }
                    if (controlStation != null)
                    {
                        // The first device of the pasted station stands for the whole station;
                        // First throws if the station has no devices.
                        modelInfo = controlStation.GetControlStationDevices().First().ModelInfo;
                    }
                }
            }

            if (modelInfo != null && modelInfo.IsScarletMacawTouchScreenKeypad())
            {
                atheneProcsesorCount += project.GetRootArea().GetAllProcessors().Count(processor => processor.ParentEnclosureType.IsAthenaProcessor());
                maxTouchScreenKeypadCount += project.GetRootArea().GetAllControlStationDevices().Count(csd => csd.ModelInfo.IsScarletMacawTouchScreenKeypad());
                // Example: no Athena processors and 4 existing keypads give 5, which is allowed; 2
                // processors and 10 existing keypads give 11, which exceeds 10 and is refused.
                if (atheneProcsesorCount == 0)
                {
                    isValid = maxTouchScreenKeypadCount <= 5;
                }
                else if (atheneProcsesorCount > 0)
                {
                    isValid = maxTouchScreenKeypadCount <= (atheneProcsesorCount * 5);
                }
            }

            return isValid;
        }

        /// <summary>
        ///     Gets number of Athena Processors
        /// </summary>
        /// <param name="sheetArea"> area as sheet </param>
        /// <returns> count of athena processor </returns>
        private static int GetAthenaProcessorsCount(Area sheetArea)
        {
            // Used only by the floor paste branch to compare the paste and copy sheets.
            return sheetArea.GetAllProcessors()
                .Count(processor => processor.ParentEnclosureType.IsAthenaProcessor());
        }
        #endregion
    }
}

/*
 * Builds the JSON request text for shade-group commands as the user moves through cascading
 * selection levels. A command chosen at the second level fills the fifth level with its actions.
 * Choosing an action fills the third level with shade groups and resets the fourth, sixth and
 * seventh levels. Choosing a shade group enables the fourth and seventh levels when the action
 * needs values, and produces the first request text. Each handler returns that text or an empty
 * string, and every request is rebuilt from the shared level dictionary, with the zone path kept
 * in LeapActionID.
 */
using System.Collections.ObjectModel;
using System.Linq;

using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.ModelViews.Utilities;
using Belridor.Gulliver.QuantumResi.Common;

namespace Belridor.Gulliver.QuantumResi.TerminalWindow
{
    /// <summary>
    /// Implements only the handlers this flow uses; in this class the sixth level is only ever
    /// disabled, never filled or enabled.
    /// </summary>
    class ShadeTerminalWindowCommandHandler : ZoneCommandHandlerBase, ISecondLevelSelectionHandler,
        IThirdLevelSelectionHandler, IFourthLevelSelectionHandler, IFifthLevelSelectionHandler, ISeventhLevelSelectionHandler
    {
        #region Constants

        /// <summary>
        /// Body names that GetCommandBody rewrites for shade types other than QSWC2Blinds and
        /// Shutters, where a lift name is replaced by its plain counterpart, e.g. RaiseLift becomes
        /// Raise and StopLift becomes Stop.
        /// </summary>
        private const string BodyForRaiseLiftAction = "RaiseLift";
        private const string BodyForRaiseAction = "Raise";
        private const string BodyForLowerLiftAction = "LowerLift";
        private const string BodyForLowerAction = "Lower";
        private const string BodyForStopLiftAction = "StopLift";
        private const string BodyForStopAction = "Stop";
        /// <summary>
        /// For a SawDust shade group, an action whose body name equals this one is sent with the
        /// following name instead.
        /// </summary>
        private const string BodyForSendShadeGroupToTiltLevel = "GoToShadeLevelWithTilt";
        private const string BodyForSawDustShadeGroupSendShadeGroupToTiltLevel = "GoToTilt";

        #endregion
        
        #region Constructor

        /// <summary>
        /// Keeps a reference to the caller's dictionary rather than a copy, so enabling, clearing
        /// and selecting levels here changes the caller's entries.
        /// </summary>
        public ShadeTerminalWindowCommandHandler(ObservableDictionary<SelectionLevel, CommandProperties> commandPropertiesWithLevelDictionary)
        {
            CommandPropertiesWithLevelDictionary = commandPropertiesWithLevelDictionary;
        }

        #endregion

        #region Selection Level Handler Methods

        /// <summary>
        /// A new command only refills the fifth level with its supported actions; no request can be
        /// built yet, so the result is an empty string.
        /// </summary>
        public string HandleSecondLevelSelection()
        {
            PopulateDataSourceForLevel(SelectionLevel.Fifth);
            return EmptyString;
        }

        public string HandleThirdLevelSelection()
        {
            string leapCommandMessage = EmptyString;
            // Both an action at the fifth level and a shade group at the third must be selected;
            // otherwise the result stays empty.
            if (CommandPropertiesWithLevelDictionary[SelectionLevel.Fifth].SelectedItem is CommandAction &&
                CommandPropertiesWithLevelDictionary[SelectionLevel.Third].SelectedItem is ShadeGroupModelView)
            {
                ActionType actionType = ((CommandAction)CommandPropertiesWithLevelDictionary[SelectionLevel.Fifth].SelectedItem).ActionType;
                switch (actionType)
                {
                    case ActionType.Status:
                    case ActionType.DetailedStatus:
                        leapCommandMessage = PopulateCommandText();
                        break;
                    // Actions that take no value disable the fourth level, clearing its list and
                    // selection, so a stale value cannot feed a later request.
                    case ActionType.ShadeZoneSendToLiftRaise:
                    case ActionType.ShadeZoneSendToLiftLower:
                    case ActionType.TGRUp:
                    case ActionType.TGRDown:
                    case ActionType.ShadeZoneSendToTiltRaise:
                    case ActionType.ShadeZoneSendToTiltLower:
                        DisableLevel(SelectionLevel.Fourth);
                        leapCommandMessage = PopulateCommandText();
                        break;
                    // Enabling the fourth level also clears its selection, so the user must enter
                    // a fresh value; the text built here is made before any value has been chosen.
                    case ActionType.ShadeZoneSendToLevel:
                    case ActionType.ShadeZoneSendToTiltLevel:
                        EnableLevel(SelectionLevel.Fourth);
                        leapCommandMessage = PopulateCommandText();
                        break;
                    // Lift and tilt needs a lift value at the fourth level and a tilt value at the
                    // seventh, so both are enabled and cleared.
                    case ActionType.ShadeZoneSendToLiftAndTiltLevel:
                        EnableLevel(SelectionLevel.Fourth);
                        EnableLevel(SelectionLevel.Seventh);
                        leapCommandMessage = PopulateCommandText();
                        break;
                }
            }
            // An action type not named in the switch leaves the message empty even when both
            // selections are present.
            return leapCommandMessage;
        }

        public string HandleFourthLevelSelection()
        {
            // Rebuilds the text only for actions that carry a value, and only when the fourth
            // level's item is not a TerminalWindowCommand; every other case returns an empty
            // string.
            if (CommandPropertiesWithLevelDictionary[SelectionLevel.Fifth].SelectedItem is CommandAction)
            {
                ActionType actionType = ((CommandAction)CommandPropertiesWithLevelDictionary[SelectionLevel.Fifth].SelectedItem).ActionType;
                if (!(CommandPropertiesWithLevelDictionary[SelectionLevel.Fourth].SelectedItem is TerminalWindowCommand) && 
                    (actionType == ActionType.ShadeZoneSendToLevel || actionType == ActionType.ShadeZoneSendToTiltLevel || actionType == ActionType.ShadeZoneSendToLiftAndTiltLevel))
                {
                    return PopulateCommandText();
                }
            }
            return EmptyString;
        }

        /// <summary>
        /// Choosing an action rebuilds the shade-group list from scratch and resets the dependent
        /// levels, so earlier group, level and tilt choices are dropped.
        /// </summary>
        public string HandleFifthLevelSelection()
        {
            PopulateDataSourceForLevel(SelectionLevel.Third);
            return EmptyString;
        }

        /// <summary>
        /// The seventh level holds the tilt for LiftAndTilt only, so a change there rebuilds the
        /// text just for that action and only while a shade group is selected.
        /// </summary>
        public string HandleSeventhLevelSelection()
        {
            if (CommandPropertiesWithLevelDictionary[SelectionLevel.Third].SelectedItem is ShadeGroupModelView && 
                CommandPropertiesWithLevelDictionary[SelectionLevel.Fifth].SelectedItem is CommandAction && 
                ((CommandAction)CommandPropertiesWithLevelDictionary[SelectionLevel.Fifth].SelectedItem).ActionType == ActionType.ShadeZoneSendToLiftAndTiltLevel)
            {
                return PopulateCommandText();
            }
            return EmptyString;
        }

        #endregion

        #region Data Source Population Methods

        /// <summary>
        /// Only the third and fifth levels have their lists built here; any other level is ignored.
        /// </summary>
        private void PopulateDataSourceForLevel(SelectionLevel selectionLevel)
        {
            switch (selectionLevel)
            {
                case SelectionLevel.Third:
                    {
                        PopulateDataSourceForThirdLevel();
                        break;
                    }
                case SelectionLevel.Fifth:
                    {
                        PopulateDataSourceForFifthLevel();
                        break;
                    }
            }
        }

        /// <summary>
        /// FillCommandActions clears the list before adding, so repeated calls don't duplicate
        /// actions; EnableLevel then clears any earlier action selection.
        /// </summary>
        private void PopulateDataSourceForFifthLevel()
        {
            FillCommandActions();
            EnableLevel(SelectionLevel.Fifth);
        }

        private void PopulateDataSourceForThirdLevel()
        {
            ClearDataSource(SelectionLevel.Third);

            // Takes the leaf areas directly plus the leaf children of non-leaf areas, then
            // flattens their shade groups. For example, leaf area A and non-leaf area B with leaf
            // children C and D give the groups of A, C and D; Union drops the same area object
            // reached both ways, so its groups appear once.
            var commandWindowElementsList = new System.Collections.Generic.List<ShadeGroupModelView>();
            commandWindowElementsList.AddRange(
                ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView.AreaModelViewCollection.
                                      Where(p => p.IsLeaf)
                                     .Union(ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView.AreaModelViewCollection
                                                     .Where(p => !p.IsLeaf)
                                                     .SelectMany(p => p.ChildLeafAreaModelViewList)).SelectMany(p => p.ShadeGroupModelViewCollection).ToList());
            CommandPropertiesWithLevelDictionary[SelectionLevel.Third].DataSource = new ObservableCollection<object>(commandWindowElementsList);
            EnableLevel(SelectionLevel.Third);

            // Levels that depend on the action are disabled until a shade group is chosen, which
            // also clears their lists and selections.
            DisableLevel(SelectionLevel.Sixth);
            DisableLevel(SelectionLevel.Fourth);
            DisableLevel(SelectionLevel.Seventh);
        }
        
        #endregion
        #region Helper Functions

        /// <summary>
        /// True only when the third level holds a shade group of type SawDust; any other item, or
        /// no item, gives false.
        /// </summary>
        private bool IsSawDustShadeGroup()
        {
            return (CommandPropertiesWithLevelDictionary[SelectionLevel.Third].SelectedItem is ShadeGroupModelView && 
                ((ShadeGroupModelView)CommandPropertiesWithLevelDictionary[SelectionLevel.Third].SelectedItem).ShadeType == ShadeType.SawDust);
        }

        /// <summary>
        /// Replaces a null selection with an empty string before the level is read, and leaves any
        /// existing selection untouched.
        /// </summary>
        private void SetSelectedItem(SelectionLevel level)
        {
            if (CommandPropertiesWithLevelDictionary[level].SelectedItem == null)
            {
                CommandPropertiesWithLevelDictionary[level].SelectedItem = string.Empty;
            }
        }

        /// <summary>
        /// Sets the zone path from the selected group's Id, e.g. Id 12 gives /zone/12, which later
        /// becomes /zone/12/status or /zone/12/commandprocessor. If no shade group is selected, the
        /// previous path is kept.
        /// </summary>
        private string PopulateCommandText()
        {
            if (CommandPropertiesWithLevelDictionary[SelectionLevel.Third].SelectedItem is ShadeGroupModelView)
            {
                LeapActionID = $"/zone/{((ShadeGroupModelView)CommandPropertiesWithLevelDictionary[SelectionLevel.Third].SelectedItem).Id}";
            }
            return PopulateLEAPRequestMessage();
        }

        /// <summary>
        /// Starts from the action's body name and may rewrite it. It reads the fifth level as a
        /// CommandAction, so it relies on callers having checked that first, as
        /// RequestForLeapMessage does.
        /// </summary>
        protected override string GetCommandBody()
        {
            string leapCommandBody = base.GetCommandBody();
            // The SawDust check runs first, so a SawDust group with GoToShadeLevelWithTilt gets
            // GoToTilt. Any other SawDust action falls through to the lift renaming below, because
            // SawDust is neither QSWC2Blinds nor Shutters.
            if (IsSawDustShadeGroup() && ((CommandAction)CommandPropertiesWithLevelDictionary[SelectionLevel.Fifth].SelectedItem).BodyName ==
                BodyForSendShadeGroupToTiltLevel)
            {
                leapCommandBody = BodyForSawDustShadeGroupSendShadeGroupToTiltLevel;
            }
            else if (CommandPropertiesWithLevelDictionary[SelectionLevel.Third].SelectedItem is ShadeGroupModelView && 
                ((ShadeGroupModelView)CommandPropertiesWithLevelDictionary[SelectionLevel.Third].SelectedItem).ShadeType != ShadeType.QSWC2Blinds 
                && ((ShadeGroupModelView)CommandPropertiesWithLevelDictionary[SelectionLevel.Third].SelectedItem).ShadeType != ShadeType.Shutters)
            {
                // QSWC2Blinds and Shutters keep the lift names. Body names not listed in these
                // cases are left unchanged.
                switch (((CommandAction)CommandPropertiesWithLevelDictionary[SelectionLevel.Fifth].SelectedItem).BodyName)
                {
                    case BodyForRaiseLiftAction:
                        leapCommandBody = BodyForRaiseAction;
                        break;
                    case BodyForLowerLiftAction:
                        leapCommandBody = BodyForLowerAction;
                        break;
                    case BodyForStopLiftAction:
                        leapCommandBody = BodyForStopAction;
                        break;
                }
            }
            return leapCommandBody;
        }

        /// <summary>
        /// Status is built by RequestMessageForGetRequests using the zone path plus /status, and
        /// the three value-taking actions get bodies with parameters. Every other action, including
        /// DetailedStatus and the raise, lower and stop ones, falls through to the base default,
        /// which sends only the command type.
        /// </summary>
        protected override object RequestForLeapMessage()
        {
            string leapCommandBody = EmptyString;
            ActionType actionType = ActionType.Unknown;

            if (CommandPropertiesWithLevelDictionary[SelectionLevel.Fifth].SelectedItem is CommandAction)
            {
                leapCommandBody = GetCommandBody();
                actionType = ((CommandAction)CommandPropertiesWithLevelDictionary[SelectionLevel.Fifth].SelectedItem).ActionType;
            }

            switch (actionType)
            {
                case ActionType.Status:
                    {
                        return RequestMessageForGetRequests(LeapActionID + "/status");
                    }
                case ActionType.ShadeZoneSendToLevel:
                    {
                        return RequestMessageForShadeZoneSendToLevel(leapCommandBody);
                    }
                case ActionType.ShadeZoneSendToTiltLevel:
                    {
                        return RequestMessageForShadeZoneSendToTiltLevel(leapCommandBody);
                    }
                case ActionType.ShadeZoneSendToLiftAndTiltLevel:
                    {
                        return RequestMessageForShadeZoneSendToLiftAndTiltLevel(leapCommandBody);
                    }
            }
            return base.RequestForLeapMessage();
        }

        /// <summary>
        /// A null fourth-level selection is turned into an empty string before it is read. The
        /// value is sent under ShadeLevelParameters as Level.
        /// </summary>
        private object RequestMessageForShadeZoneSendToLevel(string leapCommandBody)
        {
            SetSelectedItem(SelectionLevel.Fourth);

            object body = new
            {
                Command = new
                {
                    CommandType = leapCommandBody,
                    ShadeLevelParameters = new { Level = GetDecimalValueFromSelectedLevel(SelectionLevel.Fourth) }
                }
            };

            return RequestMessageForSelectedAction(body);
        }

        /// <summary>
        /// Non-SawDust groups put the tilt under ShadeWithTiltLevelParameters and SawDust groups
        /// under TiltParameters. Both read the tilt from the fourth level, which holds the tilt for
        /// this action.
        /// </summary>
        private object RequestMessageForShadeZoneSendToTiltLevel(string leapCommandBody)
        {
            SetSelectedItem(SelectionLevel.Fourth);
            object cmd;
            if (!IsSawDustShadeGroup())
            {
                cmd = new
                {
                    CommandType = leapCommandBody,
                    ShadeWithTiltLevelParameters = new { Tilt = GetDecimalValueFromSelectedLevel(SelectionLevel.Fourth) }
                };
            }
            else
            {
                cmd = new
                {
                    CommandType = leapCommandBody,
                    TiltParameters = new { Tilt = GetDecimalValueFromSelectedLevel(SelectionLevel.Fourth) }
                };
            }

            object body = new { Command = cmd };

            return RequestMessageForSelectedAction(body);
        }

        /// <summary>
        /// Reads the lift from the fourth level and the tilt from the seventh, and sends both side
        /// by side as Level and Tilt in one ShadeWithTiltLevelParameters object.
        /// </summary>
        private object RequestMessageForShadeZoneSendToLiftAndTiltLevel(string leapCommandBody)
        {
            object liftLevel = GetDecimalValueFromSelectedLevel(SelectionLevel.Fourth);
            object tiltLevel = GetDecimalValueFromSelectedLevel(SelectionLevel.Seventh);

            object body = new
            {
                Command = new
                {
                    CommandType = leapCommandBody,
                    ShadeWithTiltLevelParameters = new { Level = liftLevel, Tilt = tiltLevel }
                }
            };
            return RequestMessageForSelectedAction(body);
        }

        #endregion
    }
}

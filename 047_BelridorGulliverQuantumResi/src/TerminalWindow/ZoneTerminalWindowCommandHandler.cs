/*
 * Drives the zone branch of the terminal window and turns the user's picks into a request for one
 * zone. The user chooses an action at level Fifth, which fills level Third with zones. Picking a
 * zone with a SetLevel action fills level Fourth, or levels Sixth and Seventh, with values that
 * suit the zone's control type, and records a reduced control type in ControlTypeOfSelectedZone.
 * Each later pick rebuilds the text through PopulateCommandText, which sets LeapActionID to the
 * zone path. RequestForLeapMessage then chooses the body by action and control type.
 */
using Belridor.Gulliver.AthenaMigration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.ModelViews.Utilities;
using Belridor.Gulliver.QuantumResi.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using ActionType = Belridor.Gulliver.ModelViews.Utilities.ActionType;

namespace Belridor.Gulliver.QuantumResi.TerminalWindow
{
    internal class ZoneTerminalWindowCommandHandler :ZoneCommandHandlerBase, ISecondLevelSelectionHandler, IThirdLevelSelectionHandler, IFourthLevelSelectionHandler, IFifthLevelSelectionHandler, ISixthLevelSelectionHandler, ISeventhLevelSelectionHandler, IEighthLevelSelectionHandler, INinthLevelSelectionHandler
    {
        /// <summary>
        /// Set only while level Fourth is filled for a standard command. It folds related types
        /// together: Override and GroupOnly become Switched, and CCO becomes CCX. It later chooses
        /// the SetLevel body and decides whether picks at levels Eighth and Ninth rebuild the text.
        /// </summary>
        ControlType ControlTypeOfSelectedZone { get; set; }

        public ZoneTerminalWindowCommandHandler(ObservableDictionary<SelectionLevel, CommandProperties> commandPropertiesWithLevelDictionary)
        {
            CommandPropertiesWithLevelDictionary = commandPropertiesWithLevelDictionary;
        }

        /// <summary>
        /// A change at level Second lists the actions at level Fifth; zones at level Third follow
        /// only once an action is picked.
        /// </summary>
        public string HandleSecondLevelSelection()
        {
            PopulateDataSourceForFifthLevel();
            return EmptyString;
        }

        /// <summary>
        /// Runs when a zone is picked. Pulse, GetStatus, SetFanDirection and SetHvacModeAuto need
        /// nothing beyond the zone, so the text is rebuilt at once. SetLevel first opens level
        /// Fourth and fills its choices for the zone, then builds the text. Any other action, or no
        /// action, returns an empty string.
        /// </summary>
        public string HandleThirdLevelSelection()
        {
            if (CommandPropertiesWithLevelDictionary[SelectionLevel.Fifth].SelectedItem is CommandAction)
            {
                ActionType commandAction = ((CommandAction)CommandPropertiesWithLevelDictionary[SelectionLevel.Fifth].SelectedItem).ActionType;

                switch (commandAction)
                {
                    case ActionType.ZonePulse:
                        return PopulateCommandText();
                    case ActionType.ZoneSetLevel:
                        if (CommandPropertiesWithLevelDictionary[SelectionLevel.Third].SelectedItem is ZoneModelView)
                        {
                            EnableLevel(SelectionLevel.Fourth);
                            PopulateDataSourceForFourthLevel(CommandPropertiesWithLevelDictionary[SelectionLevel.Third].SelectedItem);
                        }
                        return PopulateCommandText();
                    case ActionType.ZoneGetLevel:
                        return PopulateCommandText();
                    case ActionType.SetFanDirection:
                    case ActionType.SetHvacModeAuto:
                        return PopulateCommandText();
                    default:
                        return EmptyString;
                }
            }

            return EmptyString;
        }

        public string HandleFourthLevelSelection()
        {
            // Level Fourth may hold typed text or an enum member. Only an item that parses to the
            // integer 0 turns level Eighth off; any other value turns it back on if it is off.
            object selectedFourthLevelItem = GetIntegerValueFromSelectedLevel(SelectionLevel.Fourth);

            // For level 0, the eighth level is not applicable. So disabling it explicitly.
            if (selectedFourthLevelItem != null && !(selectedFourthLevelItem is string) && (int)selectedFourthLevelItem == 0)
            {
                DisableLevel(SelectionLevel.Eighth);
            }
            else
            {
                if (!CommandPropertiesWithLevelDictionary[SelectionLevel.Eighth].IsEnabled)
                {
                    EnableLevel(SelectionLevel.Eighth);
                }
            }

            return PopulateCommandText();
        }

        public string HandleFifthLevelSelection()
        {

            // Only the two standard command types refill the zone list; for any other type a pick
            // at level Fifth changes nothing and returns an empty string.
            if (SelectedTerminalWindowCommand.CommandType == CommandType.QuantumStandardCommand ||
                SelectedTerminalWindowCommand.CommandType == CommandType.QuantumUIStandardCommand)
            {
                ClearDataSource(SelectionLevel.Third);

                List<ZoneModelView> zoneModelViewCollectionWithoutAreasAndLightgroups = new List<ZoneModelView>();

                // Union keeps one copy of an area that both lists yield, so that area's zones are
                // not listed twice.
                zoneModelViewCollectionWithoutAreasAndLightgroups.AddRange(ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView.AreaModelViewCollection.Where(p => p.IsLeaf) // Get leaf areas
                                            .Union(ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView.AreaModelViewCollection.Where(p => !p.IsLeaf).SelectMany(p => p.ChildLeafAreaModelViewList)) // Get leaf-only areas from Non-leaf areas
                                            .SelectMany(p => p.ZonesCollection) // Get zones from all leaf areas
                                            .ToList());

                // Zones of control type CCX are not offered in this list.
                CommandPropertiesWithLevelDictionary[SelectionLevel.Third].DataSource = new System.Collections.ObjectModel.ObservableCollection<object>(zoneModelViewCollectionWithoutAreasAndLightgroups.Where(z=>z.ControlType != ControlType.CCX));

                EnableLevel(SelectionLevel.Third);
                DisableLevel(SelectionLevel.Fourth);
                // Levels Sixth onward stay off until a newly chosen zone opens them, so colour and
                // tuning inputs from an earlier zone cannot be used.
                DisableSubsequentLevels(SelectionLevel.Sixth);
            }

            return EmptyString;
        }

        /// <summary>
        /// The text is rebuilt only for SetLevel under QuantumStandardCommand; in every other case
        /// nothing changes and an empty string is returned.
        /// </summary>
        public string HandleSixthLevelSelection()
        {
            if (CommandPropertiesWithLevelDictionary[SelectionLevel.Fifth].SelectedItem is CommandAction)
            {
                if (((CommandAction)CommandPropertiesWithLevelDictionary[SelectionLevel.Fifth].SelectedItem).ActionType == ActionType.ZoneSetLevel && SelectedTerminalWindowCommand.CommandType == CommandType.QuantumStandardCommand)
                {
                    return PopulateCommandText();
                }
            }

            return EmptyString;
        }

        public string HandleSeventhLevelSelection()
        {
            return PopulateCommandText();
        }

        /// <summary>
        /// Levels Eighth and Ninth carry the colour or Kelvin inputs. The text is rebuilt only for
        /// a zone with a SetLevel action whose recorded control type passes
        /// IsChromaZoneControlType.
        /// </summary>
        public string HandleEighthLevelSelection()
        {
            if (CommandPropertiesWithLevelDictionary[SelectionLevel.Third].SelectedItem is ZoneModelView)
            {
                if (CommandPropertiesWithLevelDictionary[SelectionLevel.Fifth].SelectedItem is CommandAction)
                {
                    if (((CommandAction)CommandPropertiesWithLevelDictionary[SelectionLevel.Fifth].SelectedItem).ActionType == ActionType.ZoneSetLevel && ControlTypeOfSelectedZone.IsChromaZoneControlType())
                    {
                        return PopulateCommandText();
                    }
                }
            }

            return EmptyString;
        }

        /// <summary>
        /// Level Ninth follows the same rule as level Eighth.
        /// </summary>
        public string HandleNinthLevelSelection()
        {
            return HandleEighthLevelSelection();
        }

        private void PopulateDataSourceForFifthLevel()
        {
            FillCommandActions();
            EnableLevel(SelectionLevel.Fifth);
        }

        /// <summary>
        /// Clears levels Fourth, Sixth, Seventh and Eighth first so choices from the previous zone
        /// do not remain. Plain level types list their enum at level Fourth. Colour and white
        /// tuning types open level Sixth onward and list their enum at level Seventh. Every other
        /// type counts as DimmedLight and expects a typed level. For QuantumUIStandardCommand
        /// nothing is listed, and ControlTypeOfSelectedZone keeps its earlier value.
        /// </summary>
        private void PopulateDataSourceForFourthLevel(object selectedItem)
        {
            if (selectedItem is ZoneModelView)
            {
                ClearDataSource(SelectionLevel.Fourth);
                ClearDataSource(SelectionLevel.Sixth);
                ClearDataSource(SelectionLevel.Seventh);
                ClearDataSource(SelectionLevel.Eighth);
                if (SelectedTerminalWindowCommand.CommandType == CommandType.QuantumStandardCommand)
                {
                    ControlType controlType = (CommandPropertiesWithLevelDictionary[SelectionLevel.Third].SelectedItem as ZoneModelView).ControlType;

                    switch (controlType)
                    {
                        case ControlType.Receptacle:
                            {
                                ControlTypeOfSelectedZone = ControlType.Receptacle;
                                AddDataSource(typeof(ZoneReceptacleLevel), SelectionLevel.Fourth);
                                break;
                            }
                        case ControlType.Switched:
                        case ControlType.Override:
                        case ControlType.GroupOnly:
                            {
                                ControlTypeOfSelectedZone = ControlType.Switched;
                                AddDataSource(typeof(ZoneSwitchedLevel), SelectionLevel.Fourth);
                                break;
                            }
                        case ControlType.FanSpeed:
                            {
                                ControlTypeOfSelectedZone = ControlType.FanSpeed;
                                AddDataSource(typeof(ZoneFanSpeedLevel), SelectionLevel.Fourth);
                                break;
                            }
                        case ControlType.CCO:
                        case ControlType.CCX:
                            {
                                ControlTypeOfSelectedZone = ControlType.CCX;
                                AddDataSource(typeof(ZoneCCOLevel), SelectionLevel.Fourth);
                                break;
                            }
                        case ControlType.Oblania:
                        case ControlType.Chroma:
                            {
                                // Oblania and Chroma keep their own value because their SetLevel
                                // bodies differ: Oblania gets a spectrum tuning request, and Chroma
                                // gets a dimmed level with colour tuning.
                                ControlTypeOfSelectedZone = controlType;
                                EnableSubsequentLevels(SelectionLevel.Sixth);
                                AddDataSource(typeof(ZoneOblaniaLevel), SelectionLevel.Seventh);
                                break;
                            }
                        case ControlType.DALI_CCT:
                            {
                                ControlTypeOfSelectedZone = controlType;
                                EnableSubsequentLevels(SelectionLevel.Sixth);
                                AddDataSource(typeof(ZoneDaliCCTLevel), SelectionLevel.Seventh);
                                break;
                            }
                        case ControlType.Lumaris:
                            {
                                ControlTypeOfSelectedZone = controlType;
                                EnableSubsequentLevels(SelectionLevel.Sixth);
                                AddDataSource(typeof(ZoneLumarisLevel), SelectionLevel.Seventh);
                                break;
                            }
                        default:
                            {
                                ControlTypeOfSelectedZone = ControlType.DimmedLight;

                                // Initialize the text box with empty
                                CommandPropertiesWithLevelDictionary[SelectionLevel.Fourth].SelectedItem = string.Empty;

                                break;
                            }
                    }
                }
            }
        }

        /// <summary>
        /// Appends every member of the enum type to the level's list in the order Enum.GetValues
        /// returns them. Each item is the boxed enum member itself, so its text is the member name.
        /// </summary>
        private void AddDataSource(Type type, SelectionLevel targetedlevel)
        {
            Array values = Enum.GetValues(type);

            foreach (var value in values)
            {
                CommandPropertiesWithLevelDictionary[targetedlevel].DataSource.Add(value);
            }

            // On 3rd level selection changed, the 4th level data source would have been repopulated with the values. During that time if the selection changed, we need to fetch the command text from on-screen field selection.
            if (CommandPropertiesWithLevelDictionary[targetedlevel].SelectedItem == null)
            {
                // With no earlier pick, the first enum member is selected, so a request built
                // right away already has a value for this level.
                CommandPropertiesWithLevelDictionary[targetedlevel].SelectedItem = values.GetValue(0);
            }
        }

        /// <summary>
        /// For zone Id 12, LeapActionID becomes "/zone/12". Without a zone at level Third, the
        /// earlier LeapActionID is kept.
        /// </summary>
        private string PopulateCommandText()
        {
            if (CommandPropertiesWithLevelDictionary[SelectionLevel.Third].SelectedItem is ZoneModelView)
            {
                LeapActionID = "/zone/" + (CommandPropertiesWithLevelDictionary[SelectionLevel.Third].SelectedItem as ZoneModelView).Id;
            }
            return PopulateLEAPRequestMessage();
        }

        /// <summary>
        /// With no CommandAction at level Fifth, the action defaults to Reset and falls through to
        /// the base request, as do Pulse and every other action not listed here. GetStatus sends a
        /// bare request to the status path, for example "/zone/12/status".
        /// </summary>
        protected override object RequestForLeapMessage()
        {
            object requestObject = null;
            ActionType commandAction = ActionType.Reset;

            if (CommandPropertiesWithLevelDictionary[SelectionLevel.Fifth].SelectedItem is CommandAction)
            {
                commandAction = ((CommandAction)CommandPropertiesWithLevelDictionary[SelectionLevel.Fifth].SelectedItem).ActionType;
            }

            switch (commandAction)
            {
                case ActionType.ZoneSetLevel:
                    requestObject = RequestMessageForZoneSetLevel();
                    break;
                case ActionType.ZoneGetLevel:
                    requestObject = RequestMessageForGetRequests(LeapActionID + "/status");
                    break;
                default:
                    requestObject = base.RequestForLeapMessage();
                    break;
            }

            return requestObject;
        }

        /// <summary>
        /// Switches on the reduced control type, not the zone's own one, so Override gets the
        /// switched body and CCO gets the CCO body. DaliCCT and Lumaris share the white tuning
        /// body. Any value not listed leaves the result null.
        /// </summary>
        private object RequestMessageForZoneSetLevel()
        {
            object request = null;
            switch (ControlTypeOfSelectedZone)
            {
                case ControlType.DimmedLight:
                    request = RequestMessageForDimmedLevel();
                    break;
                case ControlType.Receptacle:
                    request = RequestMessageForReceptacleLevel();
                    break;
                case ControlType.CCX:
                    request = RequestMessageForCCOLevel();
                    break;
                case ControlType.Switched:
                    request = RequestMessageForSwitchedLevel();
                    break;
                case ControlType.FanSpeed:
                    request = RequestMessageForFanSpeedLevel();
                    break;
                case ControlType.Oblania:
                    request = RequestMessageForOblaniaLoads();
                    break;
                case ControlType.DALI_CCT:
                case ControlType.Lumaris:
                    request = RequestMessageForWhiteTuningSmartLoads();
                    break;
                case ControlType.Chroma:
                    request = RequestMessageForColorSmartlampLoads();
                    break;
            }

            return request;
        }

        /// <summary>
        /// Same parsing rule as GetDecimalValueFromSelectedLevel, but for whole numbers. "75" gives
        /// 75 and "" gives null. "7.5", or an enum member with non-numeric text, comes back
        /// unchanged.
        /// </summary>
        private object GetIntegerValueFromSelectedLevel(SelectionLevel targetedLevel)
        {
            object selectedLevelObject = CommandPropertiesWithLevelDictionary[targetedLevel].SelectedItem;

            if (selectedLevelObject != null)
            {
                if (!int.TryParse(CommandPropertiesWithLevelDictionary[targetedLevel].SelectedItem.ToString(), out int valueSelectedInControl))
                {
                    if (string.IsNullOrEmpty(selectedLevelObject.ToString()))
                    {
                        selectedLevelObject = null;
                    }
                }
                else
                {
                    selectedLevelObject = valueSelectedInControl;
                }
            }

            return selectedLevelObject;
        }

        /// <summary>
        /// Builds the colour part of a Oblania or Chroma request from levels Seventh to Ninth. Level
        /// Seventh must hold a ZoneOblaniaLevel for the cast to succeed. The result is null when the
        /// values it reads are all empty.
        /// </summary>
        private object ColorTuningBodyForChromaZone()
        {
            object colorTuningBody = null;

            if ((ZoneOblaniaLevel)CommandPropertiesWithLevelDictionary[SelectionLevel.Seventh].SelectedItem != ZoneOblaniaLevel.WarmCool)
            {
                // XY
                object colorHueLevel = GetDecimalValueFromSelectedLevel(SelectionLevel.Eighth);

                object colorSaturationLevel = GetDecimalValueFromSelectedLevel(SelectionLevel.Ninth);

                // Either coordinate alone is enough. With level Eighth "0.31" and level Ninth
                // empty, the body is XYTuningLevel { X = 0.31, Y = null }.
                if (colorHueLevel != null || colorSaturationLevel != null)
                {
                    colorTuningBody = new
                    {
                        XYTuningLevel = new
                        {
                            X = colorHueLevel,
                            Y = colorSaturationLevel,
                        }
                    };
                }
            }
            else
            {
                // For WarmCool, the level Eighth value is read as a whole number and sent as
                // Kelvin; for example, "2700" gives Kelvin = 2700.
                object warmCoolMixLevel = GetIntegerValueFromSelectedLevel(SelectionLevel.Eighth);
                if (warmCoolMixLevel != null)
                {
                    // WCT
                    colorTuningBody = new
                    {
                        WhiteTuningLevel = new
                        {
                            Kelvin = warmCoolMixLevel
                        }
                    };
                }
            }

            return colorTuningBody;
        }

        /// <summary>
        /// The switched level is sent as the text of the level Fourth selection. When level Fourth
        /// had no selection, AddDataSource gave it one.
        /// </summary>
        private object RequestMessageForSwitchedLevel()
        {
            var zoneLeapRequest = new
            {
                Command = new
                {
                    CommandType = "GoToSwitchedLevel",
                    SwitchedLevelParameters = new
                    {
                        SwitchedLevel = CommandPropertiesWithLevelDictionary[SelectionLevel.Fourth].SelectedItem.ToString(),
                    }
                }
            };

            object request = RequestMessageForSelectedAction(zoneLeapRequest);

            return request;
        }

        private object RequestMessageForFanSpeedLevel()
        {
            var zoneLeapRequest = new
            {
                Command = new
                {
                    CommandType = "GoToFanSpeed",
                    FanSpeedParameters = new
                    {
                        FanSpeed = CommandPropertiesWithLevelDictionary[SelectionLevel.Fourth].SelectedItem.ToString()
                    }
                }
            };

            object request = RequestMessageForSelectedAction(zoneLeapRequest);

            return request;
        }

        /// <summary>
        /// Unlike the enum-based bodies, Level is parsed from typed text, so an empty box sends a
        /// null Level.
        /// </summary>
        private object RequestMessageForDimmedLevel()
        {
            var zoneLeapRequest = new
            {
                Command = new
                {
                    CommandType = "GoToDimmedLevel",
                    DimmedLevelParameters = new
                    {
                        Level = GetIntegerValueFromSelectedLevel(SelectionLevel.Fourth),
                    }
                }
            };

            object request = RequestMessageForSelectedAction(zoneLeapRequest);

            return request;
        }

        private object RequestMessageForReceptacleLevel()
        {
            var zoneLeapRequest = new
            {
                Command = new
                {
                    CommandType = "GoToReceptacleLevel",
                    ReceptacleLevelParameters = new
                    {
                        ReceptacleLevel = CommandPropertiesWithLevelDictionary[SelectionLevel.Fourth].SelectedItem.ToString(),
                    }
                }
            };

            object request = RequestMessageForSelectedAction(zoneLeapRequest);

            return request;
        }

        private object RequestMessageForCCOLevel()
        {
            var zoneLeapRequest = new
            {
                Command = new
                {
                    CommandType = "GoToCCOLevel",
                    CCOLevelParameters = new
                    {
                        CCOLevel = CommandPropertiesWithLevelDictionary[SelectionLevel.Fourth].SelectedItem.ToString()
                    }
                }
            };

            object request = RequestMessageForSelectedAction(zoneLeapRequest);

            return request;
        }

        /// <summary>
        /// Level Sixth supplies Vibrancy and level Fourth supplies Level, each as a whole number or
        /// null.
        /// </summary>
        private object RequestMessageForOblaniaLoads()
        {
            object transition = GetIntegerValueFromSelectedLevel(SelectionLevel.Sixth);

            object level = GetIntegerValueFromSelectedLevel(SelectionLevel.Fourth);

            var zoneLeapRequest = new
            {
                Command = new
                {
                    CommandType = "GoToSpectrumTuningLevel",
                    SpectrumTuningLevelParameters = new
                    {
                        Level = level,
                        Vibrancy = transition,
                        ColorTuningStatus = ColorTuningBodyForChromaZone(),
                    }
                }
            };

            object request = RequestMessageForSelectedAction(zoneLeapRequest);

            return request;
        }

        /// <summary>
        /// Chroma zones reuse the dimmed level command and add the colour part built from levels
        /// Seventh to Ninth.
        /// </summary>
        private object RequestMessageForColorSmartlampLoads()
        {
            object level = GetIntegerValueFromSelectedLevel(SelectionLevel.Fourth);

            var zoneLeapRequest = new
            {
                Command = new
                {
                    CommandType = "GoToDimmedLevel",
                    DimmedLevelParameters = new
                    {
                        Level = level,
                        ColorTuningStatus = ColorTuningBodyForChromaZone()
                    }
                }
            };

            object request = RequestMessageForSelectedAction(zoneLeapRequest);

            return request;
        }

        /// <summary>
        /// The level Eighth value, held in duration, is sent as Kelvin. With Fourth "50" and Eighth
        /// "3000", the parameters are { Level = 50, WhiteTuningLevel = { Kelvin = 3000 } }. With
        /// both empty, WhiteTuningLevelParameters is null.
        /// </summary>
        private object RequestMessageForWhiteTuningSmartLoads()
        {
            object level = GetIntegerValueFromSelectedLevel(SelectionLevel.Fourth);

            object duration = GetIntegerValueFromSelectedLevel(SelectionLevel.Eighth);

            object colorTuningLevel = null;
            object colorTuningStatus = null;

            if (duration != null)
            {
                colorTuningStatus = new
                {
                    Kelvin = duration,
                };
            }
            if (level != null || colorTuningStatus != null)
            {
                colorTuningLevel = new
                {
                    Level = level,
                    WhiteTuningLevel = colorTuningStatus
                };
            }

            var zoneLeapRequest = new
            {
                Command = new
                {
                    CommandType = "GoToWhiteTuningLevel",
                    WhiteTuningLevelParameters = colorTuningLevel
                }
            };

            object request = RequestMessageForSelectedAction(zoneLeapRequest);

            return request;
        }
    }
}

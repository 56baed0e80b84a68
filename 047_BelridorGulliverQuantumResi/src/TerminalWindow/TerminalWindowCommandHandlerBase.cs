/*
 * Holds the shared level dictionary and the helpers every terminal command handler uses to enable,
 * disable and fill selection levels, and turns a handler's request object into JSON. Subclasses
 * override GetCommandBody and RequestForLeapMessage. PopulateLEAPRequestMessage calls
 * RequestForLeapMessage, which by default wraps the body name in a Command. That Command then goes
 * into an envelope addressed to LeapActionID plus /commandprocessor.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Newtonsoft.Json;

using System;


using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.ModelViews.Utilities;


namespace Belridor.Gulliver.QuantumResi.TerminalWindow
{
    public abstract class TerminalWindowCommandHandlerBase : ITerminalWindowCommandHandler
    {
        #region Private Members

        /// <summary>
        /// Number of SelectionLevel members, used as the exclusive upper bound by the
        /// subsequent-level loops.
        /// </summary>
        private readonly int MaxSelectionLevels = Enum.GetValues(typeof(SelectionLevel)).Length;

        private string leapActionID;
        #endregion
        #region Properties

        /// <summary>
        /// Casts the second level's item directly: a null item gives null, and any other item that
        /// is not a command throws.
        /// </summary>
        protected TerminalWindowCommand SelectedTerminalWindowCommand
        {
            get { return (TerminalWindowCommand)CommandPropertiesWithLevelDictionary[SelectionLevel.Second].SelectedItem; }
        }

        internal ObservableDictionary<SelectionLevel, CommandProperties> CommandPropertiesWithLevelDictionary { get; set; }

        protected string EmptyString = string.Empty;
        public string LeapActionID
        {
            get { return leapActionID; }
            set
            {
                if (leapActionID != value)
                {
                    leapActionID = value;
                }
            }
        }

        #endregion
        #region Constructor

        protected TerminalWindowCommandHandlerBase() {}

        #endregion
        #region Helper Methods

        /// <summary>
        /// Covers the given level and every later one only when SelectionLevel values run
        /// consecutively from zero; each step clears that level's list and selection.
        /// </summary>
        protected void DisableSubsequentLevels(SelectionLevel selectionLevel)
        {
            for (int i = (int)selectionLevel; i < MaxSelectionLevels; i++)
            {
                DisableLevel((SelectionLevel)i);
            }
        }

        protected void EnableSubsequentLevels(SelectionLevel selectionLevel)
        {
            for (int i = (int)selectionLevel; i < MaxSelectionLevels; i++)
            {
                EnableLevel((SelectionLevel)i);
            }
        }

        /// <summary>
        /// Disabling also empties the list and the selection, so nothing stale from the level can
        /// reach a request.
        /// </summary>
        protected void DisableLevel(SelectionLevel selectionLevel)
        {
            CommandPropertiesWithLevelDictionary[selectionLevel].IsEnabled = false;
            ClearDataSource(selectionLevel);
            CommandPropertiesWithLevelDictionary[selectionLevel].SelectedItem = null;
        }

        /// <summary>
        /// Enabling keeps the list but clears the selection, which forces a fresh choice.
        /// </summary>
        protected void EnableLevel(SelectionLevel selectionLevel)
        {
            CommandPropertiesWithLevelDictionary[selectionLevel].IsEnabled = true;
            CommandPropertiesWithLevelDictionary[selectionLevel].SelectedItem = null;
        }

        protected void ClearDataSource(SelectionLevel selectionLevel)
        {
            CommandPropertiesWithLevelDictionary[selectionLevel].DataSource.Clear();
        }

        protected virtual string GetCommandBody()
        {
            string leapCommandBody = EmptyString;

            if (CommandPropertiesWithLevelDictionary[SelectionLevel.Fifth].SelectedItem is CommandAction)
            {
                leapCommandBody = ((CommandAction)CommandPropertiesWithLevelDictionary[SelectionLevel.Fifth].SelectedItem).BodyName;
            }
            return leapCommandBody;
        }

        /// <summary>
        /// The list is cleared first, so no actions from an earlier command remain; with no command
        /// selected, the level is left empty.
        /// </summary>
        protected void FillCommandActions()
        {           
            ClearDataSource(SelectionLevel.Fifth);
            if (SelectedTerminalWindowCommand != null)
            {
                foreach (CommandAction commandAction in SelectedTerminalWindowCommand.CommandActions)
                {
                    if (IsCommandActionSupported(commandAction))
                    {
                        CommandPropertiesWithLevelDictionary[SelectionLevel.Fifth].DataSource.Add(commandAction);
                    }
                }
            }
        }

        /// <summary>
        /// Starts from the action type's own support check. SimulateCCI_TryCompleteSync is also
        /// dropped when the third level holds a device whose scene controller is null.
        /// </summary>
        protected bool IsCommandActionSupported(CommandAction commandAction)
        {
            bool isSupported = commandAction.ActionType.IsSimulateAButtonInteractionSupported();
            if (commandAction.ActionType == ActionType.SimulateCCI_TryCompleteSync && CommandPropertiesWithLevelDictionary[SelectionLevel.Third].SelectedItem is DeviceModelViewBase && ((DeviceModelViewBase)CommandPropertiesWithLevelDictionary[SelectionLevel.Third].SelectedItem).SceneControllerModelView == null)
            {
                isSupported = false;
            }
            return isSupported;
        }

        protected virtual object RequestForLeapMessage()
        {
            return DefaultLeapRequestMessage(GetCommandBody());
        }

        /// <summary>
        /// Needs a command selected at the second level, because CommuniqueType is read from it.
        /// </summary>
        protected object RequestMessageForSelectedAction(object body)
        {
            return new
            {
                CommuniqueType = SelectedTerminalWindowCommand.CommuniqueType,
                Header = new { Url = LeapActionID + "/commandprocessor" },
                Body = body
            };
        }

        /// <summary>
        /// Null properties are left out of the JSON, so an unset optional value is missing from the
        /// text. A null request gives an empty string.
        /// </summary>
        public string PopulateLEAPRequestMessage()
        {
            var requestMessage = RequestForLeapMessage();
            var settings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };
            return requestMessage == null ? string.Empty : JsonConvert.SerializeObject(requestMessage, settings);
        }

        protected object DefaultLeapRequestMessage(string leapCommandBody)
        {
            object body = new { Command = new { CommandType = leapCommandBody } };
            return RequestMessageForSelectedAction(body);
        }
        #endregion
    }
}

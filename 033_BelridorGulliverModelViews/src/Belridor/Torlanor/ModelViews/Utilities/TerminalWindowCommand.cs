/*
 * Builds the command tree shown in the terminal window from CommandHierarchy.xml in the read-only
 * application folder, once until it is cleared. The CommandTypes and ActionTypes sections are
 * first turned into static name maps, dropping command types whose feature flag is off. The
 * Commands section then becomes a root group whose children are the command groups allowed for the
 * configured product type. Each group holds the commands whose type survived the map filter, and
 * each command holds its actions. All state is static and shared, and
 * TerminalWindowCommandsBasedOnLinkConnection reads the tree built by
 * AvailableTerminalWindowCommands, so that property must be read first.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.UIFramework.WpfCore;
using System.IO;

namespace Belridor.Gulliver.ModelViews.Utilities
{
    /// <summary>
    /// An action a command offers: its action type and body name, with BodyName empty when the XML
    /// gives none.
    /// </summary>
    public struct CommandAction
    {
        public ActionType ActionType
        {
            get;
            set;
        }

        public string BodyName
        {
            get;
            set;
        }
    }

    public sealed class TerminalWindowCommand : ModelViewBase
    {
        #region Private Fields

        /// <summary>
        /// Holds at most the single root group; a non-empty list means the tree is already built.
        /// </summary>
        private static readonly List<TerminalWindowCommand> commandList = new List<TerminalWindowCommand>();
        /// <summary>
        /// Maps ActionType names from the XML to their actions. It is filled with Add, so a
        /// repeated name in the XML throws.
        /// </summary>
        private static readonly Dictionary<string, CommandAction> actionTypeMap = new Dictionary<string, CommandAction>();
        /// <summary>
        /// Only command types that pass IsCommandTypeValid are present, which is how hidden
        /// commands are left out of the tree.
        /// </summary>
        private static readonly Dictionary<string, CommandType> commandTypeMap = new Dictionary<string, CommandType>();
        private readonly List<TerminalWindowCommand> childCommands = new List<TerminalWindowCommand>();
        private readonly List<CommandAction> commandActions = new List<CommandAction>();
        /// <summary>
        /// Parsed once and kept even after ClearCommandsDictionary, so a rebuild reads the same
        /// document again.
        /// </summary>
        private static XDocument xdoc = null;
        /// <summary>
        /// Caches the filtered root for each requested link connection type; ClearCommandsDictionary
        /// clears it.
        /// </summary>
        private static Dictionary<LinkConnectionType, List<TerminalWindowCommand>> LinkConnectionToTerminalCommands = new Dictionary<LinkConnectionType, List<TerminalWindowCommand>>();
        
        #endregion Private Fields

        #region Public Constructors

        public TerminalWindowCommand()
        {
            InitializeMyself();
        }

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// For the root these are command groups, and for a group they are its commands; commands
        /// built here get no children.
        /// </summary>
        public List<TerminalWindowCommand> ChildCommands
        {
            get
            {
                return this.childCommands;
            }
        }

        public List<CommandAction> CommandActions
        {
            get
            {
                return this.commandActions;
            }
        }

        public string Name
        {
            get;
            private set;
        }

        /// <summary>
        /// Checked with HasFlag when filtering by link, so it is used as a set of bits.
        /// </summary>
        public LinkConnectionType LinkConnection
        {
            get;
            private set;
        }

        public CommandType CommandType
        {
            get;
            private set;
        }
        public string CommuniqueType
        {
            get;
            set;
        }

        #endregion Public Properties

        //sensordata is a special command handled differently
        public static TerminalWindowCommand SensorDataCommandGroup;
        #region Public Methods

        public static List<TerminalWindowCommand> AvailableTerminalWindowCommands
        {
            get
            {
                if (commandList.Count > 0)
                {
                    return commandList;
                }

                if (xdoc == null)
                {
                    xdoc = XDocument.Load(Path.Combine(TorlanorCoreConfiguration.Instance.ApplicationFolderPathForReadOnlyFiles, "CommandHierarchy.xml"));
                }

                SensorDataCommandGroup = null;
                // The maps must be filled before the Commands section is read, because
                // AddCommandinCommandGroup looks every command and action up in them.
                PopulateCommandTypesMap();
                PopulateActionTypesMap();

                XElement commandsElement = xdoc.Element("Root").Element("Commands");
                // The Commands element itself becomes the root group, so it needs its own
                // NameI18String attribute.
                TerminalWindowCommand parentCommandGroup = CreateCommandGroup(commandsElement);
                parentCommandGroup.IsExpanded = new ContextualValue<bool>(parentCommandGroup, "IsExpanded", UIContext.Application, true);
                commandList.Add(parentCommandGroup);
                foreach (XElement commandGroupElement in commandsElement.Elements("CommandGroup"))
                {
                    TerminalWindowCommand childCommandGroup = CreateCommandGroup(commandGroupElement);

                    // Groups excluded for the product type are dropped along with their commands.
                    // Allowed groups are kept even if none of their commands pass the type filter.
                    if (CheckCommandGroupNameValidForThisProductType(childCommandGroup.Name))
                    {
                        parentCommandGroup.ChildCommands.Add(childCommandGroup);
                        AddCommandinCommandGroup(childCommandGroup, commandGroupElement);
                    }
                }
                return commandList;
            }
        }

        private static void AddCommandinCommandGroup(TerminalWindowCommand childCommandGroup, XElement commandGroupElement)
        {
            foreach (XElement commandElement in commandGroupElement.Elements("Command"))
            {
                // Need to check if the command exists in the commandTypeMap to prevent a crash when unsupported commands are present
                // in the CommandHierarchy.xml file
                if (commandTypeMap.ContainsKey(commandElement.Attribute("CommandType").Value))
                {
                    CommandType commandType = commandTypeMap[commandElement.Attribute("CommandType").Value];
                    // Commands without a LinkConnection attribute default to Both. If the
                    // attribute text does not parse, TryParse sets the value to the enum's zero
                    // value instead of keeping Both.
                    LinkConnectionType linkConnectionType = LinkConnectionType.Both;
                    if (commandElement.Attribute("LinkConnection") != null)
                    {
                        Enum.TryParse(commandElement.Attribute("LinkConnection").Value, out linkConnectionType);
                    }
                    // CommuniqueType is required: a Command element without it throws here.
                    TerminalWindowCommand command = new TerminalWindowCommand()
                    {
                        CommandType = commandTypeMap[commandElement.Attribute("CommandType").Value],
                        CommuniqueType = commandElement.Attribute("CommuniqueType").Value,
                        LinkConnection = linkConnectionType,
                        Name = commandType.GetValueString()
                    };
                    // Only the first group containing a GetSensorData command becomes
                    // SensorDataCommandGroup; later matches are ignored.
                    childCommandGroup.ChildCommands.Add(command);
                    //sensordata is a special command handled differently
                    if (command.CommandType == CommandType.GetSensorData&& SensorDataCommandGroup==null) SensorDataCommandGroup = childCommandGroup;
                    // Each Type must name an entry from the ActionTypes section, otherwise the
                    // dictionary lookup throws.
                    foreach (XElement actionElement in commandElement.Elements("ActionType"))
                    {
                        command.CommandActions.Add(actionTypeMap[actionElement.Attribute("Type").Value]);
                    }
                }
            }
        }

        /// <summary>
        /// Returns a root holding only the groups that have at least one command whose
        /// LinkConnection contains every bit of the requested value, and caches it per value. Only
        /// the list is new: the groups are the same instances as in the main tree and still hold
        /// all their commands, including ones for other link types. Reading commandList[0] throws
        /// unless AvailableTerminalWindowCommands has built the tree.
        /// </summary>
        public static List<TerminalWindowCommand> TerminalWindowCommandsBasedOnLinkConnection(LinkConnectionType linkConnection)
        {   
            if (!LinkConnectionToTerminalCommands.ContainsKey(linkConnection))
            {
                List<TerminalWindowCommand> terminalCommands = new List<TerminalWindowCommand>() { new TerminalWindowCommand() };
                // Create a local copy
                foreach (TerminalWindowCommand terminalCommand in TerminalWindowCommand.commandList[0].ChildCommands)
                {
                    if (terminalCommand.ChildCommands.Count > 0)
                    {
                        foreach (TerminalWindowCommand terminalWindowCommand in terminalCommand.ChildCommands)
                        {
                            // The break adds each group once, on its first matching command.
                            if (terminalWindowCommand.LinkConnection.HasFlag(linkConnection))
                            {
                                terminalCommands[0].ChildCommands.Add(terminalCommand);
                                break;
                            }
                        }
                    }
                }
                LinkConnectionToTerminalCommands.Add(linkConnection, terminalCommands);
            }
            return LinkConnectionToTerminalCommands[linkConnection];
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Names the group from the I18N string whose key is the NameI18String attribute, looked up
        /// with a null culture; groups always carry CommandType.None.
        /// </summary>
        private static TerminalWindowCommand CreateCommandGroup(XElement commandGroupElement)
        {
            return new TerminalWindowCommand()
            {
                CommandType = CommandType.None,
                Name = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.FromObject(commandGroupElement.Attribute("NameI18String").Value), (CultureInfo)null)
            };
        }

        private static void PopulateActionTypesMap()
        {
            foreach (XElement actionTypeElement in xdoc.Element("Root").Element("ActionTypes").Elements("ActionType"))
            {
                // EnumValue must be an integer string, since Convert.ToInt32 throws on anything
                // else. The number is cast directly, so any integer is accepted as an ActionType.
                actionTypeMap.Add(actionTypeElement.Attribute("Name").Value, new CommandAction()
                {
                    ActionType = (ActionType)Convert.ToInt32(actionTypeElement.Attribute("EnumValue").Value),
                    BodyName = actionTypeElement.Attribute("BodyName") == null ? "" : actionTypeElement.Attribute("BodyName").Value
                });
            }
        }

        private static void PopulateCommandTypesMap()
        {
            foreach (XElement commandTypeElement in xdoc.Element("Root").Element("CommandTypes").Elements("CommandType"))
            {
                // Types that fail IsCommandTypeValid are not added, so their Command elements are
                // skipped later.
                CommandType value = (CommandType)Convert.ToInt32(commandTypeElement.Attribute("Value").Value);
                if (IsCommandTypeValid(value))
                {
                   commandTypeMap.Add(commandTypeElement.Attribute("Name").Value,value);
                }
            }
        }

        /// <summary>
        /// Compares the group's display name against localized names. The first two product types
        /// hide the smart-sensing group and the next two hide the watchdog group, while every other
        /// product keeps all groups. A match needs this CurrentUICulture lookup to return the same
        /// text as the null-culture lookup in CreateCommandGroup.
        /// </summary>
        private static bool CheckCommandGroupNameValidForThisProductType(string commandGroupName)
        {
            bool returnValue = true;
            switch (TorlanorConfiguration.Instance.ProductType)
            {
                case ProductType.RadioRa3Processor:
                case ProductType.HomeWorksProcessor:
                    if (commandGroupName == VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.TerminalWindowCommandGroupName_SmartSensing, I18NManager.CurrentUICulture))
                    {
                        returnValue = false;
                    }
                    break;
                case ProductType.Quantum:
                case ProductType.QuantumStudio:
                    if (commandGroupName == VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.TerminalWindowCommandGroupName_Watchdog, I18NManager.CurrentUICulture))
                    {
                        returnValue = false;
                    }
                    break;
                default:
                    break;
            }
            return returnValue;
        }
        //Hide the commands that should be hidden
        private static bool IsCommandTypeValid(CommandType commandType)
        {
            // A command type is shown only if its feature flag is on. The three sensor-reading
            // types are also hidden when the configured product passes the check below.
            bool isFeatureFlagEnabled = commandType.IsFeatureFlagEnabled();

            if (isFeatureFlagEnabled)
            {
                if (commandType == CommandType.GetSensorReading ||
                    commandType == CommandType.GetAmbientLightSensorReading ||
                    commandType == CommandType.GetTemperatureSensorReading)
                {
                    isFeatureFlagEnabled = !(TorlanorConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct());
                }
            }

            return isFeatureFlagEnabled;
        }

        /// <summary>
        /// Empties the root list, both type maps and the per-link cache, so the next read of
        /// AvailableTerminalWindowCommands rebuilds the tree. xdoc keeps its old value, and
        /// SensorDataCommandGroup keeps its old value until the rebuild.
        /// </summary>
        public static void ClearCommandsDictionary()
        {
            commandList.Clear();
            actionTypeMap.Clear();
            commandTypeMap.Clear();
            LinkConnectionToTerminalCommands.Clear();
        }
        #endregion Private Methods
    }
}

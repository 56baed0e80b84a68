/*
 * Holds the ballast command table, in which each command type maps to a command code and a
 * frequency read from an XML file beside the application. BallastCommandManager is a singleton
 * that builds the map on first access to CommandTypeToCommandInfoMap and keeps it until OnCleanUp
 * clears it. After that, the next access reads the file again. A missing file, or a file without a
 * CommandCodes root, leaves an empty map that stays cached.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects.BallastAddressing
{
    /// <summary>
    /// Immutable pair of a ballast command code and its frequency, both set only by the
    /// constructor.
    /// </summary>
    public class BallastCommandInfo
    {
        #region Variables

        private ushort _commandCode;
        private ushort _frequency;

        #endregion

        #region Properties

        public ushort CommandCode { get { return _commandCode; } }
        public ushort Frequency { get { return _frequency; } }

        #endregion

        #region Constructor
        public BallastCommandInfo(ushort commandCode, ushort commandFrequency)
        {
            _commandCode = commandCode;
            _frequency = commandFrequency;
        }
        #endregion
    }

    public class BallastCommandManager : Singleton<BallastCommandManager>
    {
        #region Variables

        /// <summary>
        /// Null until the first read and again after OnCleanUp.
        /// </summary>
        private Dictionary<BallastCommandType, BallastCommandInfo> _commandTypeToCommandInfoMap;
        private const string ballastCommandsDirectoryName = "Ballast";
        private const string ballastCommandFileName = "BallastCommands.xml";
        private const string commandRootNodeName = "CommandCodes";
        private const string commandNodeName = "Command";
        private const string enumValueAttributeName = "EnumValue";
        private const string commandCodeAttributeName = "Code";
        private const string commandFrequencyAttributeName = "Frequency";
        /// <summary>
        /// Base used to parse the Code attribute as hexadecimal.
        /// </summary>
        private const int hexadecimalBase = 16;
        #endregion

        #region Constructor
        private BallastCommandManager()
        {
        }
        #endregion

        #region Public Methods

        public Dictionary<BallastCommandType, BallastCommandInfo> CommandTypeToCommandInfoMap
        {
            get
            {
                if (_commandTypeToCommandInfoMap == null)
                {
                    // The empty dictionary is assigned before populating because
                    // PopulateCommandTypeToCommandInfoMapping adds through this property. If the
                    // field were still null, that call would re-enter this branch.
                    _commandTypeToCommandInfoMap = new Dictionary<BallastCommandType, BallastCommandInfo>();
                    PopulateCommandTypeToCommandInfoMapping();
                }
                return _commandTypeToCommandInfoMap;
            }
        }

        #endregion

        #region Private Methods

        private void PopulateCommandTypeToCommandInfoMapping()
        {
            // The file is looked up as Ballast/BallastCommands.xml under the application base
            // directory.
            string ballastCommandFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ballastCommandsDirectoryName, ballastCommandFileName);
            if (File.Exists(ballastCommandFilePath))
            {
                XDocument document = XDocument.Load(ballastCommandFilePath);
                if (document != null)
                {
                    XElement rootElement = document.Element(commandRootNodeName);
                    if (rootElement != null)
                    {
                        foreach (XElement element in rootElement.Elements(commandNodeName))
                        {
                            // Each Command element needs EnumValue, Code and Frequency attributes.
                            // A missing attribute throws, and a non-numeric value makes the parse
                            // throw. Only Code is trimmed before parsing.
                            BallastCommandType commandType = (BallastCommandType)(int.Parse(element.Attribute(enumValueAttributeName).Value));
                            // Example: Code="1A" gives command code 26.
                            ushort commandCode = Convert.ToUInt16(element.Attribute(commandCodeAttributeName).Value.Trim(), hexadecimalBase);
                            ushort commandFrequency = ushort.Parse(element.Attribute(commandFrequencyAttributeName).Value);

                            BallastCommandInfo commandInfo = new BallastCommandInfo(commandCode, commandFrequency);

                            // A repeated EnumValue makes Add throw ArgumentException.
                            CommandTypeToCommandInfoMap.Add(commandType, commandInfo);
                        }
                    }
                }
            }
        }

        #endregion

        protected override void OnCleanUp()
        {
            // Dropping the map makes the next property access reload the file.
            _commandTypeToCommandInfoMap = null;
        }
    }
}

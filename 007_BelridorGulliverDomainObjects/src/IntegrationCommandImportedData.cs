/*
 * Holds one integration command row read from CSV and copies it onto an IntegrationCommand.
 * InitializeFromCsvFile picks four columns by exact header text, and the owning set later claims
 * this row by matching CommandSetName. ImportToInternal writes the name, the direction and the
 * command data, converting data from an ASCII set to hex. The row has no children and Validate
 * does nothing, so it never marks itself invalid.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure;

namespace Belridor.Gulliver.DomainObjects
{
    internal class IntegrationCommandImportedData : ImportedData
    {
        internal string CommandDirection { get; private set; }
        internal string UserFormattedString { get; private set; }
        /// <summary>
        /// IntegrationCommandSetImportedData.AddChildren compares this with a set's Name by plain
        /// string equality, which is case-sensitive.
        /// </summary>
        internal string CommandSetName { get; private set; }
        internal override Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType ObjectType
        {
            get { return Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.IntegrationCommand; }
        }

        internal override void Validate()
        {
        }

        /// <summary>
        /// Columns with other headers are ignored. A missing column leaves its property null, and a
        /// null direction makes GetCommandDirection throw during import.
        /// </summary>
        internal override void InitializeFromCsvFile(Dictionary<string, string> row)
        {
            foreach (KeyValuePair<string, string> pair in row)
            {
                switch (pair.Key)
                {
                    case "Command Set":
                        CommandSetName = pair.Value;
                        break;
                    case "Command Name":
                        Name = pair.Value;
                        break;
                    case "Command Direction (To 3rd Party = To, From 3rd Party = From, To & From 3rd Party = Both)":
                        CommandDirection = pair.Value;
                        break;
                    case "Command Data":
                        UserFormattedString = pair.Value;
                        break;
                }
            }
        }

        /// <summary>
        /// Always returns true; a target that is not an IntegrationCommand is left unchanged.
        /// </summary>
        protected override bool ImportToInternal(ProjectDomainObjectBase target)
        {
            bool bResult = true;
            IntegrationCommand integrationCommand = target as IntegrationCommand;
            if (integrationCommand != null)
            {
                integrationCommand.Name = Name;
                integrationCommand.CommandDirection = ImportExportCsvUtility.GetCommandDirection(CommandDirection);
                IntegrationCommandSet parentCommandSet = integrationCommand.BelridorParent as IntegrationCommandSet;
                string convertedCommandToHex = UserFormattedString;
                // Data passes through unchanged for a Hex set or when the parent is not a command
                // set. For an ASCII set, UnEscape first turns sequences such as \r into real
                // characters, and the hex conversion is applied to that result.
                if (parentCommandSet != null && parentCommandSet.FormatEntered == CommandFormatType.ASCII)
                {
                    convertedCommandToHex = Belridor.Gulliver.Infrastructure.Utilities.HexAndASCIIStringConversionUtilities.GetHexFromASCII(ImportExportCsvUtility.UnEscape(UserFormattedString));
                }
                integrationCommand.UserFormattedString = convertedCommandToHex;
            }
            return bResult;
        }

        protected override bool ImportToChildrenInternal(ProjectDomainObjectBase target)
        {
            return true;
        }

        internal override List<ImportedData> AddChildren(List<ImportedData> importedDataList)
        {
            return importedDataList;
        }

        internal override List<ImportedData> RemoveInvalidData()
        {
            return new List<ImportedData>();
        }

        internal override List<ImportedData> GetAllChildren()
        {
            return new List<ImportedData>();
        }
    }
}

/*
 * Holds one integration command set row and the command rows that belong to it, and imports them
 * into an IntegrationCommandSet. AddChildren claims the command rows whose set name matches.
 * Validate marks the set invalid when none of its commands is valid, and RemoveInvalidData drops
 * invalid commands. ImportToInternal then copies the set's fields, and ImportToChildrenInternal
 * fills the set's commands, reusing its existing first command and adding new ones after it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    internal class IntegrationCommandSetImportedData : ImportedData
    {
        /// <summary>
        /// Created lazily by ChildIntegrationCommands, so it is never null once read through the
        /// property.
        /// </summary>
        List<ImportedData> childIntegrationCommands = null;
        internal string FormatEntered { get; private set; }
        internal string RS232TerminatorString { get; private set; }

        internal override Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType ObjectType
        {
            get { return Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.IntegrationCommandSet; }
        }

        internal List<ImportedData> ChildIntegrationCommands
        {
            get
            {
                if (childIntegrationCommands == null)
                {
                    childIntegrationCommands = new List<ImportedData>();
                }
                return childIntegrationCommands;
            }
        }

        /// <summary>
        /// A set that is already invalid does not validate its commands. A valid set with no
        /// command rows, or with none valid, becomes invalid.
        /// </summary>
        internal override void Validate()
        {
            if (IsValid)
            {
                ChildIntegrationCommands.ForEach(importedData => importedData.Validate());
                if (ChildIntegrationCommands.Where(command => command.IsValid).Count() == 0)
                {
                    MarkInvalid();
                }
            }
        }

        /// <summary>
        /// Columns with other headers are ignored, so rows shared with command columns can be
        /// passed in whole.
        /// </summary>
        internal override void InitializeFromCsvFile(Dictionary<string, string> row)
        {
            foreach (KeyValuePair<string, string> pair in row)
            {
                switch (pair.Key)
                {
                    case "Command Set":
                        Name = pair.Value;
                        break;
                    case "Terminator String":
                        RS232TerminatorString = pair.Value;
                        break;
                    case "Data Format (ASCII or Hex)":
                        FormatEntered = pair.Value;
                        break;
                }
            }
        }

        /// <summary>
        /// Loops over the given list while removing from a copy, so removal does not disturb the
        /// loop. Claimed commands then get the leftovers, which they return unchanged, and the rows
        /// no set claimed are handed back.
        /// </summary>
        internal override List<ImportedData> AddChildren(List<ImportedData> importedDataList)
        {
            List<ImportedData> unUsedChildren = new List<ImportedData>(importedDataList);

            foreach (ImportedData childData in importedDataList)
            {
                IntegrationCommandImportedData commandData = childData as IntegrationCommandImportedData;
                if (commandData != null && commandData.CommandSetName == Name)
                {
                    ChildIntegrationCommands.Add(commandData);
                    unUsedChildren.Remove(childData);
                }
            }

            foreach (ImportedData child in ChildIntegrationCommands)
            {
                unUsedChildren = child.AddChildren(unUsedChildren);
            }
            return unUsedChildren;
        }

        internal override List<ImportedData> RemoveInvalidData()
        {
            // Invalid commands are collected before removal so they can be returned; the valid
            // commands left report no invalid children of their own.
            List<ImportedData> invalidIO = ChildIntegrationCommands.Where(data => !data.IsValid).ToList();
            ChildIntegrationCommands.RemoveAll(data => !data.IsValid);
            invalidIO.AddRange(ChildIntegrationCommands.SelectMany(command => command.RemoveInvalidData()));

            return invalidIO;
        }

        protected override bool ImportToInternal(ProjectDomainObjectBase target)
        {
            bool bResult = true;
            IntegrationCommandSet integrationCommandSet = target as IntegrationCommandSet;
            if (integrationCommandSet != null)
            {
                integrationCommandSet.Name = Name;
                // Enum.Parse ignores case, so "ascii" gives ASCII; a null or unknown value throws.
                integrationCommandSet.FormatEntered = (CommandFormatType)Enum.Parse(typeof(CommandFormatType), FormatEntered, true);
                integrationCommandSet.RS232TerminatorString = RS232TerminatorString;
            }
            return bResult;
        }

        /// <summary>
        /// Returns true when at least one command row was imported. On the command limit, the
        /// current row is marked not imported and the loop stops; any other PreValidationException
        /// is rethrown.
        /// </summary>
        protected override bool ImportToChildrenInternal(ProjectDomainObjectBase target)
        {
            bool atleastOneChildCreated = false;
            IntegrationCommandSet integrationCommandSet = target as IntegrationCommandSet;
            if (integrationCommandSet != null)
            {
                IntegrationCommand newCommand = null;
                for (int i = 0; i < ChildIntegrationCommands.Count; i++)
                {
                    try
                    {
                        // The first row reuses the command already at index 0 of the set, and
                        // every later row adds a new one.
                        newCommand = i == 0 ? integrationCommandSet.ObservableIntegrationCommands[i] : integrationCommandSet.AddNewIntegrationCommand();
                    }
                    catch (PreValidationException ex)
                    {
                        if (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.IntegrationCommandSetMaxLimitReached)
                        {
                            ChildIntegrationCommands[i].MarkNotImported();
                            break;
                        }
                        throw;
                    }
                    // A failed new command is deleted, but the reused first command is kept here,
                    // because the set may need it if nothing else imports.
                    if (!ChildIntegrationCommands[i].ImportTo(newCommand) && i != 0)
                    {
                        newCommand.Delete();
                    }
                }
                atleastOneChildCreated = ChildIntegrationCommands.Any(commandData => commandData.IsImportedToDO);
                // Example: row A fails and row B imports, so the set holds [A's command, B]. The
                // count is 2 and row 0 was not imported, so the first command is deleted, leaving
                // [B].
                if (atleastOneChildCreated && integrationCommandSet.ObservableIntegrationCommands.Count > 1 && !ChildIntegrationCommands.ElementAt(0).IsImportedToDO)
                {
                    integrationCommandSet.ObservableIntegrationCommands.ElementAt(0).Delete();
                }
            }

            return atleastOneChildCreated;
        }

        internal override List<ImportedData> GetAllChildren()
        {
            return ChildIntegrationCommands;
        }
    }
}

/*
 * Serves as the project-level root of the imported-data tree, and its only children are
 * integration command sets. AddChildren claims every command-set node from the flat list read from
 * the file, then lets each set claim its own children from whatever remains. Validate,
 * RemoveInvalidData and ImportToChildrenInternal then work across those sets. The root carries no
 * CSV row and writes nothing to the target itself, so its success depends entirely on its
 * children.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System.Collections.Generic;
using System.Linq;
using System;

namespace Belridor.Gulliver.DomainObjects
{
  internal class DomainImportedData : ImportedData
  {
    private List<ImportedData> childIntegrationCommandSets;

    internal override ObjectType ObjectType
    {
      get { return ObjectType.Project; }
    }

    internal List<ImportedData> ChildIntegrationCommandSets
    {
      get
      {
        // The list is created on first access, so callers never see null.
        if (childIntegrationCommandSets == null)
        {
          childIntegrationCommandSets = new List<ImportedData>();
        }

        return childIntegrationCommandSets;
      }
    }

    internal override void Validate()
    {
      // Children are validated only while the root is still valid. If no set survives validation,
      // the root is marked invalid, and MarkInvalid then marks every set invalid as well.
      if (IsValid)
      {
        ChildIntegrationCommandSets.ForEach(commandSet => commandSet.Validate());
        if (ChildIntegrationCommandSets.Count(commandSet => commandSet.IsValid) == 0)
        {
          MarkInvalid();
        }
      }
    }

    internal override void InitializeFromCsvFile(Dictionary<string, string> row)
    {
      // The root is never built from a CSV row; it is created from the import parent's object type
      // instead.
      throw new NotSupportedException();
    }

    internal override List<ImportedData> AddChildren(List<ImportedData> importedDataList)
    {
      // Works on a copy so that claimed items can be removed while the original list is iterated.
      // For example, with [set A, command 1, set B], both sets are claimed, then A and then B are
      // offered [command 1]. Whatever neither of them takes is returned as unconsumed.
      List<ImportedData> unconsumedImportedDataList = new List<ImportedData>(importedDataList);
      foreach (ImportedData data in importedDataList)
      {
        IntegrationCommandSetImportedData commandSetData = data as IntegrationCommandSetImportedData;
        if (commandSetData != null)
        {
          ChildIntegrationCommandSets.Add(commandSetData);
          unconsumedImportedDataList.Remove(data);
        }
      }

      foreach (ImportedData commandSetData in ChildIntegrationCommandSets)
      {
        unconsumedImportedDataList = commandSetData.AddChildren(unconsumedImportedDataList);
      }

      return unconsumedImportedDataList;
    }

    protected override bool ImportToInternal(ProjectDomainObjectBase target)
    {
      return true;
    }

    protected override bool ImportToChildrenInternal(ProjectDomainObjectBase target)
    {
      Domain domain = target as Domain;
      bool isImportSuccessful = false;
      if (domain != null)
      {
        IntegrationCommandSet newCommandSet = null;
        foreach (ImportedData commandSetData in ChildIntegrationCommandSets)
        {
          // Each set gets a fresh IntegrationCommandSet on the domain. A set that fails to import
          // is deleted so that no empty set remains, and the loop goes on with the next one.
          newCommandSet = domain.AddNewIntegrationCommandSet();
          if (!commandSetData.ImportTo(newCommandSet))
          {
            newCommandSet.Delete();
            continue;
          }
        }

        // True when at least one set imported. A target that is not a Domain always gives false.
        isImportSuccessful = !ChildIntegrationCommandSets.All(commandSetData => !commandSetData.IsImportedToDO);
      }
      return isImportSuccessful;
    }

    internal override List<ImportedData> RemoveInvalidData()
    {
      List<ImportedData> invalidData = new List<ImportedData>();
      // Invalid sets are collected before they are removed. After that, each remaining set's own
      // invalid descendants are added to the same list.
      invalidData.AddRange(ChildIntegrationCommandSets.Where(data => !data.IsValid).ToList());
      ChildIntegrationCommandSets.RemoveAll(data => !data.IsValid);
      invalidData.AddRange(ChildIntegrationCommandSets.SelectMany(commandSet => commandSet.RemoveInvalidData()));
      return invalidData;
    }

    internal override List<ImportedData> GetAllChildren()
    {
      return ChildIntegrationCommandSets;
    }
  }
}

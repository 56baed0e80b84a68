/*
 * Models an imported processor system whose only children are integration command sets.
 * AddChildren takes the command-set entries out of a flat import list and then passes the
 * leftovers to each command set in turn. Validate, RemoveInvalidData and ImportToChildrenInternal
 * all walk that same child list. The processor system's own import step does no work. Importing
 * succeeds only when at least one child command set ended up as a domain object. Building one from
 * a CSV row is not supported.
 */
namespace Belridor.Gulliver.DomainObjects;

internal class ProcessorSystemImportedData : ImportedData
{
    private List<ImportedData> childIntegrationCommandSets;

    internal override Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType ObjectType
    {
        get
        {
            return Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.ProcessorSystem;
        }
    }

    internal List<ImportedData> ChildIntegrationCommandSets
    {
        get
        {
            // The list is created on first access, so callers and the other members never see
            // null.
            if (childIntegrationCommandSets == null)
            {
                childIntegrationCommandSets = new List<ImportedData>();
            }

            return childIntegrationCommandSets;
        }
    }

    internal override void Validate()
    {
        if (IsValid)
        {
            ChildIntegrationCommandSets.ForEach(commandSet => commandSet.Validate());

            // if the object has children but none of them are valid, then mark this as invalid as well
            if (ChildIntegrationCommandSets.Count(commandSet => commandSet.IsValid) == 0)
            {
                // A processor system with no command sets at all also reaches this line, because
                // the count of valid children is then zero.
                MarkInvalid();
            }
        }
    }

    internal override void InitializeFromCsvFile(Dictionary<string, string> row)
    {
        throw new NotSupportedException();
    }

    internal override List<ImportedData> AddChildren(List<ImportedData> importedDataList)
    {
        // Items are removed from a copy so the list being enumerated is never changed mid-loop.
        var remainingData = new List<ImportedData>(importedDataList);
        foreach (var importedData in importedDataList)
        {
            if (importedData is IntegrationCommandSetImportedData integrationCommandSet)
            {
                ChildIntegrationCommandSets.Add(integrationCommandSet);
                remainingData.Remove(importedData);
            }
        }

        // Every command set is claimed before any grandchildren are handed out. Each command set
        // receives what earlier siblings left and returns what it did not take, so child order
        // decides who claims an item.
        foreach (var integrationCommandSet in ChildIntegrationCommandSets)
        {
            remainingData = integrationCommandSet.AddChildren(remainingData);
        }

        return remainingData;
    }

    protected override bool ImportToInternal(ProjectDomainObjectBase target)
    {
        // No need for any specific work here - all the work is covered by the children
        return true;
    }

    protected override bool ImportToChildrenInternal(ProjectDomainObjectBase target)
    {
        var processorSystem = target as ProcessorSystem;
        var areChildrenImported = false;
        if (processorSystem is not null)
        {
            IntegrationCommandSet newCommandSet = null;
            foreach (var commandSetData in ChildIntegrationCommandSets)
            {
                // A command set is created before its data is imported and deleted if the import
                // fails, so failed data leaves no empty command set behind.
                newCommandSet = processorSystem.AddNewIntegrationCommandSet();
                if (!commandSetData.ImportTo(newCommandSet))
                {
                    newCommandSet.Delete();
                }
            }
            // The result comes from each child's IsImportedToDO flag rather than from the ImportTo
            // return values in the loop.
            areChildrenImported = ChildIntegrationCommandSets.Any(commandSetData => commandSetData.IsImportedToDO);
        }

        return areChildrenImported;
    }

    internal override List<ImportedData> RemoveInvalidData()
    {
        var invalidDataList = new List<ImportedData>();

        // Invalid command sets are collected before they are removed. Invalid data is then
        // gathered from inside the surviving ones, so the result holds both levels.
        invalidDataList.AddRange(ChildIntegrationCommandSets.Where(data => !data.IsValid).ToList());
        ChildIntegrationCommandSets.RemoveAll(data => !data.IsValid);
        invalidDataList.AddRange(ChildIntegrationCommandSets.SelectMany(commandSet => commandSet.RemoveInvalidData()));
        return invalidDataList;
    }

    internal override List<ImportedData> GetAllChildren()
    {
        // Returns the live child list, so changes a caller makes affect this object.
        return ChildIntegrationCommandSets;
    }
}

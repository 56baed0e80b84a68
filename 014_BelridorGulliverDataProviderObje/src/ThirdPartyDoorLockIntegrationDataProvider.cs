/*
 * Produces, for each target system, the processor data for every cached integration command set
 * that contains a supported CELS command. GetData runs three builders in a fixed order over one
 * growing list. First come the lookup tables and their third-party entries. Next come the command
 * events, each pointing at a lookup table by ObjectID. Last come the field associations, which
 * point at both an event and the command's own field record. The static configuration parser
 * supplies the tables, events and door commands, the command set supplies its commands, and the
 * finished list is appended to every system the set transfers to.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.CacheLoader;
using Belridor.Gulliver.DomainObjects.ThirdPartyDoorLockIntegration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class ThirdPartyDoorLockIntegrationDataProvider : IDataProvider
    {
        protected bool isDisposed = false;

        /// <summary>
        /// Maps a system ID to the data objects that system receives; filled once by the
        /// constructor and set to null by Dispose. A system that receives no command set has no
        /// key.
        /// </summary>
        public Dictionary<uint, IList<IDataObject>> SystemDataObjects { get; private set; }
        public ThirdPartyDoorLockIntegrationDataProvider(IEnumerable<uint> systemIds)
        {
            SystemDataObjects = GetData(systemIds);
        }

        private Dictionary<uint, IList<IDataObject>> GetData(IEnumerable<uint> systemIds)
        {
            var systemDomainObjectsMap = new Dictionary<uint, IList<IDataObject>>();

            // Called only for its effect on the cache before the CacheManager query below; its
            // return value is not used.
            CacheLoader.GetAllObjectsOfType(ObjectType.IntegrationCommandSet);

            // Only sets with at least one supported CELS command are built; other sets contribute
            // nothing to any system.
            var integrationCommandSets = CacheManager.GetAll(ObjectType.IntegrationCommandSet).OfType<IntegrationCommandSet>().Where(commandSet => commandSet.ContainsSupportedCELSCommand());

            foreach (var integrationCommandSet in integrationCommandSets)
            {
                var transferToSystemIds = DataProviderBase.GetTransferToSystemIds(integrationCommandSet, systemIds);
                // A set that transfers to none of the requested systems is skipped before any data
                // is created.
                if (transferToSystemIds.Any())
                {
                    var dataObjects = new List<IDataObject>();
                    var integrationParentId = integrationCommandSet.Id;
                    var integrationParentType = (long)integrationCommandSet.ObjectType;

                    // Order matters: events find their tables among the objects already in
                    // dataObjects, and field associations find their events the same way, so
                    // building a later group earlier leaves its lookup with nothing to match.
                    dataObjects.AddRange(CreateStringConversionEventDataLookUpTableData(integrationParentId, integrationParentType));
                    dataObjects.AddRange(CreateIntegrationCommandEventData(integrationParentId, integrationParentType, dataObjects.OfType<StringConversionEventDataLookUpTableData>()));
                    dataObjects.AddRange(CreateFieldAssociationData(integrationCommandSet, dataObjects.OfType<IntegrationCommandEventData>()));

                    // The same object instances are appended to the list of every target system,
                    // not built again per system.
                    AddToSystemDomainObjects(transferToSystemIds, dataObjects, ref systemDomainObjectsMap);
                }
            }
            return systemDomainObjectsMap;
        }

        private IEnumerable<IDataObject> CreateStringConversionEventDataLookUpTableData(long parentId, long parentType)
        {
            var eventData = new List<IDataObject>();

            // Every configured lookup table is emitted again for each command set, parented to
            // that set's ID and object type.
            foreach (StringConversionEventLookupTable lookupTable in ThirdPartyDoorLockIntegrationConfigurationParser.Instance.ThirdPartyDoorLockIntegrationConfiguration.StringConversionLookupTableList)
            {
                var lookupTableData = new StringConversionEventDataLookUpTableData(lookupTable.Name, parentId, parentType);
                eventData.Add(lookupTableData);

                foreach (var thirdpartyEvents in lookupTable.StringConversionEventThirdPartyDataList)
                {
                    // Each third-party entry is linked to its table through the table's ObjectID,
                    // which is why the table object is created first.
                    eventData.Add(new StringConversionEventDataLookUpTableThirdPartyData(lookupTableData.ObjectID, thirdpartyEvents));
                }
            }
            return eventData;
        }

        private IEnumerable<IDataObject> CreateIntegrationCommandEventData(long parentId, long parentType, IEnumerable<StringConversionEventDataLookUpTableData> lookupTableList)
        {
            var dataObjects = new List<IDataObject>();
            foreach (var commandEvent in ThirdPartyDoorLockIntegrationConfigurationParser.Instance.ThirdPartyDoorLockIntegrationConfiguration.IntegrationCommandEventList)
            {
                // Matches by exact name against RefEventConverter; with no match lookupTableId
                // stays null, and with duplicate names the first table wins.
                var lookupTableData = lookupTableList.FirstOrDefault(lookupTable => lookupTable.Name == commandEvent.RefEventConverter);
                long? lookupTableId = lookupTableData?.ObjectID;
                dataObjects.Add(new IntegrationCommandEventData(commandEvent, parentId, parentType, lookupTableId));
            }
            return dataObjects;
        }
        private IEnumerable<IDataObject> CreateFieldAssociationData(IntegrationCommandSet integrationCommandSet, IEnumerable<IntegrationCommandEventData> integrationCommandEventDataList)
        {
            var dataObjects = new List<IDataObject>();
            foreach (var integrationCommand in integrationCommandSet.GetChildIntegrationCommands().Where(command => command.IsSupportedCELSCommand()))
            {
                // UserFormattedString holds the command as hex; it is converted to ASCII because
                // the parser looks door commands up by their ASCII text.
                string asciiCommandStr = HexAndASCIIStringConversionUtilities.GetASCIIForHexCommand(integrationCommand.UserFormattedString);
                var doorIntegrationCommand = ThirdPartyDoorLockIntegrationConfigurationParser.Instance.GetDoorEventIntegrationCommand(asciiCommandStr);

                // Picks the event whose name equals the EventName of the door command's first
                // ASCIIString field; if there is no such field, the name compared is null. A command
                // with no matching event produces no field associations.
                var integrationCommandEventData = integrationCommandEventDataList.FirstOrDefault(data => data.EventName == doorIntegrationCommand.FieldAssociationList.FirstOrDefault(field => field.Type == IntegrationCommandArgumentType.ASCIIString)?.EventName);
                if (integrationCommandEventData == null)
                {
                    continue;
                }
                dataObjects.AddRange(AddFieldAssociation(doorIntegrationCommand.FieldAssociationList, integrationCommand, integrationCommandEventData.ObjectID));
            }
            return dataObjects;
        }
        /// <summary>
        /// Adds an empty list the first time a system ID appears, then appends every data object,
        /// so repeated calls for several command sets accumulate under the same key.
        /// </summary>
        private static void AddToSystemDomainObjects(IEnumerable<uint> transferToSystemIds, IEnumerable<IDataObject> dataObjects, ref Dictionary<uint, IList<IDataObject>> systemDomainObjectsMap)
        {
            foreach (uint systemId in transferToSystemIds)
            {
                if (!systemDomainObjectsMap.ContainsKey(systemId))
                {
                    systemDomainObjectsMap.Add(systemId, new List<IDataObject>());
                }

                foreach (IDataObject dataObject in dataObjects)
                {
                    systemDomainObjectsMap[systemId].Add(dataObject);
                }
            }
        }

        private IEnumerable<IDataObject> AddFieldAssociation(IEnumerable<FieldAssociation> fieldAssociations, Belridor.Gulliver.DomainObjects.IntegrationCommand integrationCommand, long integrationCommandEventDataObjectId)
        {
            var fieldAssociationDatas = new List<FieldAssociationData>();

            long integrationCommandId = integrationCommand.Id;
            long integrationCommandType = (long)integrationCommand.ObjectType;
            // The door command must have a Command field; First throws InvalidOperationException
            // when it has none.
            FieldAssociation fieldCommand = fieldAssociations.First(field => field.Type == IntegrationCommandArgumentType.Command);
            long argumentId = 0;
            long index = fieldCommand.Index;
            // When the command already has arguments, numbering continues after them: highest
            // index 2 and highest sort order 3 give the command field index 3 and argument ID 4.
            // Without arguments, the command field keeps the configured Index and argument ID 0.
            if (integrationCommand.ObservableIntegrationCommandArguments.Any())
            {
                index = integrationCommand.ObservableIntegrationCommandArguments.Max(argument => argument.IntegrationCommandArgumentIndex) + 1;
                argumentId = integrationCommand.ObservableIntegrationCommandArguments.Max(argument => argument.SortOrder) + 1;
            }
            FieldAssociationData commandData = new(fieldCommand.Type, index, integrationCommandId, integrationCommandType, argumentId);
            fieldAssociationDatas.Add(commandData);

            // Both counters advance for every non-command field, even for types that produce no
            // record, so each ASCIIString field keeps its position in the configured list.
            foreach (var fieldAssociation in fieldAssociations.Where(field => field.Type != IntegrationCommandArgumentType.Command))
            {
                argumentId++;
                index++;
                if (fieldAssociation.Type == IntegrationCommandArgumentType.ASCIIString)
                {
                    // FieldArgument1 links the field to its command event and FieldArgument2 links
                    // it to the command field record created above.
                    fieldAssociationDatas.Add(new FieldAssociationData(fieldAssociation.Type, index, integrationCommandId, integrationCommandType, argumentId)
                    {
                        FieldArgument1 = integrationCommandEventDataObjectId,
                        FieldArgument2 = commandData.ObjectID
                    });
                }
            }
            return fieldAssociationDatas;
        }

        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes every data object in every system list, then clears and drops the map; once
        /// isDisposed is set, later calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    if (SystemDataObjects != null)
                    {
                        foreach (IList<IDataObject> dataObject in SystemDataObjects.Values)
                        {
                            foreach (IDataObject item in dataObject)
                            {
                                item?.Dispose();
                            }
                        }
                    }

                    SystemDataObjects?.Clear();
                    SystemDataObjects = null;
                }

                isDisposed = true;
            }
        }
    }
}

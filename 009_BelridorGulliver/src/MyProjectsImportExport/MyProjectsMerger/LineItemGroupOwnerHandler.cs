/*
 * Records which domain object owns the components of each line-item group, keyed by group id, area
 * id and object type. There is one instance, reached through the Singleton base, because the
 * constructor is private. Importers check for or read an owner before creating objects and add one
 * afterwards. AddOwnerDetails keeps the first owner stored for a key, and OnCleanUp drops the
 * whole mapping.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Microsoft.Extensions.Logging;
using System;

namespace Belridor.Gulliver.MyProjectsImportExport.MyProjectsMerger
{
    [BelridorLogging]
    public class LineItemGroupOwnerHandler : Singleton<LineItemGroupOwnerHandler>
    {
        private MultiKeyDictionary<Guid, uint, ObjectType, DomainObjectBase> groupOwnerMapping;

        // This dictionary contains the GroupId, areaId and the primie owner under which the components of the group are present.
        public MultiKeyDictionary<Guid, uint, ObjectType, DomainObjectBase> GroupOwnerMapping
        {
            get
            {
                return groupOwnerMapping;
            }

        }

        private LineItemGroupOwnerHandler()
        {
            groupOwnerMapping = new MultiKeyDictionary<Guid, uint, ObjectType, DomainObjectBase>();
        }

        /// <summary>
        /// Existence is checked first, so an unknown key gives null instead of reaching the
        /// indexer.
        /// </summary>
        public DomainObjectBase GetGroupOwner(Guid groupId, uint areaId, ObjectType objectType)
        {
            if (!DoesGroupOwnerExists(groupId, areaId, objectType))
            {
                return null;
            }
            return GroupOwnerMapping[groupId, areaId, objectType];
        }

        public bool DoesGroupOwnerExists(Guid groupId, uint areaId, ObjectType objectType)
        {
            return GroupOwnerMapping.ContainsKey(groupId, areaId, objectType);
        }

        public void AddOwnerDetails(Guid groupId, uint areaId, ObjectType objectType, DomainObjectBase owner)
        {
            // A key is written only once. An empty group id and a key that already has an owner
            // both leave the mapping unchanged, and both reach the same log line, which reads the
            // owner's Id.
            if (groupId != Guid.Empty && !DoesGroupOwnerExists(groupId, areaId, objectType))
            {
                GroupOwnerMapping.Add(groupId, areaId, objectType, owner);
            }
            else
            {
                Log.LogInformation("Empty group id generated for owner {OwnerId}", owner.Id);
            }
        }

        public void RemoveOwnerDetails(Guid groupId, uint areaId, ObjectType objectType)
        {
            if (DoesGroupOwnerExists(groupId, areaId, objectType))
            {
                GroupOwnerMapping.Remove(groupId, areaId, objectType);
            }
        }

        /// <summary>
        /// Nulls the mapping, which every method here reads, so this instance should not be used
        /// for lookups afterwards.
        /// </summary>
        protected override void OnCleanUp()
        {
            groupOwnerMapping = null;
        }

        private static ILogger<LineItemGroupOwnerHandler> Log { get { return BelridorLogging<LineItemGroupOwnerHandler>.Log; } }
    }
}

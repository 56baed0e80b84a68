/*
 * Keeps integration IDs for domain controls, addressed by the control itself or by its uint id. It
 * shares the BACnet id manager's edit bracket, dirty flag, Save and duplicate reports. IDs are
 * bounded by MinimumIntegrationId and MaximumIntegrationId, and a signed offset can be applied
 * through ApplyOffsetToIntegrationIds.
 */
using System.Collections.Generic;
using System.Data;
using System.Collections.ObjectModel;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    public interface IIntegrationIdManager
    {
        uint IntegrationIdBaseAddress { get; }
        /// <summary>
        /// The offset is a signed int while IDs are uint, so a negative offset is valid input.
        /// MinimumIntegrationId is likewise an int while MaximumIntegrationId is a uint.
        /// </summary>
        int IntegrationIdOffset { get; set; }
        bool IsDirty { get; }
        uint MaximumIntegrationId { get; }
        int MinimumIntegrationId { get; }
        Mode Mode { get; }

        bool AddItegrationId(DomainControlBase domainControlBase, uint integrationId);
        bool AddItegrationId(uint domainControlBaseId, uint integrationId, ObjectType objectType);
        bool ApplyOffsetToIntegrationIds(int offsetValue);
        void BeginEdit();
        void CancelEdit();
        void Clear();
        void EndEdit();
        /// <summary>
        /// Returns a collection of nullable ids because one integration ID may map to several
        /// controls, which GetDuplicateIntegrationIds reports.
        /// </summary>
        ReadOnlyCollection<uint?> GetDomainControlBaseId(uint integrationId);
        Dictionary<uint, ObjectType> GetDomainObjectList();
        Dictionary<uint, IList<uint>> GetDuplicateIntegrationIds();
        uint? GetIntegrationId(uint domainControlBaseId);
        uint? GetIntegrationId(DomainControlBase domainControlBase);
        DataTable GetReportData();
        bool IsDomainControlBaseInUse(DomainControlBase domainControlBase);
        bool IsDomainControlBaseInUse(uint domainControlBaseId);
        bool IsIntegrationIdInUse(uint integrationId);
        void RemoveDomainControlBase(DomainControlBase domainControlBase);
        void RemoveDomainControlBase(uint domainControlBaseId);
        void RemoveIntegrationId(uint integrationId);
        void Reset();
        void Save();
        bool UpdateIntegrationId(DomainControlBase domainControlBase, uint newIntegrationId);
        bool UpdateIntegrationId(uint domainControlBaseId, uint newIntegrationId);
        bool UpdateIntegrationIdInternally(uint domainControlBaseId, uint newIntegrationId);
        void UpdateIntegrationIdOfAreaAndItsDependents(Area area, bool hasIntegrationId);
    }
}

/*
 * Builds baud-rate link configuration data for link nodes whose parent is an enclosure device of
 * type W1CA27286E. A record is added for each such node and each system it transfers to. It is
 * added only when the model info controller maps the node's LinkNodeInfo ID to a component number.
 * The record ties the node's baud rate to its parent device and that component number. The map is
 * built in the constructor and released by Dispose.
 */
using Belridor.Gulliver.DataProviderObjects.DataObject;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.CacheLoader;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Collections.Generic;
using System.Linq;


namespace Belridor.Gulliver.DataProviderObjects.NonDODataProvider
{
    public class BaudRateLinkConfigurationDataProvider : IDataProvider
    {
        protected bool isDisposed = false;

        public Dictionary<uint, IList<IDataObject>> SystemDataObjects { get; private set; }

        public BaudRateLinkConfigurationDataProvider(IEnumerable<uint> systemIds)
        {
            SystemDataObjects = GetData(systemIds);
        }

        private Dictionary<uint, IList<IDataObject>> GetData(IEnumerable<uint> systemIds)
        {
            var systemDomainObjectsMap = new Dictionary<uint, IList<IDataObject>>();
            CacheLoader.GetAllObjectsOfType(ObjectType.LinkNode);
            // The as-cast yields null for any other parent type, so those nodes fail the
            // comparison and are dropped; this also means the cast in
            // GetBaudRateLinkConfigurationData always yields a device.
            var linkNodes = (CacheManager.GetAll(ObjectType.LinkNode).OfType<LinkNode>().Where(linkNode => (linkNode.BelridorParent as EnclosureDevice)?.EnclosureDeviceType == EnclosureDeviceType.W1CA27286E));
            foreach (var linkNode in linkNodes)
            {
                var transferToSystemIds = DataProviderBase.GetTransferToSystemIds(linkNode, systemIds);
                if (transferToSystemIds.Any())
                {
                    foreach (var systemId in transferToSystemIds)
                    {
                        // The key is created before the component-number check, so a target system
                        // can end up with an empty list.
                        if (!systemDomainObjectsMap.ContainsKey(systemId))
                        {
                            systemDomainObjectsMap.Add(systemId, new List<IDataObject>());
                        }
                        if (ModelInfoController.GetController().LinkNodeInfoToComponentNumber.ContainsKey(linkNode.LinkNodeInfo.Id))
                        {
                            // Built inside the system loop, so each system gets its own instance.
                            var baudRateLinkConfigurationData = GetBaudRateLinkConfigurationData(linkNode);
                            systemDomainObjectsMap[systemId].Add(baudRateLinkConfigurationData);
                        }
                    }
                }
            }
            return systemDomainObjectsMap;
        }

        private BaudRateLinkConfigurationData GetBaudRateLinkConfigurationData(LinkNode linkNode)
        {
            uint deviceId = (linkNode.BelridorParent as EnclosureDevice).Id;
            // GetData checks ContainsKey before calling; for an unmapped node this indexer throws
            // KeyNotFoundException.
            int linkComponentNo = ModelInfoController.GetController().LinkNodeInfoToComponentNumber[linkNode.LinkNodeInfo.Id];
            // The device is its own communication master: the same device ID and component number
            // fill both the device fields and the CommMaster fields, and the baud rate enum is
            // stored as its integer value.
            BaudRateLinkConfigurationData data = new BaudRateLinkConfigurationData()
            {
                ParentID = deviceId,
                ParentType = (long)ObjectType.EnclosureDevice,
                DeviceComponentNumber = linkComponentNo,
                CommMasterComponentNumber = linkComponentNo,
                CommMasterDeviceID = deviceId,
                BaudRateTypeID = (int)linkNode.QSInterfaceBaudRate,
            };
            return data;
        }

        /// <summary>
        /// Disposes every non-null item and releases the map; once isDisposed is set, later calls
        /// do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing && SystemDataObjects != null)
                {
                    foreach (IList<IDataObject> dataObject in SystemDataObjects.Values)
                    {
                        foreach (IDataObject item in dataObject)
                        {
                            if (item != null)
                            {
                                item.Dispose();
                            }
                        }
                    }

                    SystemDataObjects.Clear();
                    SystemDataObjects = null;
                }

                isDisposed = true;
            }
        }
        public void Dispose()
        {
            Dispose(true);
        }
    }
}

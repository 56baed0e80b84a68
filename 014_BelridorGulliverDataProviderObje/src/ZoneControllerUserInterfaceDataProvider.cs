/*
 * Builds a ZoneControllerUserInterfaceData record for each zone controller user interface object,
 * then drops it when the parent device's model marks that device component as one to skip. The
 * skip decision looks up the parent DomainDeviceBase, and passes its ModelInfo Id and the record's
 * DeviceComponentNumber to SkipDeviceComponentMapping. Any exception raised during that check is
 * logged through the class's static logger and treated as "do not skip", so a failed lookup still
 * lets the record through.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.DataProviderObjects
{
    [BelridorLogging()]
    public class ZoneControllerUserInterfaceDataProvider : DataProviderBase
    {
        public ZoneControllerUserInterfaceDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        {
        }

        public override ObjectType SourceDomainObjectType
        {
            get { return ObjectType.ZoneControlUI; }
        }

        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            // The record is built before the skip check because the check needs its
            // DeviceComponentNumber.
            var zoneControllerUserInterfaceData = new ZoneControllerUserInterfaceData(domainObject);
            var zoneControllerUserInterfaceDataObjects = new List<IDataObject>();

            // The result is therefore either empty, for a skipped component, or holds this single
            // record.
            if (!ShouldSkipComponent(domainObject, zoneControllerUserInterfaceData.DeviceComponentNumber))
            {
                zoneControllerUserInterfaceDataObjects.Add(zoneControllerUserInterfaceData);
            }

            return zoneControllerUserInterfaceDataObjects;
        }

        /// <summary>
        /// Returns true only when the parent is a DomainDeviceBase with non-null ModelInfo and the
        /// mapping reports a skip for that model Id and component number; a parent that is not a
        /// device, or has no ModelInfo, gives false.
        /// </summary>
        private bool ShouldSkipComponent(IDomainObject domainObject, long deviceComponentNumber)
        {
            bool shouldskipDeviceComponent = false;
            try
            {
                // The as casts give null instead of throwing when the parent is not a
                // DomainDeviceBase, and that null is caught by the check that follows.
                var domainDevice = (domainObject as DomainObjectBase).BelridorParent as DomainDeviceBase;

                shouldskipDeviceComponent = domainDevice != null && domainDevice.ModelInfo != null &&
                                            SkipDeviceComponentMapping.ShouldSkipComponent(
                                                domainDevice.ModelInfo.Id, deviceComponentNumber);
            }
            catch (Exception e)
            {
                // An exception only logs; the flag stays false, so the component is kept rather
                // than skipped.
                Log.LogError(e, "Exception occur while checking the skip status for device component");
            }

            return shouldskipDeviceComponent;
        }

        #region Logging

        /// <summary>
        /// Static, so every instance writes through the same BelridorLogging logger for this type.
        /// </summary>
        private static ILogger<ZoneControllerUserInterfaceDataProvider> Log
        {
            get { return BelridorLogging<ZoneControllerUserInterfaceDataProvider>.Log; }
        }

        #endregion

    }

}

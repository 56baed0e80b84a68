/*
 * Dispatches each staged control-station entry to deletion, creation or update. Any exception from
 * creating or updating one device becomes a non-recoverable error, and the loop moves on to the
 * next entry. An update fetches the existing domain device and hands it to the property setter.
 * Creation is delegated to ControlStationDeviceCreator.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.StagedDomainObjects;
using Belridor.PCDesigner.SystemSync.OverallProcess;
using Belridor.PCDesigner.SystemSync.StagedDOGeneration;
using Belridor.PCDesigner.SystemSyncCommon;
using Belridor.PCDesigner.SystemSync.ObjectSyncCommon;
using Belridor.PCDesigner.SystemSync.ObjectSyncCommon.ObjectDeletion;
using Belridor.PCDesigner.SystemSync.SyncingErrors;
using Microsoft.Extensions.Logging;

namespace Belridor.PCDesigner.SystemSync.ControlStationDeviceSync
{
	[BelridorLogging]
	internal sealed class ControlStationDeviceSyncer : IDomainObjectSyncer
	{
		private static ILogger<ControlStationDeviceSyncer> Log => BelridorLogging<ControlStationDeviceSyncer>.Log;

		private IDomainObjectLoader domainObjectLoader;

		private IDiagnosticCollector diagnosticCollector;

		private IStagedObjectsRepository stagedObjectsRepository;

		public ControlStationDeviceSyncer(IDomainObjectLoader domainObjectLoader, IDiagnosticCollector diagnosticCollector, IStagedObjectsRepository stagedObjectsRepository)
		{

			this.domainObjectLoader = domainObjectLoader;
			this.diagnosticCollector = diagnosticCollector;
			this.stagedObjectsRepository = stagedObjectsRepository;
		}

		public void Sync(IEnumerable<IStagedObject> stagedObjects)
		{

			foreach (IStagedObject stagedObject in stagedObjects)
			{
				DeletedStagedObject deletedStagedObject = stagedObject as DeletedStagedObject;
				if (deletedStagedObject != null)
				{
					// A deleted entry is passed to a DomainObjectDeleter that is not kept, and it
					// never reaches the create or update path.
					new DomainObjectDeleter(deletedStagedObject, domainObjectLoader, diagnosticCollector);
					continue;
				}
				// Every entry that is not a deletion must be a StagedControlStationDevice. This
				// cast sits outside the try below, so an entry of any other type throws out of
				// Sync and stops the loop.
				StagedControlStationDevice stagedControlStationDevice = (StagedControlStationDevice)stagedObject;
				try
				{
					if (stagedControlStationDevice.IsNewObject)
					{
						CreateControlStationDevice(stagedControlStationDevice);
					}
					else
					{
						UpdateControlStationDevice(stagedControlStationDevice);
					}
				}
				catch (Exception ex)
				{
					// Catching here isolates failures per device: the error names the staged
					// object and its type, and the remaining entries still sync.
					Log.LogError(ex);
					diagnosticCollector.AddNonRecoverableError(new ObjectSyncFailedError(stagedControlStationDevice, ObjectType.ControlStationDevice, ex));
				}
			}
		}

		private void UpdateControlStationDevice(StagedControlStationDevice stagedControlStationDevice)
		{
			ControlStationDevice controlStationDevice = (ControlStationDevice)domainObjectLoader.Fetch(stagedControlStationDevice.ObjectId, ObjectType.ControlStationDevice);
			// A staged update for a device that no longer exists is recoverable. It is recorded,
			// and no properties are set.
			if (controlStationDevice == null)
			{
				diagnosticCollector.AddRecoverableError(new DomainObjectDoesNotExist<StagedControlStationDevice>(stagedControlStationDevice, ObjectType.ControlStationDevice));
				return;
			}
			ControlStationDevicePropertySetter.SetAll(controlStationDevice, stagedControlStationDevice, diagnosticCollector, domainObjectLoader, stagedObjectsRepository);
		}

		private void CreateControlStationDevice(StagedControlStationDevice stagedControlStationDevice)
		{
			ControlStationDeviceCreator.Create(stagedControlStationDevice, diagnosticCollector, domainObjectLoader, stagedObjectsRepository);
		}
	}
}

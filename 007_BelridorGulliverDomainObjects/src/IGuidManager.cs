/*
 * Tracks device Guids to and from their network form. It has hooks for device add, delete, serial
 * number state, project creation and transfer.
 */
using System;

namespace Belridor.Gulliver.DomainObjects
{
	internal interface IGuidManager
	{
		Guid GetGuidForNetowrk(Guid guid);

		Guid GetGuidFromNetowrk(Guid guid);

		void HandleDeviceAdd(DomainDeviceBase device);

		void HandleDeviceDelete(DomainDeviceBase device);

		void HandleDeviceSerialNumberStateUpdate(DomainDeviceBase device);
		void Reset();

		void HandleProjectCreate();

		void HandleTransfer(bool sendToDevices);
		bool IsRuntimeGuidMatching();
	}
}

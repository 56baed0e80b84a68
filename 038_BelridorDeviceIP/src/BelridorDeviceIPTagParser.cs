/*
 * Declares a contract for dequeuing device messages, a set of combinable message-type flags, and a
 * validation-type enum.
 */
using System;
using System.Collections.Generic;

namespace Belridor.DeviceIP {
	public interface IDeviceIPMessageReadQueue {
		KeyValuePair<ushort, byte[]> Dequeue(int timeout);

		void Reset();
	}

	/// <summary>
	/// Each value is a single bit, so kinds combine with OR: Discovery | SetResponse gives 0x09,
	/// and All gives 0x0F.
	/// </summary>
	[Flags]
	public enum MessageTypes {
		None = 0x00,                      // No message types
		Discovery = 0x1,                  // Only discovery messages
		DiscoveryResponse = 0x02,         // Only discovery response messages
		SetCommand = 0x04,                // Only set command messages
		SetResponse = 0x08,               // Only set response messages
		All = Discovery | DiscoveryResponse | SetCommand | SetResponse  // Matches all message types
	}

	public enum ValidationType {
		Unknown,
		Network,
		UI,
		// named by 033's DiscoveredDeviceTagModelView, written here; number not in the first commit
		Safe = 3
	}
}

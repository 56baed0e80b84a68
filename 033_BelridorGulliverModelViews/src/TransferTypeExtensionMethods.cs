/*
 * Extension predicates that classify a TransferType by whether devices receive programming and, if
 * so, which devices.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.ModelViews
{
	public static class TransferTypeExtensionMethods
	{
		/// <summary>
		/// True for both all-device and failed-device transfers. Every other value gives false.
		/// </summary>
		public static bool IsDeviceTransferRequired(this TransferType transferType)
		{
			return transferType == TransferType.TransferToAllDevices || transferType == TransferType.TransferToFailedDevice;
		}

		public static bool IsTransferringToFailedDevices(this TransferType transferType)
		{
			return transferType == TransferType.TransferToFailedDevice;
		}

		public static bool IsTransferringToAllDevices(this TransferType transferType)
		{
			return transferType == TransferType.TransferToAllDevices;
		}
	}
}

using System.Collections.Generic;
using System.Threading.Tasks;

namespace Belridor.Gulliver.Infrastructure.FirmwareUpgrade
{
	/// <summary>
	/// Interface to manage the business logic of firmware file from Firmware Management Service.
	/// </summary>
	public interface IFirmwareFileServiceManager
	{
		/// <summary>
		/// Gets the firmware file URL.
		/// </summary>
		/// <param name="nameValueCollection">The firmware file query parameters for Firmware Management Service.</param>
		/// <returns>
		/// The response of the Firmware Management Service.
		/// </returns>
		Task<FirmwareFileServiceResponseDto> GetFirmwareFileUrl(IEnumerable<KeyValuePair<string, string>> nameValueCollection);
	}
}

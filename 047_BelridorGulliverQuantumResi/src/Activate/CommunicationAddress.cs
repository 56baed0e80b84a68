/*
 * Holds a host name or IP address string for a device, raises PropertyChanged when it changes, and
 * can classify the string's type after it is created.
 */
using System.ComponentModel;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Activate;

public class CommunicationAddress : INotifyPropertyChanged
{
	private string address;

	public DeviceModelViewBase OwnerDevice { get; private set; }

	public AddressTypes AddressType { get; private set; }

	public string Address
	{
		get
		{
			return address;
		}
		internal set
		{
			// Assigning an equal string raises no event.
			if (value != address)
			{
				address = value;
				OnPropertyChanged("Address");
			}
		}
	}

	public event PropertyChangedEventHandler? PropertyChanged;

	private CommunicationAddress(string value, AddressTypes addressType, DeviceModelViewBase ownerDevice)
	{
		Address = value;
		AddressType = addressType;
		OwnerDevice = ownerDevice;
	}

	public static CommunicationAddress Create(string address, AddressTypes addressType, DeviceModelViewBase ownerDevice)
	{
		return new CommunicationAddress(address, addressType, ownerDevice);
	}

	/// <summary>
	/// Type starts as Unknown with no owner, so ValidateAddressType can classify it later.
	/// </summary>
	public static CommunicationAddress Create(string address)
	{
		return Create(address, AddressTypes.Unknown, null);
	}

	/// <summary>
	/// Only an Unknown, non-empty address is classified. The DNS-name test runs first, so a string
	/// that passes both becomes HostName, and one that passes neither stays Unknown. Changing
	/// AddressType raises no notification.
	/// </summary>
	public void ValidateAddressType()
	{
		if (AddressType == AddressTypes.Unknown && !string.IsNullOrEmpty(Address))
		{
			if (NetworkUtilities.IsValidDNSName(Address))
			{
				AddressType = AddressTypes.HostName;
			}
			else if (NetworkUtilities.IsValidIpAddress(Address))
			{
				AddressType = AddressTypes.IpAddress;
			}
		}
	}

	public override string ToString()
	{
		return Address;
	}

	private void OnPropertyChanged(string propertyName)
	{
		this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
	}
}

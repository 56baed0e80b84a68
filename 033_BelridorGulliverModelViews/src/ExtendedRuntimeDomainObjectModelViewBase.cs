/*
 * Holds three hardware response states for a runtime domain object's view model: overall, without
 * ballasts and for ballasts. Each public UpdateDeviceResponseState method calls a protected
 * virtual UpdateStatus method, which asks the matching RequestHardwareStatus method for a fresh
 * value and stores it through the matching property. A setter raises a change notification only
 * when the value differs, so a repeated identical result stays silent. Only the overall state is
 * logged, and only its setter adds the controlling processor, for device domain objects.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.ModelViews
{
	[BelridorLogging]
	public abstract class ExtendedRuntimeDomainObjectModelViewBase : RuntimeDomainObjectModelViewBase
	{
		private DeviceResponseStateEnum deviceResponseState;

		/// <summary>
		/// The two ballast-related states are set only by their own update methods and never touch
		/// DeviceResponseState or its logging.
		/// </summary>
		private DeviceResponseStateEnum deviceResponseStateWithoutBallasts;
		private DeviceResponseStateEnum deviceResponseStateForBallasts;

		/// <summary>
		/// Represents Hardware State
		/// </summary>
		public DeviceResponseStateEnum DeviceResponseState
		{
			get { return deviceResponseState; }
			set
			{
				if (deviceResponseState != value)
				{
					deviceResponseState = value;
					OnPropertyChanged(nameof(DeviceResponseState));

					// The log line is written only on an actual change and only for device domain
					// objects; a device with no controlling processor logs a null processor id.
					if (DomainObject is DomainDeviceBase domainDevice)
					{
						Log.LogInformation("Hardware status of Object Id: {ObjectId} | ObjectType: {ObjectType} | DeviceResponseState: {DeviceResponseState} Controlling Processor: {ControllingProcessorId}", Id, this.ObjectType, value, domainDevice.ControllingProcessor?.Id);
					}
				}
			}
		}

		public DeviceResponseStateEnum DeviceResponseStateWithoutBallasts
		{
			get
			{
				return deviceResponseStateWithoutBallasts;
			}
			set
			{
				if (deviceResponseStateWithoutBallasts != value)
				{
					deviceResponseStateWithoutBallasts = value;
					OnPropertyChanged(nameof(DeviceResponseStateWithoutBallasts));
				}
			}
		}

		public DeviceResponseStateEnum DeviceResponseStateForBallasts
		{
			get
			{
				return deviceResponseStateForBallasts;
			}
			set
			{
				if (deviceResponseStateForBallasts != value)
				{
					deviceResponseStateForBallasts = value;
					OnPropertyChanged(nameof(DeviceResponseStateForBallasts));
				}
			}
		}

		/// <summary>
		/// Fetches the shared logger on each access instead of holding it in a field.
		/// </summary>
		private static ILogger<ExtendedRuntimeDomainObjectModelViewBase> Log
		{
			get { return BelridorLogging<ExtendedRuntimeDomainObjectModelViewBase>.Log; }
		}

		/// <summary>
		/// Updates the device hardware status
		/// </summary>
		protected virtual void UpdateStatus()
		{
			// Assigning through the property means a changed value both notifies and, for devices,
			// logs; the next line then logs again whether or not the value changed.
			this.DeviceResponseState = this.RequestHardwareStatus();
			Log.LogInformation("Hardware status of Object Id: {ObjectId} | ObjectType: {ObjectType} | DeviceResponseState: {DeviceResponseState}", Id, this.ObjectType.ToString(), DeviceResponseState.ToString());
		}

		protected virtual void UpdateStatusWithoutBallasts()
		{
			this.DeviceResponseStateWithoutBallasts = this.RequestHardwareStatusWithoutBallasts();
		}

		protected virtual void UpdateStatusForBallasts()
		{
			this.DeviceResponseStateForBallasts = this.RequestHardwareStatusForBallasts();
		}

		/// <summary>
		/// Updates hardware status of the device
		/// </summary>
		public void UpdateDeviceResponseState()
		{
			// The public update methods are not virtual, so subclasses change behaviour by
			// overriding the protected UpdateStatus methods.
			this.UpdateStatus();
		}

		public void UpdateDeviceResponseStateWithoutBallasts()
		{
			this.UpdateStatusWithoutBallasts();
		}

		public void UpdateDeviceResponseStateForBallasts()
		{
			this.UpdateStatusForBallasts();
		}
	}
}

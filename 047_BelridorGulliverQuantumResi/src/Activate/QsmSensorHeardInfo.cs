/*
 * Holds the details of a sensor heard during activation: its sensor model view and its assigned
 * class type, on top of the base heard-device data. Both properties raise change notifications so
 * bound views update when either one is replaced.
 */
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Activate
{
	public class QsmSensorHeardInfo : DeviceHeardInfo
	{
		private SensorModelView sensorModelView;
		private QSMAssignedDeviceClassType sensorType;

		public SensorModelView SensorModelView
		{
			get
			{
				return sensorModelView;
			}
			set
			{
				// Notification is raised only on a real change, so assigning the same instance
				// again does not refresh bindings.
				if (value != sensorModelView)
				{
					sensorModelView = value;
					OnPropertyChanged(nameof(SensorModelView));
				}
			}
		}

		public QSMAssignedDeviceClassType SensorType
		{
			get
			{
				return sensorType;
			}
			set
			{
				if (value != sensorType)
				{
					sensorType = value;
					OnPropertyChanged(nameof(SensorType));
				}
			}
		}

		public QsmSensorHeardInfo(uint serialNumber, uint deviceClass, DeviceModelViewBase deviceModelViewBase, QSMAssignedDeviceClassType sensorType , SensorModelView sensorModelView,bool isCorrectDeviceFamilyHeard)
			: base(serialNumber, deviceClass, deviceModelViewBase,isCorrectDeviceFamilyHeard)
		{
			// The constructor writes the fields directly, so no change notification fires for the
			// initial values.
			this.sensorModelView = sensorModelView;
			this.sensorType = sensorType;
		}
	}
}

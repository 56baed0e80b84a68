/*
 * Extends the sensor-connection adapter with what an infrared sensor triggers: a lighting preset
 * and two shade-group presets, each with its control type. Preset IDs come from
 * Preset.GetIdForTransfer and then pass through the base's GetDefaultValue; control types are enum
 * values cast to long.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
	public class InfraredSensorConnectionData : SensorConnectionData
	{
		private InfraredSensorConnection infraredSensorConnection;
		public InfraredSensorConnectionData(IDomainObject domainObject) : base(domainObject)
		{
			infraredSensorConnection = domainObject as InfraredSensorConnection;
		}

		public long LightingPresetID
		{
			get { return base.GetDefaultValue(Preset.GetIdForTransfer(infraredSensorConnection.LightingPreset)); }
		}

		public long LightingControlType
		{
			get { return (long)infraredSensorConnection.LightingControlType; }
		}

		public long ShadeGroup1PresetID
		{
			get { return base.GetDefaultValue(Preset.GetIdForTransfer(infraredSensorConnection.ShadeGroupOnePreset)); }
		}

		public long ShadeGroupOneControlType
		{
			get { return (long)infraredSensorConnection.ShadeGroupOneControlType; }
		}

		public long ShadeGroup2PresetID
		{
			get { return base.GetDefaultValue(Preset.GetIdForTransfer(infraredSensorConnection.ShadeGroupTwoPreset)); }
		}

		public long ShadeGroupTwoControlType
		{
			get { return (long)infraredSensorConnection.ShadeGroupTwoControlType; }
		}

		/// <summary>
		/// The three preset-type values are fixed at 0 and do not read the connection.
		/// </summary>
		public long LightingPresetType
		{
            get { return 0; }
		}

		public long ShadeGroup1PresetType
		{
            get { return 0; }
		}

		public long ShadeGroup2PresetType
		{
            get { return 0; }
		}

		/// <summary>
		/// Clears only the typed reference; the base's Dispose still runs for its own state.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(!isDisposed)
			{
				if(disposing)
				{
					infraredSensorConnection = null;
				}
				base.Dispose(disposing);
			}
		}
	}
}

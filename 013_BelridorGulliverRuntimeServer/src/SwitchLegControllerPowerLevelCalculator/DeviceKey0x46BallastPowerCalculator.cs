/*
 * Answers the power value for one ballast type at a light level from a fixed table. The table is
 * built once in a private instance on first use, and levels past the end return 0.
 */
namespace Belridor.Gulliver.RuntimeServer.SwitchLegControllerPowerLevelCalculator
{
	internal class DeviceKey0x46BallastPowerCalculator
	{
		private static DeviceKey0x46BallastPowerCalculator instance = null;

		float[] powerData;
		int powerDataLength;

		private DeviceKey0x46BallastPowerCalculator()
		{

		}

		private static DeviceKey0x46BallastPowerCalculator Instance
		{
			get
			{
				if (instance == null)
				{
					DeviceKey0x46BallastPowerCalculator created = new DeviceKey0x46BallastPowerCalculator();
					// Levels 1 to 3 all map to 7.4, so several neighbouring levels can report the
					// same power.
					created.powerData = new float[]
					{
						1.46f,7.4f,7.4f,7.4f,7.5f,7.5f,7.5f,7.6f,7.6f,7.6f,7.7f,7.7f,7.7f,7.8f,7.8f,7.9f,7.9f,7.9f,8f,8f,8f,8.1f,8.1f,8.1f,8.2f,8.2f,8.3f,8.3f,8.4f,8.4f,8.5f,8.5f,8.6f,8.7f,8.7f,8.8f,8.8f,8.9f,8.9f,9f,9f,9.1f,9.1f,9.2f,9.3f,9.3f,9.4f,9.4f,9.5f,9.5f,9.6f,9.7f,9.7f,9.8f,9.9f,9.9f,10f,10.1f,10.2f,10.2f,10.3f,10.4f,10.4f,10.5f,10.5f,10.6f,10.7f,10.7f,10.8f,10.8f,10.9f,11f,11.1f,11.1f,11.2f,11.3f,11.4f,11.4f,11.5f,11.6f,11.7f,11.8f,11.9f,12f,12.1f,12.2f,12.3f,12.4f,12.5f,12.6f,12.7f,12.9f,13f,13.2f,13.3f,13.4f,13.6f,13.7f,13.8f,13.9f,14.2f,14.5f,14.8f,15.1f,15.2f,15.3f,15.4f,15.5f,15.7f,15.8f,16f,16.1f,16.3f,16.4f,16.6f,16.7f,16.8f,17f,17.1f,17.3f,17.4f,17.5f,17.7f,17.8f,18f,18.1f,18.3f,18.4f,
					};
					created.powerDataLength = created.powerData.Length;
					System.Threading.Interlocked.CompareExchange(ref instance, created, null);
				}
				return instance;
			}
		}

		/// <summary>
		/// The result is 0 only for a level past the table, since every stored entry is above 0.
		/// </summary>
		public static float GetValue(uint lightLevel)
		{
			var theInstance = Instance;
			if (lightLevel >= theInstance.powerDataLength)
			{
				return 0;
			}
			return theInstance.powerData[(int)lightLevel];
		}
	}
}

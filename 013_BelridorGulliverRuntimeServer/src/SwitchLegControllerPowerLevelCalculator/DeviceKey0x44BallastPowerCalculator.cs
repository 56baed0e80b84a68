/*
 * Returns the power value for one ballast type at a given light level. The values come from a
 * table that is filled on first use inside a private instance. Levels beyond the table return 0.
 */
namespace Belridor.Gulliver.RuntimeServer.SwitchLegControllerPowerLevelCalculator
{
	internal class DeviceKey0x44BallastPowerCalculator
	{
		private static DeviceKey0x44BallastPowerCalculator instance = null;

		float[] powerData;
		int powerDataLength;

		private DeviceKey0x44BallastPowerCalculator()
		{

		}

		private static DeviceKey0x44BallastPowerCalculator Instance
		{
			get
			{
				if (instance == null)
				{
					DeviceKey0x44BallastPowerCalculator created = new DeviceKey0x44BallastPowerCalculator();
					// Level 1 maps to 16.4 and level 2 to 16.6; every value here has one decimal
					// place.
					created.powerData = new float[]
					{
						1.46f,16.4f,16.6f,16.7f,16.9f,17f,17.2f,17.3f,17.5f,17.7f,17.8f,18f,18.1f,18.3f,18.4f,18.6f,18.8f,18.9f,19.1f,19.2f,19.4f,19.5f,19.7f,19.8f,20f,20.2f,20.4f,20.7f,21f,21.3f,21.6f,21.9f,22.2f,22.5f,22.8f,23f,23.3f,23.6f,23.9f,24.2f,24.5f,24.8f,25.1f,25.5f,25.8f,26.1f,26.5f,26.8f,27.1f,27.5f,27.8f,28.2f,28.4f,28.7f,29f,29.3f,29.5f,29.8f,30.1f,30.4f,30.6f,30.9f,31.2f,31.5f,31.8f,32f,32.3f,32.6f,32.9f,33.2f,33.5f,33.8f,34.2f,34.6f,35.1f,35.5f,36f,36.4f,36.9f,37.3f,37.6f,38f,38.4f,38.7f,39.1f,39.5f,39.9f,40.3f,40.7f,41.1f,41.5f,42.1f,42.6f,43.1f,43.7f,44.1f,44.6f,45f,45.4f,45.9f,46.7f,47.6f,48.5f,49.3f,49.7f,50.1f,50.5f,50.9f,51.4f,51.9f,52.5f,53.1f,53.7f,54.3f,54.9f,55.5f,56.1f,56.7f,57.2f,57.8f,58.3f,58.9f,59.5f,60.1f,60.8f,61.4f,62f,63f,
					};
					created.powerDataLength = created.powerData.Length;
					System.Threading.Interlocked.CompareExchange(ref instance, created, null);
				}
				return instance;
			}
		}

		public static float GetValue(uint lightLevel)
		{
			var theInstance = Instance;
			// The check runs before the int cast, so a level such as 4294967295 never reaches the
			// indexer and yields 0.
			if (lightLevel >= theInstance.powerDataLength)
			{
				return 0;
			}
			return theInstance.powerData[(int)lightLevel];
		}
	}
}

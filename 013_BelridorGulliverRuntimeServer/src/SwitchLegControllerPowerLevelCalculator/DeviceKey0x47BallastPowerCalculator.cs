/*
 * Looks up one ballast type's power value for a light level. The table is created lazily in a
 * private instance on the first call, and out-of-range levels give 0.
 */
namespace Belridor.Gulliver.RuntimeServer.SwitchLegControllerPowerLevelCalculator
{
	internal class DeviceKey0x47BallastPowerCalculator
	{
		private static DeviceKey0x47BallastPowerCalculator instance = null;

		float[] powerData;
		int powerDataLength;

		private DeviceKey0x47BallastPowerCalculator()
		{

		}

		private static DeviceKey0x47BallastPowerCalculator Instance
		{
			get
			{
				if (instance == null)
				{
					DeviceKey0x47BallastPowerCalculator created = new DeviceKey0x47BallastPowerCalculator();
					// Level 0 gives 1.46 and level 1 gives 7.87. The table is indexed directly by
					// light level, with no interpolation between entries.
					created.powerData = new float[]
					{
						1.46f,7.87f,7.93f,7.99f,8.05f,8.11f,8.17f,8.23f,8.29f,8.35f,8.41f,8.47f,8.53f,8.59f,8.64f,8.70f,8.76f,8.82f,8.88f,8.94f,9f,9.06f,9.12f,9.18f,9.24f,9.30f,9.40f,9.50f,9.60f,9.70f,9.80f,9.90f,10f,10.11f,10.21f,10.31f,10.41f,10.51f,10.61f,10.71f,10.81f,10.91f,11.05f,11.18f,11.31f,11.44f,11.58f,11.71f,11.84f,11.98f,12.11f,12.24f,12.34f,12.43f,12.53f,12.63f,12.72f,12.82f,12.91f,13.01f,13.10f,13.20f,13.30f,13.39f,13.49f,13.58f,13.68f,13.78f,13.87f,13.97f,14.06f,14.16f,14.33f,14.49f,14.66f,14.82f,14.99f,15.16f,15.32f,15.47f,15.63f,15.78f,15.93f,16.08f,16.23f,16.35f,16.47f,16.59f,16.70f,16.82f,16.94f,17.14f,17.34f,17.53f,17.73f,17.89f,18.06f,18.22f,18.38f,18.54f,18.89f,19.24f,19.59f,19.94f,20.13f,20.31f,20.50f,20.69f,20.88f,21.15f,21.43f,21.70f,21.97f,22.24f,22.52f,22.79f,23.02f,23.24f,23.47f,23.69f,23.92f,24.14f,24.34f,24.55f,24.75f,24.95f,25.16f,25.36f,
					};
					// Stored once after the array is filled, so GetValue compares against this
					// field instead of the array.
					created.powerDataLength = created.powerData.Length;
					System.Threading.Interlocked.CompareExchange(ref instance, created, null);
				}
				return instance;
			}
		}

		public static float GetValue(uint lightLevel)
		{
			var theInstance = Instance;
			// This also catches uint levels above int.MaxValue, because the comparison is done on
			// long values.
			if (lightLevel >= theInstance.powerDataLength)
			{
				return 0;
			}
			return theInstance.powerData[(int)lightLevel];
		}
	}
}

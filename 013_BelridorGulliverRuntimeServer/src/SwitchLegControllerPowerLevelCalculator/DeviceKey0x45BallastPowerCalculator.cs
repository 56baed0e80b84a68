/*
 * Converts a light level into a power value for one ballast type by table lookup. The table is
 * filled lazily in a private instance, and any level outside it gives 0.
 */
namespace Belridor.Gulliver.RuntimeServer.SwitchLegControllerPowerLevelCalculator
{
	internal class DeviceKey0x45BallastPowerCalculator
	{
		private static DeviceKey0x45BallastPowerCalculator instance = null;

		float[] powerData;
		int powerDataLength;

		private DeviceKey0x45BallastPowerCalculator()
		{

		}

		/// <summary>
		/// Only the first call allocates the table; later calls reuse the same instance and array.
		/// </summary>
		private static DeviceKey0x45BallastPowerCalculator Instance
		{
			get
			{
				if (instance == null)
				{
					DeviceKey0x45BallastPowerCalculator created = new DeviceKey0x45BallastPowerCalculator();
					// Index 0 holds 1.46 and index 1 holds 21.69. From there the steps between
					// entries shrink toward the end of the table.
					created.powerData = new float[]
					{
                        1.46f, 21.69f, 22.14f, 22.58f, 23.02f, 23.45f, 23.88f, 24.32f, 24.74f, 25.17f, 25.6f, 26.02f, 26.44f, 26.85f, 27.27f, 27.68f, 28.09f, 28.5f, 28.9f, 29.3f, 29.7f, 30.1f, 30.5f, 30.89f, 31.28f, 31.67f, 32.05f, 32.44f, 32.82f, 33.2f, 33.57f, 33.94f, 34.32f, 34.68f, 35.05f, 35.42f, 35.78f, 36.14f, 36.49f, 36.85f, 37.2f, 37.55f, 37.9f, 38.24f, 38.58f, 38.92f, 39.26f, 39.6f, 39.93f, 40.26f, 40.59f, 40.91f, 41.24f, 41.56f, 41.88f, 42.19f, 42.5f, 42.82f, 43.12f, 43.43f, 43.74f, 44.04f, 44.34f, 44.63f, 44.93f, 45.22f, 45.51f, 45.8f, 46.08f, 46.36f, 46.64f, 46.92f, 47.2f, 47.47f, 47.74f, 48.01f, 48.27f, 48.54f, 48.8f, 49.06f, 49.31f, 49.56f, 49.82f, 50.06f, 50.31f, 50.56f, 50.8f, 51.04f, 51.27f, 51.51f, 51.74f, 51.97f, 52.2f, 52.42f, 52.64f, 52.86f, 53.08f, 53.3f, 53.51f, 53.72f, 53.93f, 54.13f, 54.34f, 54.54f, 54.74f, 54.93f, 55.12f, 55.32f, 55.5f, 55.69f, 55.88f, 56.06f, 56.24f, 56.41f, 56.59f, 56.76f, 56.93f, 57.1f, 57.26f, 57.42f, 57.58f, 57.74f, 57.9f, 58.05f, 58.2f, 58.35f, 58.49f, 58.64f,
					};
					created.powerDataLength = created.powerData.Length;
					System.Threading.Interlocked.CompareExchange(ref instance, created, null);
				}
				return instance;
			}
		}

		/// <summary>
		/// Example: GetValue(1) returns 21.69, while GetValue(powerDataLength) returns 0.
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

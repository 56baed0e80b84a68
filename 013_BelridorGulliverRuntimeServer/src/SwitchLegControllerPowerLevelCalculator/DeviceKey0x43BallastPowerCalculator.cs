/*
 * Gives the power value for one ballast type at a light level by indexing a fixed table. The table
 * is built on the first call through a private lazy instance, and out-of-range levels return 0.
 */
namespace Belridor.Gulliver.RuntimeServer.SwitchLegControllerPowerLevelCalculator
{
	internal class DeviceKey0x43BallastPowerCalculator
	{
		private static DeviceKey0x43BallastPowerCalculator instance = null;

		float[] powerData;
		/// <summary>
		/// Kept alongside the array so each lookup compares against a stored count.
		/// </summary>
		int powerDataLength;

		private DeviceKey0x43BallastPowerCalculator()
		{

		}

		private static DeviceKey0x43BallastPowerCalculator Instance
		{
			get
			{
				if (instance == null)
				{
					DeviceKey0x43BallastPowerCalculator created = new DeviceKey0x43BallastPowerCalculator();
					// Level 0 gives 1.46 and level 1 gives 10.97; each index stands for one light
					// level.
					created.powerData = new float[]
					{
						1.46f,10.97f,11.05f,11.14f,11.22f,11.31f,11.39f,11.48f,11.57f,11.65f,11.74f,11.82f,11.91f,11.99f,12.08f,12.16f,12.25f,12.34f,12.42f,12.51f,12.59f,12.68f,12.76f,12.85f,12.94f,13.02f,13.14f,13.27f,13.39f,13.52f,13.64f,13.76f,13.89f,14.01f,14.14f,14.26f,14.38f,14.51f,14.63f,14.75f,14.88f,15.00f,15.18f,15.36f,15.53f,15.71f,15.89f,16.07f,16.25f,16.42f,16.60f,16.78f,16.92f,17.07f,17.21f,17.35f,17.50f,17.64f,17.78f,17.93f,18.07f,18.22f,18.36f,18.49f,18.63f,18.76f,18.90f,19.03f,19.17f,19.30f,19.43f,19.57f,19.78f,19.99f,20.19f,20.40f,20.61f,20.82f,21.03f,21.26f,21.48f,21.71f,21.94f,22.16f,22.39f,22.61f,22.82f,23.04f,23.25f,23.47f,23.68f,23.95f,24.22f,24.49f,24.76f,24.97f,25.17f,25.38f,25.58f,25.79f,26.1f,26.4f,26.71f,27.01f,27.19f,27.37f,27.56f,27.74f,27.92f,28.22f,28.53f,28.83f,29.13f,29.43f,29.74f,30.04f,30.33f,30.63f,30.92f,31.21f,31.51f,31.80f,32.20f,32.61f,33.01f,33.41f,33.82f,34.22f,
					};
					created.powerDataLength = created.powerData.Length;
					System.Threading.Interlocked.CompareExchange(ref instance, created, null);
				}
				return instance;
			}
		}

		/// <summary>
		/// Every stored entry is above 0, so a result of 0 comes only from a level past the end of
		/// the table.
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

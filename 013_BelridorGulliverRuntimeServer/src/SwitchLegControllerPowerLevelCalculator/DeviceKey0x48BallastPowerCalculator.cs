/*
 * Maps a light level to a power value for one ballast type via a table. The table is built on
 * first use inside a private instance, and levels past the end return 0.
 */
namespace Belridor.Gulliver.RuntimeServer.SwitchLegControllerPowerLevelCalculator
{
	internal class DeviceKey0x48BallastPowerCalculator
	{
		private static DeviceKey0x48BallastPowerCalculator instance = null;

		float[] powerData;
		int powerDataLength;

		private DeviceKey0x48BallastPowerCalculator()
		{

		}

		private static DeviceKey0x48BallastPowerCalculator Instance
		{
			get
			{
				if (instance == null)
				{
					DeviceKey0x48BallastPowerCalculator created = new DeviceKey0x48BallastPowerCalculator();
					// Level 1 maps to 9.7 and each following level adds about 0.1 at first. Levels
					// 17 and 18 both give 11.3.
					created.powerData = new float[]
					{
						1.46f,9.7f,9.8f,9.9f,10f,10.1f,10.2f,10.3f,10.4f,10.5f,10.6f,10.7f,10.8f,10.9f,11f,11.1f,11.2f,11.3f,11.3f,11.4f,11.5f,11.6f,11.7f,11.8f,11.9f,12f,12.2f,12.3f,12.5f,12.6f,12.8f,12.9f,13.1f,13.2f,13.4f,13.5f,13.7f,13.8f,14f,14.1f,14.3f,14.4f,14.6f,14.8f,14.9f,15.1f,15.3f,15.4f,15.6f,15.7f,15.9f,16.1f,16.2f,16.4f,16.5f,16.6f,16.8f,16.9f,17.1f,17.2f,17.4f,17.5f,17.7f,17.8f,17.9f,18f,18.2f,18.3f,18.4f,18.5f,18.7f,18.8f,19f,19.2f,19.4f,19.5f,19.7f,19.9f,20.1f,20.3f,20.5f,20.7f,20.9f,21f,21.2f,21.4f,21.6f,21.7f,21.9f,22.1f,22.2f,22.5f,22.7f,23f,23.2f,23.4f,23.7f,23.9f,24.1f,24.3f,24.7f,25.1f,25.6f,26f,26.2f,26.4f,26.6f,26.8f,27f,27.4f,27.7f,28f,28.4f,28.7f,29f,29.4f,29.7f,30f,30.2f,30.5f,30.8f,31.1f,31.4f,31.7f,32.1f,32.4f,32.7f,33f,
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
			if (lightLevel >= theInstance.powerDataLength)
			{
				return 0;
			}
			// Example: GetValue(4) returns 10, and any level at or past powerDataLength returns 0.
			return theInstance.powerData[(int)lightLevel];
		}
	}
}

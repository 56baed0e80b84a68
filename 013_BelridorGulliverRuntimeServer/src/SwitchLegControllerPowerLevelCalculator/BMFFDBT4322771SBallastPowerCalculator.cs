/*
 * Looks up the power value for one ballast model at a given light level. The table is built lazily
 * in a private instance on the first GetValue call. Levels at or past the end of the table give 0.
 */
namespace Belridor.Gulliver.RuntimeServer.SwitchLegControllerPowerLevelCalculator
{
	internal class BMFFDBT4322771SBallastPowerCalculator
	{
		private static BMFFDBT4322771SBallastPowerCalculator instance = null;
		
		/// <summary>
		/// Index 0 holds 1.46 and index 1 holds 13.76. Near the top, two neighbouring entries are
		/// both 37.05, so different levels can report the same power.
		/// </summary>
		float[] powerData;
		/// <summary>
		/// Set from the array once the array exists, and used as the upper bound for every lookup.
		/// </summary>
		int powerDataLength;
		
		/// <summary>
		/// Private, so the only instance is the one the Instance property creates.
		/// </summary>
		private BMFFDBT4322771SBallastPowerCalculator()
		{
			
		}
		
		private static BMFFDBT4322771SBallastPowerCalculator Instance
		{
			get
			{
				if (instance == null)
				{
					BMFFDBT4322771SBallastPowerCalculator created = new BMFFDBT4322771SBallastPowerCalculator();
					// The trailing comma after the last value adds no element to the array.
					created.powerData = new float[]
					{
						1.46f, 13.76f, 13.92f, 14.07f, 14.23f, 14.38f, 14.54f, 14.7f, 14.85f, 15.01f, 15.17f, 15.32f, 15.48f, 15.63f, 15.79f, 15.95f, 16.1f, 16.26f, 16.41f, 16.57f, 16.73f, 16.88f, 17.04f, 17.19f, 17.35f, 17.51f, 17.66f, 17.82f, 17.98f, 18.13f, 18.29f, 18.44f, 18.6f, 18.71f, 18.83f, 18.94f, 19.05f, 19.16f, 19.28f, 19.39f, 19.5f, 19.61f, 19.73f, 19.84f, 19.95f, 20.06f, 20.18f, 20.29f, 20.4f, 20.51f, 20.63f, 20.74f, 20.85f, 20.96f, 21.08f, 21.19f, 21.3f, 21.41f, 21.53f, 21.64f, 21.75f, 21.86f, 21.98f, 22.09f, 22.2f, 22.32f, 22.43f, 22.55f, 22.66f, 22.78f, 22.89f, 23.01f, 23.13f, 23.24f, 23.36f, 23.47f, 23.59f, 23.7f, 23.82f, 23.93f, 24.05f, 24.17f, 24.28f, 24.4f, 24.51f, 24.63f, 24.74f, 24.86f, 24.98f, 25.09f, 25.21f, 25.32f, 25.44f, 25.55f, 25.67f, 25.78f, 25.9f, 26f, 26.11f, 26.21f, 26.31f, 26.42f, 26.52f, 26.62f, 26.73f, 26.83f, 26.93f, 27.03f, 27.14f, 27.24f, 27.34f, 27.45f, 27.55f, 27.65f, 27.76f, 27.86f, 27.96f, 28.07f, 28.17f, 28.27f, 28.38f, 28.48f, 28.58f, 28.68f, 28.79f, 28.89f, 28.99f, 29.1f, 29.2f, 29.28f, 29.36f, 29.44f, 29.53f, 29.61f, 29.69f, 29.77f, 29.85f, 29.93f, 30.01f, 30.09f, 30.18f, 30.26f, 30.34f, 30.42f, 30.5f, 30.58f, 30.66f, 30.74f, 30.83f, 30.91f, 30.99f, 31.07f, 31.15f, 31.23f, 31.31f, 31.39f, 31.48f, 31.56f, 31.64f, 31.72f, 31.8f, 31.91f, 32.02f, 32.13f, 32.24f, 32.35f, 32.46f, 32.57f, 32.68f, 32.78f, 32.89f, 33f, 33.11f, 33.22f, 33.33f, 33.44f, 33.55f, 33.66f, 33.77f, 33.88f, 33.99f, 34.1f, 34.21f, 34.32f, 34.43f, 34.53f, 34.64f, 34.75f, 34.86f, 34.97f, 35.08f, 35.19f, 35.3f, 35.35f, 35.4f, 35.45f, 35.5f, 35.55f, 35.6f, 35.65f, 35.7f, 35.75f, 35.8f, 35.85f, 35.9f, 35.95f, 36f, 36.05f, 36.1f, 36.15f, 36.2f, 36.25f, 36.3f, 36.35f, 36.4f, 36.45f, 36.5f, 36.55f, 36.6f, 36.65f, 36.7f, 36.75f, 36.8f, 36.85f, 36.9f, 36.91f, 36.92f, 36.93f, 36.94f, 36.95f, 36.96f, 36.97f, 36.98f, 36.99f, 37f, 37.01f, 37.02f, 37.03f, 37.04f, 37.05f, 37.05f, 37.06f, 37.07f, 37.08f, 37.09f, 37.1f, 37.11f, 37.12f, 37.13f, 37.14f, 37.15f, 37.16f, 37.17f, 37.18f, 37.19f, 37.2f,
					};
					created.powerDataLength = created.powerData.Length;
					System.Threading.Interlocked.CompareExchange(ref instance, created, null);
				}
				return instance;
			}
		}

		/// <summary>
		/// Example: GetValue(2) returns 13.92. A level equal to powerDataLength is already one past
		/// the last index and returns 0.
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

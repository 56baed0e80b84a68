/*
 * Maps a light level to a power value for one ballast model by direct table lookup. The table
 * lives in a private instance that the static GetValue creates on first use. Any level past the
 * last entry returns 0.
 */
namespace Belridor.Gulliver.RuntimeServer.SwitchLegControllerPowerLevelCalculator
{
	internal class BMFECOT8322771BallastPowerCalculator
	{
		private static BMFECOT8322771BallastPowerCalculator instance = null;
		
		/// <summary>
		/// Holds one power value per light level. Index 0 holds 1.46, index 1 jumps to 14.86, and
		/// later entries rise in small steps.
		/// </summary>
		float[] powerData;
		/// <summary>
		/// Caches the element count of powerData. It is set once, right after the array, so
		/// GetValue compares against the real table size.
		/// </summary>
		int powerDataLength;
		
		private BMFECOT8322771BallastPowerCalculator()
		{
			
		}
		
		/// <summary>
		/// Creates the instance and fills both fields on first access only; later calls return the
		/// same object.
		/// </summary>
		private static BMFECOT8322771BallastPowerCalculator Instance
		{
			get
			{
				if (instance == null)
				{
					BMFECOT8322771BallastPowerCalculator created = new BMFECOT8322771BallastPowerCalculator();
					created.powerData = new float[]
					{
						1.46f,14.86f,14.98f,15.11f,15.23f,15.36f,15.48f,15.6f,15.73f,15.85f,15.97f,16.1f,16.22f,16.35f,16.47f,16.59f,16.72f,16.84f,16.97f,17.09f,17.21f,17.34f,17.46f,17.59f,17.71f,17.83f,17.96f,18.08f,18.2f,18.33f,18.45f,18.58f,18.7f,18.8f,18.9f,19.01f,19.11f,19.21f,19.31f,19.41f,19.52f,19.62f,19.72f,19.82f,19.92f,20.02f,20.13f,20.23f,20.33f,20.43f,20.53f,20.64f,20.74f,20.84f,20.94f,21.04f,21.15f,21.25f,21.35f,21.45f,21.55f,21.65f,21.76f,21.86f,21.96f,22.07f,22.19f,22.3f,22.41f,22.53f,22.64f,22.75f,22.87f,22.98f,23.09f,23.2f,23.32f,23.43f,23.54f,23.66f,23.77f,23.88f,24f,24.11f,24.22f,24.34f,24.45f,24.56f,24.68f,24.79f,24.9f,25.01f,25.13f,25.24f,25.35f,25.47f,25.58f,25.66f,25.75f,25.83f,25.91f,25.99f,26.08f,26.16f,26.24f,26.32f,26.41f,26.49f,26.57f,26.65f,26.74f,26.82f,26.9f,26.98f,27.07f,27.15f,27.23f,27.31f,27.4f,27.48f,27.56f,27.64f,27.73f,27.81f,27.89f,27.97f,28.06f,28.14f,28.22f,28.33f,28.43f,28.54f,28.64f,28.75f,28.85f,28.96f,29.07f,29.17f,29.28f,29.38f,29.49f,29.59f,29.7f,29.8f,29.91f,30.02f,30.12f,30.23f,30.33f,30.44f,30.54f,30.65f,30.76f,30.86f,30.97f,31.07f,31.18f,31.28f,31.39f,31.49f,31.6f,31.72f,31.83f,31.95f,32.06f,32.18f,32.29f,32.41f,32.53f,32.64f,32.76f,32.87f,32.99f,33.1f,33.22f,33.33f,33.45f,33.57f,33.68f,33.8f,33.91f,34.03f,34.14f,34.26f,34.38f,34.49f,34.61f,34.72f,34.84f,34.95f,35.07f,35.18f,35.3f,35.41f,35.51f,35.62f,35.73f,35.83f,35.94f,36.04f,36.15f,36.26f,36.36f,36.47f,36.58f,36.68f,36.79f,36.89f,37f,37.11f,37.21f,37.32f,37.43f,37.53f,37.64f,37.74f,37.85f,37.96f,38.06f,38.17f,38.28f,38.38f,38.49f,38.59f,38.7f,38.79f,38.89f,38.98f,39.07f,39.17f,39.26f,39.35f,39.45f,39.54f,39.64f,39.73f,39.82f,39.92f,40.01f,40.1f,40.2f,40.29f,40.38f,40.48f,40.57f,40.66f,40.76f,40.85f,40.95f,41.04f,41.13f,41.23f,41.32f,41.41f,41.51f,41.6f,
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
			// A uint compared with an int is compared as long, so even 4294967295 takes this
			// branch and returns 0. The cast below therefore never produces a negative index.
			if (lightLevel >= theInstance.powerDataLength)
			{
				return 0;
			}
			return theInstance.powerData[(int)lightLevel];
		}
	}
}

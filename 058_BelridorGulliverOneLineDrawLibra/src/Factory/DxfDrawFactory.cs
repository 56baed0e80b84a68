/*
 * Hands out one shared CadLIBDxfDraw engine, created on first request, and lets callers dispose of
 * it.
 */
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;

namespace Belridor.Gulliver.OneLineDrawLibrary.Factory
{
    public static class DxfDrawFactory
    {
        #region Interface
        static IDxfDraw instance;
        #endregion

        #region Public
        public static IDxfDraw GetInstance()
		{
			if (instance == null)
			{
				instance = new CadLIBDxfDraw();
			}
			return instance;
        }

        /// <summary>
        /// Disposes of the engine and drops it, so the next GetInstance builds a new one. Calling
        /// this when no engine exists does nothing.
        /// </summary>
        public static void ClearInstance()
        {
            if (instance != null)
            {
                instance.Dispose();
                instance = null;
            }
        }
        #endregion
    }
}

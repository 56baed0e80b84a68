/*
 * Classifies shade fabric types: IsSheer is true for the seven sheer values and IsBlackOut for the
 * three blackout values. Any other type answers false to both checks, and no type answers true to
 * both.
 */
namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public static class FabricTypeExtensionMethods
    {
        public static bool IsSheer(this FabricType fabricType)
        {
            if(fabricType == FabricType.Sheer_SheerShade 
                || fabricType == FabricType.Sheer_Designer 
                || fabricType == FabricType.Sheer_DualSided 
                || fabricType == FabricType.Sheer_Metallic 
                || fabricType == FabricType.Sheer_Sculpted 
                || fabricType == FabricType.Sheer_Texture
                || fabricType == FabricType.Sheer)
                return true;

            else
                return false;
        }
        /// <summary>
        /// For example, FabricType.Blackout_DualSided gives true here and false from IsSheer.
        /// </summary>
        public static bool IsBlackOut(this FabricType fabricType)
        {
            if(fabricType == FabricType.Blackout_Standard
                || fabricType == FabricType.Blackout_DualSided
                || fabricType == FabricType.Blackout)
            return true;

            else
                return false;
        }
    }
}

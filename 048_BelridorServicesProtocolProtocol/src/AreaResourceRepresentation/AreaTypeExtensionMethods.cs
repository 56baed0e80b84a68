/*
 * Decides whether an area type is a building by matching it against a fixed set of building enum
 * values.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation
{
    public static class AreaTypeExtensionMethods
    {
        public static bool IsBuilding(this AreaType areaType)
        {
            switch (areaType)
            {
                // Note: When adding a new variation of building, update this!
                case AreaType.Building:
                case AreaType.ViveBuilding:
                case AreaType.LimelightBuilding:
                    return true;
                // Every other area type counts as not a building, including any value not listed
                // above.
                default:
                    return false;
            }
        }
    }
    
}

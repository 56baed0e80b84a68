/*
 * Classifies interface types. TVM alone counts as a TVM interface, and FixtureMount, JunctionBox
 * and HiLume count as ballast interfaces. TVM and HiLume are required for loads in HWQS, and TVM
 * or PWM means the interface is contained in a panel.
 */
#pragma warning disable 1591 // missing XML comment
namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public static class InterfaceTypeExtensionMethods
    {
        public static bool IsTVMInterface( this InterfaceType interfaceType )
        {
            return interfaceType == InterfaceType.TVM;
        }

        public static bool IsBallastInterface( this InterfaceType interfaceType )
        {
            return ( interfaceType == InterfaceType.FixtureMount || interfaceType == InterfaceType.JunctionBox || interfaceType == InterfaceType.HiLume );
        }

        public static bool RequiredInterfaceForLoadsInHWQS(this InterfaceType interfaceType)
        {
            return (interfaceType == InterfaceType.TVM || interfaceType == InterfaceType.HiLume); 
        }

        /// <summary>
        /// Reuses IsTVMInterface, so changing that test also changes which interfaces count as
        /// panel-contained.
        /// </summary>
        public static bool IsContainedInPanel( this InterfaceType interfaceType )
        {
            return ( IsTVMInterface( interfaceType ) || interfaceType == InterfaceType.PWM );
        }
    }
}

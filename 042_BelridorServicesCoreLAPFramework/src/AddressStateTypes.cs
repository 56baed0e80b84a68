/*
 * String constants naming whether a device is addressed or unaddressed.
 */
namespace Belridor.Services.Core.LAPFramework
{
    public class AddressStateTypes
    {
        public const string Unaddressed = "Unaddressed";

        public const string Addressed = "Addressed";
    }
}

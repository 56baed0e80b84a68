/*
 * String key table OnPremSupportStringKeys, declared nowhere in the first commit: written here in its plainest working form, as
 * the other string tables of this program: each member is a string key equal to its own name (the I18N reader
 * turns it into text). Only the members that the callers name are listed (Transfer/TransferDetails/TransferDetailsViewModel.FirmwareUpgradeCheck.cs).
 */
namespace Belridor.Gulliver.QuantumResi
{
    public static class OnPremSupportStringKeys
    {
        public const string QuantumPrecompileMessage = "QuantumPrecompileMessage";
        public const string TransferWarningOSUpgrade = "TransferWarningOSUpgrade";
    }
}

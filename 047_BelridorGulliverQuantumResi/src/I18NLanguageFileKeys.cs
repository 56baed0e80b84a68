/*
 * String key table I18NLanguageFileKeys, declared nowhere in the first commit: written here in its plainest working form, as
 * the other parts write their string tables: each member is a string key equal to its own name (the I18N reader
 * turns it into text). Only the members that the callers name are listed (Common/SystemConnectionEvaluatorService.cs).
 */
namespace Belridor.Gulliver.QuantumResi
{
    public static class I18NLanguageFileKeys
    {
        public const string QR20014_0004_Cross_System_ConnectionErrorMessage = "QR20014_0004_Cross_System_ConnectionErrorMessage";
        public const string M0109_Msg_Comma = "M0109_Msg_Comma";
        public const string QR20014_0002_Cross_System_ConnectionArror = "QR20014_0002_Cross_System_ConnectionArror";
        public const string QR20014_0007_Cross_System_ConnectionGroupText = "QR20014_0007_Cross_System_ConnectionGroupText";
        public const string PJP0016_OKButton = "PJP0016_OKButton";
        public const string QR20014_0008_Cross_System_CopyToClipboard = "QR20014_0008_Cross_System_CopyToClipboard";
    }
}

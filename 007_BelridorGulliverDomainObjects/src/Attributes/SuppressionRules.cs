/*
 * Written for the build: DomainDeviceBase suppresses a code-analysis message with the constants of a
 * class Rules that the first commit declares nowhere. They are the category, check id and
 * justification strings that SuppressMessage takes.
 */
namespace Belridor.Gulliver.DomainObjects
{
    internal static class Rules
    {
        public const string DontComment = "DontComment";
        public const string RemovedLater = "RemovedLater";
        public const string ItsOkay = "ItsOkay";
    }
}

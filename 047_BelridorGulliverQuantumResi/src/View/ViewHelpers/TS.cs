/*
 * String table TS: the generated table is absent from the first commit, so it is written here in its
 * plainest working form (as 033's StringID): each member is a string key equal to its own name.
 * Only the members that the callers name are listed.
 */
namespace Belridor.Gulliver.QuantumResi.View.ViewHelpers
{
    public static class TS
    {
        public const string CANCEL = "CANCEL";
        public const string PROCESSORINCONSISTENTNETWORKDETECTED = "PROCESSORINCONSISTENTNETWORKDETECTED";
        public const string PROCESSORINCONSISTENTNETWORKDETECTEDTITLE = "PROCESSORINCONSISTENTNETWORKDETECTEDTITLE";
        public const string PROCESSORINDIFFERENTNETWORKDETECTED = "PROCESSORINDIFFERENTNETWORKDETECTED";
        public const string RETRY = "RETRY";
        public const string WARNING_TITLE = "WARNING_TITLE";
        public const string WSSENABLEDPROCESSORINDIFFERENTNETWORKDETECTED = "WSSENABLEDPROCESSORINDIFFERENTNETWORKDETECTED";
    }
}

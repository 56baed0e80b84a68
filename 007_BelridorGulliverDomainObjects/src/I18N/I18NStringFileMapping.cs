/*
 * String table I18NStringFileMapping: the generated table is absent from the first commit, so it is written here in
 * its plainest working form: AdvancedConditionalProgrammingModel reads its keys through the one instance's
 * GPDStrings, and each key is a string equal to its own name. Only the members that the callers name are listed.
 */
namespace Belridor.Gulliver.Infrastructure.I18N
{
    public sealed class I18NStringFileMapping
    {
        public static I18NStringFileMapping Instance { get; } = new I18NStringFileMapping();

        public GPDStringKeys GPDStrings { get; } = new GPDStringKeys();

        private I18NStringFileMapping()
        {
        }

        public sealed class GPDStringKeys
        {
            public string Close => "Close";
            public string DoubleTap => "DoubleTap";
            public string Occupied => "Occupied";
            public string Open => "Open";
            public string SourceUnitHold => "SourceUnitHold";
            public string SourceUnitOff => "SourceUnitOff";
            public string SourceUnitOn => "SourceUnitOn";
            public string Unoccupied => "Unoccupied";
        }
    }
}

/*
 * Each member has an explicit, non-contiguous value (6, 7, 9, 10, 78, then 100 upward), so its number
 * does not depend on its position, and 0 is not a member.
 */
namespace Belridor.Gulliver.Infrastructure.I18N
{
    /// <summary>
    /// A text flavor designates the 'algorithm' used to retrieve the string from the XML files.
    /// </summary>
    public enum TextFlavor
    {
        Default = 6,
        DomainObjects = 7,
        ModelInfo = 9,
        ModelInfoProductDescriptions = 10,
        HWQS_UI = 78,

        // The other flavors that the program's attributes and lookups name.
        AbbreviatedText = 100,
        Abbreviation = 101,
        COMPLETE = 102,
        CbusReportView = 103,
        Comment = 104,
        Description = 107,
        Designer = 108,
        DeviceDescription = 109,
        Display = 110,
        Export = 111,
        FlavorDiI18NLongForStringIds = 112,
        Hcr2RefurbishGulliver = 113,
        International = 114,
        Label = 115,
        LeapGUI = 116,
        LogicNamesLower = 117,
        Long = 118,
        LongCatalogNumber = 119,
        Name = 120,
        NoFlavor = 121,
        NoSemicoleFormat = 122,
        PCD = 123,
        PlainTextSpecific = 124,
        Plural = 125,
        PowerPak = 126,
        QSGUI = 127,
        Report = 128,
        ReportingName = 129,
        Reports = 130,
        Residential = 131,
        ScreenDisplay = 132,
        Sentence = 133,
        SentenceCase = 134,
        Short = 135,
        ShortDescription = 136,
        Singular = 137,
        SubjectHeader = 138,
        TryLoadShortValue = 139,
        UserVisible = 140,
    }
}

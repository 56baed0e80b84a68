/*
 * Lists the page sizes for floor plan reports, each tagged with an I18NInformation id and a
 * Channel attribute built from ChannelTypes flags. Auto is 0 and the rest take implicit values, so
 * AnsiD is 1, Letter 3, A1 7 and A4 8. Inserting a member in the middle renumbers everything after
 * it. Every member names the same four channels, OnPremise, drabevio, PCProgrammer and
 * TechnicalSupport, and only Letter alters that set.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.myBelridorService;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    public enum FloorPlanReportPageType
    {
        [I18NInformation(24684), Channel(ChannelTypes.OnPremise | ChannelTypes.drabevio | ChannelTypes.PCProgrammer | ChannelTypes.TechnicalSupport)]
        Auto = 0,
        [I18NInformation(24682), Channel(ChannelTypes.OnPremise | ChannelTypes.drabevio | ChannelTypes.PCProgrammer | ChannelTypes.TechnicalSupport)]
        AnsiD,
        [I18NInformation(24683), Channel(ChannelTypes.OnPremise | ChannelTypes.drabevio | ChannelTypes.PCProgrammer | ChannelTypes.TechnicalSupport)]
        AnsiE,
        /// <summary>
        /// Letter ANDs the four-flag set with the complement of BelridorServices, clearing that flag
        /// from the result.
        /// </summary>
        [I18NInformation(27438), Channel((ChannelTypes.OnPremise | ChannelTypes.drabevio | ChannelTypes.PCProgrammer | ChannelTypes.TechnicalSupport) & ~ChannelTypes.BelridorServices)]
        Letter,

        [I18NInformation(30637), Channel(ChannelTypes.OnPremise | ChannelTypes.drabevio | ChannelTypes.PCProgrammer | ChannelTypes.TechnicalSupport)]
        ArchE, 
        [I18NInformation(30638), Channel(ChannelTypes.OnPremise | ChannelTypes.drabevio | ChannelTypes.PCProgrammer | ChannelTypes.TechnicalSupport)]
        ArchD, 
        [I18NInformation(30639), Channel(ChannelTypes.OnPremise | ChannelTypes.drabevio | ChannelTypes.PCProgrammer | ChannelTypes.TechnicalSupport)]
        A0, 
        [I18NInformation(30640), Channel(ChannelTypes.OnPremise | ChannelTypes.drabevio | ChannelTypes.PCProgrammer | ChannelTypes.TechnicalSupport)]
        A1,

        [I18NInformation(37384), Channel(ChannelTypes.OnPremise | ChannelTypes.drabevio | ChannelTypes.PCProgrammer | ChannelTypes.TechnicalSupport)]
        A4,
        // members named by 047, written here; numbers not in the first commit
        A3 = 9,
        ANSI = 10,
        ANSIBSize = 11,
        AutoDetect = 13,
        Autodetect = 14,
        B4 = 15,
        Best_Fit = 16,
        Big_Format = 17,
        CardDeck = 18,
        DPortrait = 19,
        DSheetFloorPlan = 20,
        DSheetWithNotes = 21,
        DSizeFormat1 = 22,
        DSizeFormat2 = 23,
        Details = 24,
        EDrawing_A3_29_7x42 = 25,
        EDrawing_Arch_D_24X36 = 26,
        ELevenInchByTwentyFourInch = 27,
        EPortrait = 28,
        GeneralNotes = 29,
        ISOA0 = 30,
        ISOA4Port = 31,
        ISO_A3 = 32,
        IndustryStandard_A3_29_7x42 = 33,
        IndustryStandard_Arch_D_24X36 = 34,
        Landscape = 35,
        LandscapeA3 = 36,
        LargeSheetsPortrait = 38,
        Legal = 39,
        None = 41,
        OpenNoLayout = 42,
        Portrait = 43,
        Small_Portrait = 44,
        Tabloid = 45,
        USLegalPort = 46,
        // named by 047's reports, written here; numbers not in the first commit
        Recommended = 47
    }
}

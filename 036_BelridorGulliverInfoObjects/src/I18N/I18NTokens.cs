/*
 * String table I18NTokens: the generated table is absent from the first commit, so it is written here in its
 * plainest working form: each member is a string key equal to its own name. Only the members that the
 * callers name are listed.
 */
namespace Belridor.Gulliver.Infrastructure.I18N
{
    /// <summary>
    /// The class holds compile-time string constants and no state. Because each value equals its
    /// member name and names are unique within a class, every key is distinct, and a new member
    /// keeps that only if its string is spelled exactly as its name.
    /// </summary>
    public static class I18NTokens
    {
        public const string ApertureTypeRound = "ApertureTypeRound";
        public const string ApertureTypeSquare = "ApertureTypeSquare";
        /// <summary>
        /// ColortempK2700 through ColortempK4100 fall in numeric order only because each number has
        /// four digits. Ordinal comparison goes character by character, so a name ending in K10000
        /// would sort before K2700.
        /// </summary>
        public const string ColortempK2700 = "ColortempK2700";
        public const string ColortempK3000 = "ColortempK3000";
        public const string ColortempK3100 = "ColortempK3100";
        public const string ColortempK3500 = "ColortempK3500";
        public const string ColortempK4100 = "ColortempK4100";
        public const string FamilyType = "FamilyType";
        /// <summary>
        /// FifteenDegreeBeam comes before FiftyDegreeBeam because they first differ at the fifth
        /// character, 'e' before 'y'. A key's place follows its spelling, not the number it names,
        /// so FourtyDegreeBeam sits among the F keys, far from ThirtyDegreeBeam.
        /// </summary>
        public const string FifteenDegreeBeam = "FifteenDegreeBeam";
        public const string FiftyDegreeBeam = "FiftyDegreeBeam";
        public const string FinireRecessedLights = "FinireRecessedLights";
        public const string FinireWarmDim = "FinireWarmDim";
        public const string FixtrueHousingNo = "FixtrueHousingNo";
        public const string FixtrueHousingYes = "FixtrueHousingYes";
        public const string FixtureSizeFourInSeries = "FixtureSizeFourInSeries";
        public const string FixtureSizeThreeInSeries = "FixtureSizeThreeInSeries";
        public const string FlangeTypeTrimless = "FlangeTypeTrimless";
        public const string FlangeTypeTrimmed = "FlangeTypeTrimmed";
        public const string FourInSeries = "FourInSeries";
        public const string FourtyDegreeBeam = "FourtyDegreeBeam";
        public const string HangingoptionCChannel = "HangingoptionCChannel";
        /// <summary>
        /// Expandablehangers12to24inch sorts before Expandablehangers6to12inch because the
        /// comparison meets '1' before '6', whatever the numbers that follow.
        /// </summary>
        public const string HangingoptionExpandablehangers12to24inch = "HangingoptionExpandablehangers12to24inch";
        public const string HangingoptionExpandablehangers6to12inch = "HangingoptionExpandablehangers6to12inch";
        public const string HousingTypeNo = "HousingTypeNo";
        public const string LedFixtureApertureType = "LedFixtureApertureType";
        public const string LedFixtureBeam15Beam = "LedFixtureBeam15Beam";
        public const string LedFixtureBeam20Degreebeam = "LedFixtureBeam20Degreebeam";
        public const string LedFixtureBeam28DegreebeamColor = "LedFixtureBeam28DegreebeamColor";
        public const string LedFixtureBeam30Degreebeam = "LedFixtureBeam30Degreebeam";
        /// <summary>
        /// LedFixtureBeam40Degreebeam comes directly before LedFixtureBeam40Degreebeamspread
        /// because a string that is a prefix of another sorts first.
        /// </summary>
        public const string LedFixtureBeam40Degreebeam = "LedFixtureBeam40Degreebeam";
        public const string LedFixtureBeam40Degreebeamspread = "LedFixtureBeam40Degreebeamspread";
        public const string LedFixtureBeam50Degreebeam = "LedFixtureBeam50Degreebeam";
        public const string LedFixtureBeam60Beam = "LedFixtureBeam60Beam";
        public const string LedFixtureBeamPinhole = "LedFixtureBeamPinhole";
        public const string LedFixtureBeamSlottedpinhole = "LedFixtureBeamSlottedpinhole";
        public const string LedFixtureBeamType = "LedFixtureBeamType";
        public const string LedFixtureColorTempType = "LedFixtureColorTempType";
        public const string LedFixtureFamilyType = "LedFixtureFamilyType";
        public const string LedFixtureFlangeType = "LedFixtureFlangeType";
        public const string LedFixtureHangingOptionType = "LedFixtureHangingOptionType";
        public const string LedFixtureHousingType = "LedFixtureHousingType";
        public const string LedFixtureSeriesType = "LedFixtureSeriesType";
        public const string LedFixtureSizeType = "LedFixtureSizeType";
        public const string LumaeCeilingThicknessType = "LumaeCeilingThicknessType";
        public const string LumaeNarrowHangersInch = "LumaeNarrowHangersInch";
        public const string LumaeStandardHangersInch = "LumaeStandardHangersInch";
        public const string NoCeilingTrimless = "NoCeilingTrimless";
        /// <summary>
        /// PlasterRingUpto_Half_Inch precedes the PlasterRing_ keys because 'U' (85) is lower than
        /// '_' (95). Among those keys, PlasterRing_1_5_Inch comes before PlasterRing_1_Inch because
        /// '5' (53) is lower than 'I' (73).
        /// </summary>
        public const string PlasterRingUpto_Half_Inch = "PlasterRingUpto_Half_Inch";
        public const string PlasterRing_1_5_Inch = "PlasterRing_1_5_Inch";
        public const string PlasterRing_1_Inch = "PlasterRing_1_Inch";
        public const string PlasterRing_2_Inch = "PlasterRing_2_Inch";
        public const string PlenumRated = "PlenumRated";
        public const string SeriesTypeAdjustable = "SeriesTypeAdjustable";
        public const string SeriesTypeDownlight = "SeriesTypeDownlight";
        public const string SeriesTypeWallWash = "SeriesTypeWallWash";
        public const string SixtyDegreeBeam = "SixtyDegreeBeam";
        public const string ThirtyDegreeBeam = "ThirtyDegreeBeam";
        public const string ThreeInSeries = "ThreeInSeries";
        public const string TwentyDegreeBeam = "TwentyDegreeBeam";
        /// <summary>
        /// TwentyEightDegreeBeam closes the list after TwentyDegreeBeam because the two names first
        /// differ at the seventh character, where 'E' follows 'D'.
        /// </summary>
        public const string TwentyEightDegreeBeam = "TwentyEightDegreeBeam";
    }
}

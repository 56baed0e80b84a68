/*
 * Maps each load type to a fixed number and uses attributes to attach its display texts, a paired
 * LoadType with a number or string, allowed channels and feature flags. Each I18NInformation gives
 * a text tag, optionally limited to one TextFlavor, so one member can show different wording per
 * product flavour. A LoadType attribute's first argument is often another member, so many newer
 * entries are grouped under an older kind. All of this exists only as attributes on the enum
 * members, so reading a member's description means reflecting over those attributes.
 */
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.myBelridorService;

namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
   /// <summary>
   /// Values are set explicitly and skip numbers (6, 10, 15, 17 and 18 among others), so each
   /// number belongs to its member alone. Casts and Json.NET's default integer output use these
   /// numbers, so renumbering a member changes what they produce.
   /// </summary>
   public enum LoadType
   {
      /// <summary>
      /// At 0, Unknown is the value of any LoadType field never assigned; it has an unflavoured tag
      /// and a PCD tag but no LoadType pairing.
      /// </summary>
      [I18NInformation(NameTag = 6313)]
      [I18NInformation(Flavor = TextFlavor.PCD, NameTag = 144)]
      Unknown = 0,

      /// <summary>
      /// Gives one tag per flavour and names itself as its LoadType target; many of the older
      /// members below follow this same pattern.
      /// </summary>
      [I18NInformation(Flavor = TextFlavor.QSGUI, NameTag = 19038)]
      [I18NInformation(Flavor = TextFlavor.PCD, NameTag = 14251)]
      [I18NInformation(Flavor = TextFlavor.LeapGUI, NameTag = 14233)]
      [LoadType(LoadType.Incandescent, 21223)]
      Incandescent = 1,

      [I18NInformation(Flavor = TextFlavor.QSGUI, NameTag = 19033)]
      [I18NInformation(Flavor = TextFlavor.PCD, NameTag = 29403)]
      [I18NInformation(Flavor = TextFlavor.LeapGUI, NameTag = 825)]
      [LoadType(LoadType.FluorescentDimmingBallast, 21258)]
      FluorescentDimmingBallast = 2,

      [I18NInformation(Flavor = TextFlavor.QSGUI, NameTag = 19049)]
      [I18NInformation(Flavor = TextFlavor.PCD, NameTag = 29404)]
      [I18NInformation(Flavor = TextFlavor.LeapGUI, NameTag = 829)]
      [LoadType(LoadType.NeonColdCathode, 21228)]

      NeonColdCathode = 3,

      /// <summary>
      /// Pairs a PCD tag with an unflavoured one and has no LoadType attribute, so it carries
      /// display text only.
      /// </summary>
      [I18NInformation(Flavor = TextFlavor.PCD, NameTag = 148)]
      [I18NInformation(NameTag = 830)]
      NonDimmed = 4,

      [I18NInformation(Flavor = TextFlavor.PCD, NameTag = 149)]
      [I18NInformation(Flavor = TextFlavor.LeapGUI, NameTag = 823)]
      [I18NInformation(Flavor = TextFlavor.QSGUI, NameTag = 19028)]
      [LoadType(LoadType.ElectronicLowVoltage, 21225)]
      ElectronicLowVoltage = 5,

      [I18NInformation(Flavor = TextFlavor.PCD, NameTag = 151)]
      [I18NInformation(NameTag = 824)]
      Fan = 7,

      [I18NInformation(Flavor = TextFlavor.PCD, NameTag = 152)]
      [I18NInformation(Flavor = TextFlavor.LeapGUI, NameTag = 828)]
      [I18NInformation(Flavor = TextFlavor.QSGUI, NameTag = 19047)]
      [LoadType(LoadType.Motor, 21259)]
      Motor = 8,

      [I18NInformation(Flavor = TextFlavor.PCD, NameTag = 153)]
      [I18NInformation(Flavor = TextFlavor.LeapGUI, NameTag = 827)]
      [I18NInformation(Flavor = TextFlavor.QSGUI, NameTag = 19044)]
      [LoadType(LoadType.MagneticLowVoltage, 21229)]
      MagneticLowVoltage = 9,

      /// <summary>
      /// Has no LoadType attribute of its own, but FluorescentDimmingTuWire (108) names it as its
      /// target.
      /// </summary>
      [I18NInformation(Flavor = TextFlavor.PCD, NameTag = 16951)]
      [I18NInformation(Flavor = TextFlavor.QSGUI, NameTag = 16948)]
      TuWireFluorescent = 11,

      /// <summary>
      /// Not paired itself, yet it is the target of both FluorescentDimmingZeroToTenVolt (100) and
      /// LEDZeroToTenVolt (112).
      /// </summary>
      [I18NInformation(Flavor = TextFlavor.LeapGUI, NameTag = 842)]
      [I18NInformation(Flavor = TextFlavor.QSGUI, NameTag = 19032)]
      ZeroToTenVoltFluorescent = 12,

      /// <summary>
      /// Only an unflavoured tag is given, so every flavour shares the same text tag.
      /// </summary>
      [I18NInformation(NameTag = 14509)]
      [LoadType(LoadType.PulseWidthModulated, 24525)]
      PulseWidthModulated = 13,

      [I18NInformation(Flavor = TextFlavor.PCD, NameTag = 157)]
      [I18NInformation(NameTag = 839)]
      Tridonic1Fluorescent = 14,

      /// <summary>
      /// Unpaired, but LEDLinearPerceived, LEDDALILinear, LEDDALI and DALITenPercent all name it as
      /// their LoadType target.
      /// </summary>
      [I18NInformation(Flavor = TextFlavor.PCD, NameTag = 159)]
      [I18NInformation(NameTag = 821)]
      DaliFluorescent = 16,

      [I18NInformation(Flavor = TextFlavor.PCD, NameTag = 162)]
      [I18NInformation(Flavor = TextFlavor.QSGUI, NameTag = 19024)]
      [I18NInformation(Flavor = TextFlavor.LeapGUI, NameTag = 815)]
      AutoDetect = 19,

      [I18NInformation(Flavor = TextFlavor.PCD, NameTag = 163)]
      [I18NInformation(Flavor = TextFlavor.QSGUI, NameTag = 13707)]
      NonDimmedIncandescent = 20,

      [I18NInformation(Flavor = TextFlavor.PCD, NameTag = 29406)]
      [I18NInformation(Flavor = TextFlavor.LeapGUI, NameTag = 13706)]
      [I18NInformation(Flavor = TextFlavor.QSGUI, NameTag = 19036)]
      [LoadType(LoadType.NonDimmedFluorescent, 21230)]
      NonDimmedFluorescent = 21,

      [I18NInformation(Flavor = TextFlavor.PCD, NameTag = 29408)]
      [I18NInformation(Flavor = TextFlavor.LeapGUI, NameTag = 13709)]
      [I18NInformation(Flavor = TextFlavor.QSGUI, NameTag = 19050)]
      [LoadType(LoadType.NonDimmedNeonColdCathode, 21231)]
      NonDimmedNeonColdCathode = 22,

      [I18NInformation(Flavor = TextFlavor.PCD, NameTag = 29405)]
      [I18NInformation(Flavor = TextFlavor.LeapGUI, NameTag = 13711)]
      [I18NInformation(Flavor = TextFlavor.QSGUI, NameTag = 19029)]
      [LoadType(LoadType.NonDimmedElectronicLowVoltage, 21232)]
      NonDimmedElectronicLowVoltage = 23,

      [I18NInformation(Flavor = TextFlavor.PCD, NameTag = 29407)]
      [I18NInformation(Flavor = TextFlavor.LeapGUI, NameTag = 13708)]
      [I18NInformation(Flavor = TextFlavor.QSGUI, NameTag = 19045)]
      [LoadType(LoadType.NonDimmedMagneticLowVoltage, 21233)]
      NonDimmedMagneticLowVoltage = 24,

      [I18NInformation(Flavor = TextFlavor.PCD, NameTag = 29399)]
      [I18NInformation(Flavor = TextFlavor.LeapGUI, NameTag = 816)]
      [I18NInformation(Flavor = TextFlavor.QSGUI, NameTag = 19025)]
      [LoadType(LoadType.CcoMaintainedIntegration, 21234)]
      CcoMaintainedIntegration = 25,

      [I18NInformation(Flavor = TextFlavor.PCD, NameTag = 29401)]
      [I18NInformation(Flavor = TextFlavor.LeapGUI, NameTag = 817)]
      [I18NInformation(Flavor = TextFlavor.QSGUI, NameTag = 19027)]
      [LoadType(LoadType.CcoPulsed, 21235)]
      CcoPulsed = 26,

      [I18NInformation(Flavor = TextFlavor.PCD, NameTag = 29402)]
      [I18NInformation(Flavor = TextFlavor.LeapGUI, NameTag = 822)]
      [I18NInformation(NameTag = 170)]
      [LoadType(LoadType.EcoSystemFluorescent, 21236)]
      EcoSystemFluorescent = 27,

      [I18NInformation(NameTag = 837)]
      Qed = 28,

      [I18NInformation(NameTag = 1830)]
      TridonicFluorescentLogarithmicScale = 29,

      [I18NInformation(NameTag = 1831)]
      DaliFluorescentLogarithmicScale = 30,

      [I18NInformation(NameTag = 1832)]
      [LoadType(LoadType.TenToZeroVoltFluorescent, 21237)]
      TenToZeroVoltFluorescent = 31,

      [I18NInformation(NameTag = 1833)]
      NonDimmed4060 = 32,

      [I18NInformation(NameTag = 13710)]
      NonDimmedLOFO = 33,

      [I18NInformation(NameTag = 1853)]
      Eco10 = 34,

      [I18NInformation(NameTag = 23193)]
      [I18NInformation(Flavor = TextFlavor.PCD, NameTag = 3278)]
      EcoSystemNonDimmed = 35,

      [I18NInformation(NameTag = 3515)]
      QSShade = 36,

      /// <summary>
      /// Its LoadType number 21234 is the same as CcoMaintainedIntegration's, so looking up a
      /// member from that number alone finds two.
      /// </summary>
      [I18NInformation(Flavor = TextFlavor.PCD, NameTag = 29400)]
      [I18NInformation(Flavor = TextFlavor.QSGUI, NameTag = 19026)]
      [LoadType(LoadType.CcoMaintainedLighting, 21234)]
      CcoMaintainedLighting = 37,

      [I18NInformation(NameTag = 3890)]
      EcoSystemBallastModule = 38,

      [I18NInformation(Flavor = TextFlavor.QSGUI, NameTag = 19046)]
      [LoadType(LoadType.NonDimmedMetalHalide, 21260)]
      NonDimmedMetalHalide = 40,

      [I18NInformation(NameTag = 10804)]
      DaliEmergency = 41,

      [I18NInformation(NameTag = 34969)]
      [LoadType(LoadType.DMX1ChannelLighting, 21256)]
      DaliEmergencyUnit = 42,

      [I18NInformation(NameTag = 11684)]
      [LoadType(LoadType.DMX1ChannelLighting, 21240)]
      DMX1ChannelLighting = 43,

      [I18NInformation(NameTag = 11685)]
      [LoadType(LoadType.DMX3ChannelLighting, 21241)]
      DMX3ChannelLighting = 44,

      /// <summary>
      /// Shares 21240 with DMX1ChannelLighting (43), though each names itself as the target.
      /// </summary>
      [I18NInformation(Flavor = TextFlavor.QSGUI, NameTag = 19256)]
      [I18NInformation(Flavor = TextFlavor.PCD, NameTag = 11686)]
      [LoadType(LoadType.DMX1ChannelIntegration, 21240)]
      DMX1ChannelIntegration = 45,

      [I18NInformation(NameTag = 13019)]
      [LoadType(LoadType.HeatingVentilationAirConditioning, 26694)]
      HeatingVentilationAirConditioning = 48,

      [I18NInformation(NameTag = 15548)]
      VenetianBlind = 49,

      [I18NInformation(NameTag = 23018)]
      HorizontalSheerBlind = 53,

      [I18NInformation(NameTag = 25667)]
      [LoadType(LoadType.Receptacle20A, 29785)]
      Receptacle20A = 54,

      /// <summary>
      /// Names EcoSystemFluorescent as its target and reuses its own text tag 34523 as the paired
      /// number.
      /// </summary>
      [LoadType(LoadType.EcoSystemFluorescent, 34523)]
      [I18NInformation(NameTag = 34523)]
      HomeWorksDigital = 57,

      [LoadType(LoadType.LumarisDaylightWhiteTune, 36086)]
      [I18NInformation(NameTag = 36069)]
      LumarisDaylightWhiteTune = 58,

      /// <summary>
      /// Gated by a feature flag and with no LoadType pairing; its only other attribute is the
      /// display tag.
      /// </summary>
      [FeatureFlagTypeAttribute(FeatureFlagType.OrlunaFloorWash)]
      [I18NInformation(NameTag = 37562)]
      OrlunaFloorWashFixture = 59,

      /// <summary>
      /// Restricted to the Oblania channel type alone.
      /// </summary>
      [I18NInformation(NameTag = 33776)]
      [Channel(ChannelTypes.Oblania)]
      KNET = 92,

      /// <summary>
      /// ChannelTypes values are combined with a bitwise OR, so this member carries the set {LDB,
      /// Oblania} in a single value.
      /// </summary>
      [I18NInformation(NameTag = 36782)]
      [Channel(ChannelTypes.LDB | ChannelTypes.Oblania)]
      OblaniaLinear = 93,

      /// <summary>
      /// Allows six channel types, combined into one value; CommmyRoom is used exactly as it is
      /// named.
      /// </summary>
      [I18NInformation(NameTag = 32790)]
      [Channel(ChannelTypes.LDB | ChannelTypes.DesQuantum | ChannelTypes.CommQuantum | ChannelTypes.CommmyRoom | ChannelTypes.HWQSAll | ChannelTypes.RA2All)]
      Oblania = 94,

      /// <summary>
      /// Uses 13694 as its paired number, just as LEDLinearPerceived and LEDDALI do, but with a
      /// different target (LEDDALIWhiteTune), so that number does not fix the target.
      /// </summary>
      [I18NInformation(NameTag = 30829)]
      [LoadType(LoadType.LEDDALIWhiteTune,13694)]
      LEDLinearPerceivedWhiteTune = 95,

      [I18NInformation(NameTag = 30830)]
      [LoadType(LoadType.DaliFluorescent,13694)]
      LEDLinearPerceived = 96,

      /// <summary>
      /// The chain runs two steps: this member names LEDConstantVoltage (143), which in turn names
      /// EcoSystemFluorescent (27).
      /// </summary>
      [LoadType(LoadType.LEDConstantVoltage, 29390)]
      [I18NInformation(NameTag = 29390)]
      LEDEcoSystemPointOnePercent = 97,

      [LoadType(LoadType.DaliFluorescent, 30542)]
      [I18NInformation(NameTag = 30542)]
      LEDDALILinear = 98,

      [LoadType(LoadType.LEDDALIWhiteTune, 30443)]
      [I18NInformation(NameTag = 30443)]
      LEDDALILinearWhiteTune = 99,

      /// <summary>
      /// From here onward, members mostly name an older member as their target; for example,
      /// LEDForwardPhase (117) names Incandescent (1) and LEDReversePhase (119) names
      /// ElectronicLowVoltage (5).
      /// </summary>
      [LoadType(LoadType.ZeroToTenVoltFluorescent, 21243)]
      [I18NInformation(NameTag = 13718)]
      FluorescentDimmingZeroToTenVolt = 100,

      [LoadType(LoadType.TuWireFluorescent, 21245)]
      [I18NInformation(NameTag = 19037)]
      FluorescentDimmingTuWire = 108,

      /// <summary>
      /// Names Tridonic1Fluorescent as its target and gives a separate tag for each flavour.
      /// </summary>
      [LoadType(LoadType.Tridonic1Fluorescent, 21246)]
      [I18NInformation(Flavor = TextFlavor.PCD, NameTag = 19259)]
      [I18NInformation(Flavor = TextFlavor.QSGUI, NameTag = 19257)]
      [I18NInformation(Flavor = TextFlavor.LeapGUI, NameTag = 19183)]
      FluorescentDSI = 110,

      [LoadType(LoadType.NonDimmedIncandescent, 21247)]
      [I18NInformation(Flavor = TextFlavor.QSGUI, NameTag = 19023)]
      [I18NInformation(Flavor = TextFlavor.LeapGUI, NameTag = 13728)]
      IncandescentHalogenNonDim = 111,

      [LoadType(LoadType.ZeroToTenVoltFluorescent, 21248)]
      [I18NInformation(Flavor = TextFlavor.QSGUI, NameTag = 19039)]
      [I18NInformation(Flavor = TextFlavor.LeapGUI, NameTag = 13725)]
      LEDZeroToTenVolt = 112,

      [LoadType(LoadType.FluorescentDimmingBallast, 21249)]
      [I18NInformation(Flavor = TextFlavor.QSGUI, NameTag = 19040)]
      [I18NInformation(Flavor = TextFlavor.LeapGUI, NameTag = 13693)]
      LEDThreeWire = 113,

      [LoadType(LoadType.DaliFluorescent, 13694)]
      [I18NInformation(NameTag = 13694)]
      LEDDALI = 114,

      [LoadType(LoadType.EcoSystemFluorescent, 21251)]
      [I18NInformation(NameTag = 13696)]
      LEDEcoSystem = 116,

      [LoadType(LoadType.Incandescent, 21252)]
      [I18NInformation(Flavor = TextFlavor.QSGUI, NameTag = 19041)]
      [I18NInformation(Flavor = TextFlavor.LeapGUI, NameTag = 13697)]
      LEDForwardPhase = 117,

      [LoadType(LoadType.NonDimmedIncandescent, 21253)]
      [I18NInformation(Flavor = TextFlavor.QSGUI, NameTag = 19043)]
      [I18NInformation(Flavor = TextFlavor.LeapGUI, NameTag = 13698)]
      LEDNonDim = 118,

      [LoadType(LoadType.ElectronicLowVoltage, 21254)]
      [I18NInformation(Flavor = TextFlavor.QSGUI, NameTag = 19042)]
      [I18NInformation(Flavor = TextFlavor.LeapGUI, NameTag = 13699)]
      LEDReversePhase = 119,

      [LoadType(LoadType.DaliFluorescent, 21255)]
      [I18NInformation(NameTag = 13736)]
      DALITenPercent = 122,

      [LoadType(LoadType.DaliEmergency, 34974)]
      [I18NInformation(Flavor = TextFlavor.PCD, NameTag = 34970)]
      [I18NInformation(Flavor = TextFlavor.QSGUI, NameTag = 19258)]
      [I18NInformation(Flavor = TextFlavor.LeapGUI, NameTag = 13739)]
      DALIEmergencyTenPercent = 125,

      /// <summary>
      /// Uses the string form of LoadType rather than a number, and its target Fan has no LoadType
      /// attribute of its own.
      /// </summary>
      [LoadType(LoadType.Fan,"FSQ")]
      [I18NInformation(Flavor = TextFlavor.QSGUI, NameTag = 19031)]
      [I18NInformation(Flavor = TextFlavor.LeapGUI, NameTag = 13701)]
      FanSpeedQuiet = 127,

      [LoadType(LoadType.FanExhaust, 26786)]
      [I18NInformation(Flavor = TextFlavor.QSGUI, NameTag = 22049)]
      [I18NInformation(Flavor = TextFlavor.LeapGUI, NameTag = 13742)]
      FanExhaust = 128,

      /// <summary>
      /// Both AutoDetect variants use the string form, with AutoDetect as the target and the
      /// member's own name as the string.
      /// </summary>
      [LoadType(LoadType.AutoDetect, "AutoDetectWithLedDriver")]
      [I18NInformation(NameTag = 15097)]
      AutoDetectWithLedDriver = 131,

      [LoadType(LoadType.AutoDetect, "AutoDetectWithCfl")]
      [I18NInformation(NameTag = 15277)]
      AutoDetectWithCfl = 132,

      [I18NInformation(NameTag = 19051)]
      Relay = 133,

      [I18NInformation(Flavor = TextFlavor.QSGUI, NameTag = 19048)]
      [LoadType(LoadType.NonDimmedMotor, 21244)]
      NonDimmedMotor = 134,

      [LoadType(LoadType.HeatingVentilationAirConditioning,"HeatingVentilationAirConditioning")]
      [I18NInformation(NameTag = 16713)]
      HoneywellThermostat = 135,

      [I18NInformation(NameTag = 21020)]
      CREE_LR_LED_LOAD_TYPE=136,

      /// <summary>
      /// Same target and number (FluorescentDimmingBallast, 21249) as LEDThreeWire (113), so the
      /// two pairings cannot be told apart.
      /// </summary>
      [I18NInformation(Flavor = TextFlavor.PCD, NameTag = 21273)]
      [I18NInformation(NameTag = 23625)]
      [LoadType(LoadType.FluorescentDimmingBallast, 21249)]
      LEDHiLume = 137,

      /// <summary>
      /// Same pairing (Incandescent, 21252) as LEDForwardPhase, and its PCD tag 28511 is also the
      /// unflavoured tag of HiLumeASeriesLTELEDDriver2Wire.
      /// </summary>
      [LoadType(LoadType.Incandescent, 21252)]
      [I18NInformation(Flavor = TextFlavor.PCD, NameTag = 28511)]
      [I18NInformation(NameTag = 25003)]
      LEDBelridorASeries = 138,


      [LoadType(LoadType.AutoDetect, "HiLumeASeriesLTELEDDriver2Wire")]
      [I18NInformation(NameTag = 28511)]
      HiLumeASeriesLTELEDDriver2Wire = 141,

      /// <summary>
      /// Shows the same PCD and unflavoured tags as LEDHiLume, so both display the same text, yet
      /// its target is AutoDetect rather than FluorescentDimmingBallast.
      /// </summary>
      [LoadType(LoadType.AutoDetect, "HiLumeASeriesLTELEDDriver3wire")]
      [I18NInformation(Flavor = TextFlavor.PCD, NameTag = 21273)]
      [I18NInformation(NameTag = 23625)]
      HiLumeASeriesL3DLEDDriver3Wire = 142,

      [LoadType(LoadType.EcoSystemFluorescent, 27880)]
      [I18NInformation(NameTag = 27734)]
      LEDConstantVoltage = 143,

      [LoadType(LoadType.LEDZeroToTenVoltWhiteTune, 30662)]
      [I18NInformation(NameTag = 28503)]
      LEDZeroToTenVoltWhiteTune = 144,

      [LoadType(LoadType.DMX1ChannelLightingWhiteTune, 28890)]
      [I18NInformation(NameTag = 28890)]
      DMX1ChannelLightingWhiteTune = 145,

      [LoadType(LoadType.LEDEcoSystemWhiteTune, 30715)]
      [I18NInformation(NameTag = 28505)]
      LEDEcoSystemWhiteTune = 146,

      [LoadType(LoadType.LEDDALIWhiteTune, 29753)]
      [I18NInformation(NameTag = 29753)]
      LEDDALIWhiteTune = 147,

      /// <summary>
      /// These two members carry no attributes, so any attribute lookup on them finds nothing: no
      /// text, no pairing, no channel and no flag.
      /// </summary>
      SpectrumLighting = 148,

      SawDust = 149,

      [LoadType(LoadType.DALICCTOnly, 34041)]
      [I18NInformation(NameTag = 34041)]
      DALICCTOnly = 150,
      /// <summary>
      /// Shares 36086 with LumarisDaylightWhiteTune (58) but names itself as target and uses a
      /// different text tag.
      /// </summary>
      [LoadType(LoadType.LumarisSoftWhiteTune,36086)]
      [I18NInformation(NameTag = 36068)]
      LumarisSoftWhiteTune=151,

      [LoadType(LoadType.LEDZeroToTenVoltElecOff, 36618)]
      [I18NInformation(NameTag = 36418)]
      LEDZeroToTenVoltElecOff = 152,

      [LoadType(LoadType.BelridorDynamic, 36705)]
      [I18NInformation(NameTag = 36705)]
      BelridorDynamic = 153,

      /// <summary>
      /// Shares 36705 with BelridorDynamic (153), each naming itself as target.
      /// </summary>
      [LoadType(LoadType.LumarisColorTunableLight, 36705)]
      [I18NInformation(NameTag = 38092)]
      LumarisColorTunableLight = 154,

      /// <summary>
      /// Carries two feature-flag attributes, which compiles only because that attribute permits
      /// multiple uses; the member has no LoadType pairing.
      /// </summary>
      [FeatureFlagTypeAttribute(FeatureFlagType.BusLineVoltage)]
      [FeatureFlagTypeAttribute(FeatureFlagType.Lumaris)]
      [I18NInformation(NameTag = 37729)]
      LumarisTunableWhite = 155,

      /// <summary>
      /// Any new member must take an unused explicit number.
      /// </summary>
      [FeatureFlagTypeAttribute(FeatureFlagType.LowLumenTape)]
      [I18NInformation(NameTag = 37340)]
      RaniaLowLumenTape = 156,

      // The three members below are named by LoadTypeExtensionMethods (IsTSeries and the
      // Quantum/standalone obsolete list) but were not declared; they take the next numbers.
      TSeriesIllumination = 157,

      TSeriesHPI = 158,

      Eco18 = 159,

      // The members that the catalogue (036) names.
      AdvancedDiva = 160,
      AdvancedMechoShade = 161,
      BACnetFan = 162,
      ClosedLoopRollerShade = 163,
      Cool = 164,
      DaliType8Load = 165,
      DynamicLv = 166,
      EcoSystemAdvancedDiva = 167,
      EcoSystemStore = 168,
      Fan0To1 = 169,
      FullSpectrumLoad = 170,
      Graphic = 171,
      HWQS0toX10V = 172,
      HWQSEcosystem = 173,
      HWQSFlettioNoPowerPack = 174,
      HWQSNumRadioRA2 = 175,
      HWQSNumRadioRA2PiLo = 176,
      HiLumeTrace = 177,
      HiVoltageNonBelridorDriver = 178,
      HunterDouglasProfile = 179,
      Hybrid = 180,
      LEDCVLoad = 181,
      LoadTypeClassicMotor = 182,
      LoadTypeHiPerformanceShades = 183,
      LoadTypeQedShade = 184,
      LoadTypeStepAndRaiseAndLower = 185,
      LoadTypeStepAndTilt = 186,
      LumaCareQsFormat = 187,
      None = 188,
      Pulse = 189,
      Shade = 190,
      SmartFluorescent = 191,
      SmartIncandescentCfl = 192,
      SmartIncandescentDrnMlv = 193,
      SmartIncandescentMlv = 194,
      SmartLv = 195,
      SystemInput0_10V = 196,
      SystemInputKO = 197,
      SystemInputTA = 198,
      TerraLiteLamp = 199,
      Warm = 200,
      Dimming = 201,
      Primary = 202,
      Undefined = 203,
      // members named by 007, written here; numbers not in the first commit
      Spectrum = 204,
      ELVActiveFlorescentSmartBallastPhaseCut = 205,
      ContinuumCW = 206,
      SystemNonDimmed000Watt = 207,
      QsLedWithAmber = 208,
      FluorescentDualVoltageDimming = 209,
      LoadTypeLightingInterfaceModule = 210,
      SwitchedFifteenAmp = 211,
      Nondimming = 212,
      FluorescentNonPreheatWithNoFilament = 213,
      ThreeChannel = 214,
      dALI = 215,
      Fluorescent_Instant = 216,
      Fluorescent_Instant_Battery = 217,
      Other = 218,
      BelridorLtLoad = 219,
      BELRIDOR_LOADTYPE_RGBW = 220,
      OrviusDimming = 221,
      NotApplicable = 222,
      HVAC = 223,
      Invalid = 224,
      SystemSwitchDali = 225,
      LoadTypeDALIEmergencyUnitLoad = 226,
      LightingLoadTypeNonDimmingDALIMonochrome = 227,
      LightingLoadTypeScalableSpectrumDALI = 228,
      LightingLoadTypeDimNeutral = 229,
      LightingLoadTypeSwitched = 230,
      LoadTypeNotSpecified = 231,
      SWITCH_LEG_CONTROLLER_THREE_CHANNEL_RGB_TYPE = 232,
      SWITCH_LEG_CONTROLLER_ONE_CHANNEL_TYPE = 233,
      SWITCH_LEG_CONTROLLER_TWO_CHANNEL_TYPE = 234,
      SWITCH_LEG_CONTROLLER_RELAY_TYPE = 235,
      UndefinedLoadType = 236,
      ELVCeiling = 237,
      ELV = 238,
      ELVATransformer = 239,
      RelayLineVoltage = 240,
      RelayLowVoltage = 241,
      PalladiomHVAC = 242,
      Receptacle = 243,
      LuxCtrl = 244,
      LEDDriverDT = 245,
      FluorescentDT = 246,
      OblaniaTriActiveRan = 247,
      OblaniaPhotoSensorRan = 248,
      FluorescentSource = 249,
      ZeroToTenVoltRan = 250,
      Mastervolt0to10VAnalog2Wire = 251,
      Switched = 252,
      Lamp = 253,
      Mastervolt0to10VAnalog = 254,
      ElectronicMagnetic = 255,
      EcosystemEmbeddedFixture = 60,
      DALC = 257,
      RADIANTHEATING = 258,
      OrvisFloorWash = 259,
      Inch = 260,
      ProjectFixture = 261,
      ProjectLedFixture = 262,
      RobinPicoRemote = 263,
      Unspecified = 264,
      eTypeCCT = 265,
      eTypeNone = 266,
      eTypeGasHVAC = 267,
      Unassigned = 268,
      AnniversarySPUR2WireF1 = 269,
      Soraa_R20_2Wire_120 = 270,
      Soraa_BR30_2Wire_120 = 271,
      Soraa_A19_2Wire_120 = 272,
      PhilipsRAtlasWW2Wire120 = 273,
      TuningColorTemperatureWarmCool = 274,
      TuningIntensityVoltageDrop0_10V = 275,
      PhantomHVAC = 276,
      LED_Sw_Dimmer = 277,
      HIDSwitched = 278,
      KeypadColorTunableLED = 279,
      OblaniaKeypadZepbyr = 280,
      OblaniaLamp = 281,
      RaniaOblaniaLamp = 282,
      OblaniaLightbar = 283,
      WI_KEYPAD = 284,
      WI_WCS = 285,
      NONDIM_SWITCH = 286,
      WIRELESS_PICO = 287,
      SMART_LAMP_FIXTURE = 288,
      WIRELESSXIP_DEVICE = 289,
      Elevator = 290,
      BelridorMotor = 291,
      ELVDimming = 292,
      LED0_10VGlobalNonLogarithmic = 293,
      LEDTapeControl = 294,
      CVSimpleConstantVoltage = 295,
      DALIDimming = 296,
      DALICmdAppControllerDimming = 297,
      TruEcoElv = 298,
      ELVWorkAround = 299,
      NCMac16 = 300,
      NCMac18 = 301,
      AdvancedDALIControl = 302,
      NCFusedI1AlgorithmicVoltageCompensation = 303,
      GardCASCustom = 304,
      DaliPushButtonSwitch = 305,
      NCMac12 = 306,
      TruEcoElvMac = 307,
      NCMac14 = 308,
      ZhaDrivers = 309,
      AutomaticFluorescent = 310,
      FluorescentDimming = 311,
      InductiveAutoConsolidated = 312,
      InductiveAutoNonConsolidated = 313,
      InductiveAutoRapid = 314,
      MarkGDimmingSingle = 315,
      NCFused = 316,
      NCLowNoise = 317,
      PLL = 318,
      Led1dPwmGlobalConstantCurrent = 319,
      TwoThreeWireElv = 320,
      UDPShadeWired = 321,
      LED_ZeroTo10V_Elec_Offset = 322,
      IECReceptacleLoad = 323,
      SM = 324,
      PlugLoad = 325,
      LOAD_TYPE_NLIGHT_LVDIM = 326,
      WhiteTune = 327,
      Ballast = 328,
      LoadLumarisWhiteTunable_SmartLamp = 329,
      LoadSmartBulbS = 330,
      LoadRania = 331,
      LoadOmnikeetRGB_SmartLamp = 332,
      LoadGTwo = 333,
      LoadOrluna = 334,
      LoadLumarisTunableWhiteFixture = 335,
      LoadOrlunaFloorWash = 336,
      LoadRectoSmartBulb_SmartLamp = 337,
      OccupancyTimeClockOutput = 338,
      EmergencyIncandescent = 339,
      EmergencyMagneticLowVoltage = 340,
      ElectronicLED = 341,
      EmergencyFluorescent = 342,
      MLVLED = 343,
      EmergencyMagneticLowVoltageNonDimming = 344,
      EmergencyFluorescentNonDimming = 345,
      NEMAReceptacle = 346,
      EmergencyMagneticLowVoltageTransformer = 347,
      EmergencyMagneticLowVoltageTransformerNonDimming = 348,
      EmergencyPowerTransport = 349,
      DriverModule = 350,
      EmigrationExit = 351,
      EmergencyZeroToTenVolt = 352,
      LimelightLED = 353,
      NonSwitchedTouchscreen = 354,
      EmergencyNeonColdCathode = 355,
      FanSpeedControl = 356,
      EmergencyHID = 357,
      SwitchedLED = 358,
      EmergencySwitchedLED = 359,
      EmergencyElectronicLowVoltageNonDimming = 360,
      DT = 361,
      Emergency = 362,
      PsmLoad = 363,
      DALI_DISABLED = 364,
      Exterior_0To10V = 365,
      Exterior_Switched = 366,
      Exterior_AstroDim = 367,
      ServiceOutlet = 368,
      Fluorescent = 369,
      EcoSystem = 370,
      EcoSystem_Zero_ = 371,
      ReceptacleDevice = 372,
      PC_LoadTypeLumarisRGBLed = 373,
      PC_LoadTypePermaFlexAsReelLed = 374,
      PC_LoadTypeRanAsReel8335NLed = 375,
      PC_LoadTypeRanLowLumenAsReelLed = 376,
      DcMotor = 377,
      DmxThreeChannelLighting = 378,
      DmxOneChannel = 379,
      WireMatic = 380,
      CcoEco = 381,
      CcoUeco = 382,
      CcoHwEco = 383,
      CcoHwUeco = 384,
      CcoPhaseAdvancingDim = 385,
      CcoSingleCurve = 386,
      LeviatonEcoRjThreeWire = 387,
      PfdOutdoor = 388,
      PfdBusway = 389,
      PfdQuickConnect = 390,
      HighCurrentNonDim = 391,
      HighCurrentNonDimReverse = 392,
      WarmDim = 393,
      CctIntensityLFixtures = 394,
      PulseTime = 395,
      AnalogOut3CctService = 396,
      LogOut3CctService = 397,
      CctService = 398,
      SpectrumTuning = 399,
      AnalogOut3ChannelRgbService = 400,
      RgbService = 401,
      ClosedNeutralMotorReverse = 402,
      ClosedNeutralMotor = 403,
      IntelispaceDisplay = 404,
      CeilingFanLowfast = 405,
      CeilingFanMedfast = 406,
      FluorescentElectronic = 407,
      LEDDriverLinear = 408,
      ContactorWiring = 409,
      FullRange = 410,
      FullRange_AmpleTone = 411,
      LEDDriver_ContactorWiring = 412,
      LEDFullRange = 413,
      LEDEForceDriver0_10V = 414,
      LEDEForceDriver1_10V = 415,
      LEDTypicalRetrofit = 416,
      LEDDriver_Basic = 417,
      LEDDriver = 418,
      HighCurrentDriver = 419,
      LEDDriver_LowestTrim_Lock = 420,
      IncandescentAccelerated = 421,
      LEDDriver_Accelerated = 422,
      IncandescentDrop2_1 = 423,
      IncandescentDrop2_2 = 424,
      FluorescentDrop4096_2 = 425,
      LinearPreheat = 426,
      NeonWithReverse = 427,
      LEDDriver0_10V_Errt = 428,
      LEDDriver1_10V_Errt = 429,
      Neon = 430,
      ColdCathode = 431,
      LogOutputCrossZero = 432,
      AnalogOutput = 433,
      AnalogOutputCrossZero = 434,
      ElvReverse = 435,
      ElvForward = 436,
      ElvNoTrim = 437,
      ElvReverseNoTrim = 438,
      ModifiedClosedNeutral = 439,
      ModifiedClosedNeutralReverse = 440,
      LogOutput = 441,
      LogOutputReverse = 442,
      NonDimNeon = 443,
      SpaceConditioning = 444,
      ContactClosure = 445,
      HvacOccupiedMacro = 446,
      HvacOverrideMacro = 447,
      OblaniaECOSYSTEM = 448,
      StandardLEDSXT = 449,
      LumenBriteSL = 450,
      BelridorECOSYSTEM = 451,
      StandardLED = 452,
      LumenWare = 453,
      FourtyWattQBLed = 454,
      TextronicsCCCLedHarmonize = 455,
      StandardLEDPlus = 456,
      RadialQSotInspire = 457,
      DigitalPhase = 458,
      // same attribute as DaliEmergency: Enum.ToString prints this alias for value 41, and BelridorEnum reads the attributes by that name
      [I18NInformation(NameTag = 10804)]
      // members named by 007, written here; numbers not in the first commit
      NonLoad = 459,
      SaveReno = 460,
      // older names that 007's preference groups (Preferences/PreferenceEnumerations.cs) use, each with a number of
      // its own: an alias (= the member it spells) would make Enum.ToString of that member print the old name, and
      // BelridorEnum reads a member's I18N/LoadType attributes by that printed name; numbers not in the first commit
      CCOMaintained = 466,
      DaliIntensityAndCct = 469,
      ELVSwitched = 470,
      FanCeiling = 471,
      Fluorescent3Wire = 472,
      FluorescentDali = 473,
      FluorescentEcoSystem = 474,
      FluorescentTuWire = 475,
      IncandescentHalogen = 477,
      IncandescentHalogenSwitched = 478,
      LED010V = 479,
      LED3Wire = 480,
      LEDHiLumen = 481,
      LEDSwitched = 482,
      MLV = 483,
      MLVSwitched = 484,
      MotorSwitched = 485,
      NeonColdCathodeSwitched = 488,
      // named by 007's preference groups with no member of that meaning; numbers not in the first commit
      Fluorescent100V = 461,
      FluorescentEcoSystemDALI = 462,
      FluorescentEcoSystemEMV = 463,
      GrafikKeypad3Wire = 464,
      // members named by 009, written here; numbers not in the first commit
      SerenaShade = 490,
      Heater = 491,
      // members named by 014, written here; numbers not in the first commit
      DimmedArrowLVNP = 492,
      LightingHalogen = 493,
      SwitchedArrowLVNP = 494,
      VoltageMotor_120VAC = 495,
      VoltageMotor_120VDC = 496,
      // named by 058, written here; numbers not in the first commit
      BPEcoSys10 = 497,
      DALIADR = 498,
      DALIBIDIM = 499,
      DALIBIND = 500,
      DALIEM = 501,
      DaliND = 502,
      ELVND = 503,
      EMOTOR = 504,
      EcoSys10 = 505,
      EcoSysRetrofit = 506,
      Ecosystem10v = 507,
      FLD = 508,
      FLD010 = 509,
      FLD100V = 510,
      FLDDIR = 511,
      FLDLTSDigital = 512,
      FLDPWM = 513,
      FND2W = 514,
      FNDND = 515,
      FieldAdjustmentSwitch = 516,
      FifteenVdc = 517,
      FifteenVdcEmergency = 518,
      HIMOMDO = 519,
      HISWITCH = 520,
      HVWALLSWITCH = 521,
      IH = 522,
      IH05 = 523,
      IH05LV = 524,
      IHND = 525,
      INCENERGYSAVINGHALOGEN = 526,
      IWEcoSys1 = 527,
      LED10vWallstation = 528,
      LEDFP = 529,
      LEDND = 530,
      LEDRP = 531,
      LEDcv = 532,
      LVReceptacle = 533,
      Leddimecosys = 534,
      MHNHPSND = 535,
      MLVND = 536,
      NCC = 537,
      NCCND = 538,
      ND = 539,
      RelayAC_3Wire = 540,
      TSeries = 541,
      TSeriesRETROFIT = 542,
      TUNGSTNDNOI = 543,
      TriacZone = 544,
      TypeCopal12_80_Magnetic = 545,
      TypeDali = 546,
      TypeDaliND = 547,
      TypeECOSYS = 549,
      TypeFLD100V = 555,
      TypeLEDETMinBrightTrim = 569,
      TypeLEDFLDECOSYS = 570,
      TypeLEDInvertedCCT = 572,
      TypeLEDInvertedETMinBrightTrim = 573,
      TypeLedDali030 = 577,
      TypeMSPPPassive = 581,
      TypePLA26_300_Electrical = 585,
      TypePLA26_300_Magnetic = 586,
      TypeSV_Fan = 588,
      TypeSV_Solar = 589,
      TypeTSeries = 590,
      TypeTSeriesND = 591,
      XFLedDali = 593,
      XFLedDaliND = 594,
      XFLedcv = 595,
      // named by 060's AthenaLinearMigrationStep (the linear fixtures a replaced enclosure gets); numbers not in the first commit
      Oblania_0_10V_Linear = 596,
      Oblania_L_Ink_Linear = 597,
      // named by 033 (ModelViews), written here; numbers not in the first commit
      CcoLighting = 598,
      DMXChannelSlider = 599,
      DMXColorLight = 600,
      DMXRgblwLight = 601,
      DMXWhiteLight = 602,
      DmxColor = 603,
      Generic = 604,
      Leviton_CL = 605,
      NonDimmedButCannotDetermine = 606,
      RelayLoad = 607,
      ZoneLoadDefault = 608,
      // named by 020 (the floor plan)
      OblaniaNode = 609,
      // named by 058, written here; numbers not in the first commit
      CCO_Mserver_Relay = 610,
      // named by 047 (ApplicationViewModel.DefaultLegacyKNETLoadType), written here; number not in the first commit
      CanopyFan16KNET = 611,
      // named by 047 (the quotes and the cloud quote data), written here; numbers not in the first commit
      CeilingFanLighting = 612,
      ResidentialExhaust = 613,
      // members named by 047, written here; numbers not in the first commit
      AdjustableRelay = 63,
      All = 615,
      AqaraWiredRelay = 616,
      BelridorFixtureKNETA19 = 617,
      BelridorZeroToTenVolt = 64,
      CCOLightingZone = 619,
      CCX = 620,
      CLO = 621,
      Cree = 622,
      DMX = 623,
      EmergencyDriver = 624,
      Emitter = 625,
      FluorescentAbsolute = 61,
      GenericFluorescentDaliDimming = 627,
      GenericHVAC = 628,
      GenericLowVoltageIncandescent = 629,
      Genericdalitype8 = 65,
      HVACFanOnly = 631,
      HVACNO = 632,
      HVACPhantom = 633,
      IrrigationChannelSwitching = 634,
      LED = 635,
      LED0to10V = 636,
      LOAD_TYPE_INTENSITY_PERCENT = 637,
      LightPhantom = 638,
      LitecoreFixture = 639,
      LumarisWhiteTune = 640,
      Lumaris_DaylightSourcePlusSingleChannel = 641,
      Lumaris_MultiChannel = 642,
      Lumaris_WarmTuning_02 = 643,
      Monochrome1Ch = 644,
      MultispectralLighting = 645,
      Neutral = 646,
      NoConfiguration = 647,
      NonRegILRS = 68,
      Nonlighting = 649,
      OBLANIA_TDV = 650,
      OblaniaLEDStrip = 651,
      Phase2_5LegacyPowPakReporting2WireNoSecondaryLoad = 652,
      PhaseCutForward = 653,
      PowerModule = 654,
      QuickDALIDimming = 62,
      QuorumRegILRS = 67,
      Residential_HVAC = 657,
      Scene3Pico = 658,
      Scene5PicoRejected = 659,
      Shading = 660,
      SmartLightLumarisZone = 66,
      SmartModeLoad = 662,
      StairwellFixture = 663,
      SustainedStage = 664,
      SwitchedAdaptiveESNFixture = 665,
      SwitchedSpaceyCh = 666,
      Switching = 667,
      TVALI = 668,
      UnknownEnumValue = 669,
      // named by 047's design screens, written here; numbers not in the first commit
      LOAD_TYPE_TW_DAY_MODE = 670,
      LOAD_TYPE_TW_NIGHT_MODE = 671,
      // named by 047's EditFixturePopupViewModel (the tape luminaire whose length limit doubles), written here;
      // numbers not in the first commit: no zone has it yet, so the doubled limit stays dormant
      LuminaireTape = 672
   }
}

/*
 * Declares every feature flag in the application as one enum member, and states all of its
 * settings as attributes: per-product-type default values, a flag namespace, a ToProperty pairing
 * with FlagsContainer and a lifecycle marker. No member has executable code, so the attributes
 * take effect only where they are read back by reflection or by a source generator. Every member
 * except NotDefined passes RoxString from the Braledex client as its flag type, so even true/false
 * defaults are declared on a string flag. Country-style values are comma-separated ISO 3166-1
 * alpha-2 codes without spaces, sometimes replaced by the token ALL or a braced exclusion form.
 * Each member's lifecycle is given by exactly one of four attributes: Pre2025LegacyCleanupNeeded,
 * UntilVersion, Permanent or ModelCountryAvailability.
 */
using Belridor.Gulliver.EnumToProperty;
using Io.Braledex.Rox.Client.Flags;
using Belridor.Gulliver.FeatureFlagServiceProvider.Attributes;
using System;
using static Belridor.Gulliver.FeatureFlagServiceProvider.FeatureFlagLifetime;

namespace Belridor.Gulliver.FeatureFlagServiceProvider;

/// <summary>
/// No member has an explicit number, so members take int values in declaration order, starting at
/// 0. Inserting, removing or moving a member therefore renumbers every member after it. Any code
/// that stores or compares the numeric value instead of the name would then read a different flag.
/// Adding a member after the last one needs a comma after that last member, because it has none.
/// </summary>
public enum FeatureFlagType
{
    /// <summary>
    /// As the first member it has value 0, so it is default(FeatureFlagType). That is the value an
    /// unassigned field holds, and the value Enum.TryParse writes to its out argument when parsing
    /// fails. It carries only a default of true, with no namespace, ToProperty or lifecycle
    /// attribute, so it differs from every real flag below.
    /// </summary>
    [DefaultValueForProductType(true)]
    NotDefined,

    /// <summary>
    /// DefaultValueForProductType is applied twice here, which compiles only because the attribute
    /// allows multiple use. The positional form gives the value with no ProductType. The named form
    /// picks one product type and gives it true instead of false. Reflection makes no promise about
    /// the order in which these attributes come back, so nothing should depend on which one is
    /// written first.
    /// </summary>
    [DefaultValueForProductType(false)]
    [DefaultValueForProductType(ProductType = "MyRoom", Value = true)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "24.2")]
    AdvancedConditionalRoomProperties,

    /// <summary>
    /// This is a country-list default with no product-type override, so every product type starts
    /// from the same text. The codes are joined by commas with no spaces, the same shape as every
    /// other list in this enum. ModelCountryAvailability gives a display name and an AddedIn
    /// version but no removal version.
    /// </summary>
    [DefaultValueForProductType("US,DE,CA,IS,FR,IT,BE,GB,ES,CH,GR,AL,AD,AT,BG,HR,CY,CZ,DK,EE,MK,FI,HU,IE,IM,LV,LI,LT,LU,MT,MC,NL,NO,PL,PT,RO,SM,SK,SI,SE,VA,FO,GF,WF")]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [ModelCountryAvailability("Airzone White Label Products", AddedIn = "26.0")]
    AirzoneWhiteLabelProducts,

    /// <summary>
    /// AddedIn 25.9 and UntilVersion 26.9 differ by one in the major number and share the same
    /// minor number. That one-major-number gap is the span the Reason text describes, and most
    /// UntilVersion entries below follow it.
    /// </summary>
    [DefaultValueForProductType(false)]
    [DefaultValueForProductType(ProductType = "MyRoom", Value = true)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [UntilVersion("26.9", AddedIn = "25.9", RemovalTicket = "SYSENG-116369", Reason = "Defaulted to a year after being added")]
    AllowConfigurableDoorType,

    /// <summary>
    /// This reverses the usual pattern. The base value is true, and the single override gives one
    /// product type false, so that product type starts with the feature off while all others start
    /// with it on.
    /// </summary>
    [DefaultValueForProductType(true)]
    [DefaultValueForProductType(ProductType = "RadioRA3", Value = false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "21.8")]
    AllowDeviceNameEditing,

    /// <summary>
    /// The default is false and there are no overrides, so every product type starts disabled. The
    /// retirement span follows the one-major-number rule: 26.6 to 27.6.
    /// </summary>
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [UntilVersion("27.6", AddedIn = "26.6", RemovalTicket = "SYSENG-126568", Reason = "Defaulted to a year after being added")]
    AllowLiveEditForOfflineXC,

    /// <summary>
    /// The default is false and the span runs 25.9 to 26.9, matching AllowConfigurableDoorType
    /// above. The two members have the same UntilVersion, so they come due for removal at the same
    /// version.
    /// </summary>
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [UntilVersion("26.9", AddedIn = "25.9", RemovalTicket = "SYSENG-126568", Reason = "Defaulted to a year after being added")]
    AllowProjectSyncWithWarning,

    /// <summary>
    /// Pre2025LegacyCleanupNeeded takes only AddedIn here and no positional version, unlike
    /// UntilVersion. So this member is not tied to a retirement version. The 24-code list has no
    /// overrides.
    /// </summary>
    [DefaultValueForProductType("US,CA,MX,AW,BS,BB,BZ,BM,KY,CO,CR,DO,EC,SV,GT,HN,JM,NI,PA,PR,TT,VE,VG,VI")]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "24.3")]
    AvailableCountriesForAthenaDinRailPanel,

    /// <summary>
    /// The base value is an empty string, and one product type alone receives the two-code list
    /// US,CA. Only that product type starts with any country codes in this flag's text.
    /// </summary>
    [DefaultValueForProductType("")]
    [DefaultValueForProductType(ProductType = "Belridor Designer+", Value = "US,CA")]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "22.5")]
    AvailableCountriesForQuoteViaDTDT,

    /// <summary>
    /// The value is a plain word rather than a bool or a code list, so whatever reads this flag
    /// compares text. Permanent carries AddedIn and a Reason but no version to retire at.
    /// </summary>
    [DefaultValueForProductType("Prod")]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Permanent(AddedIn = "22.1", Reason = "Used to determine build type so will remain always")]
    BuildType,

    /// <summary>
    /// Gates the bus-line-voltage form of LumarisTunableWhite (LoadType), together with Lumaris.
    /// Written for 029, whose enums name it; like the neighbouring product flags it starts false.
    /// </summary>
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    BusLineVoltage,

    /// <summary>
    /// The default is true with no overrides, so every product type starts enabled. UntilVersion
    /// 27.0 marks the version at which the member is due for removal.
    /// </summary>
    [DefaultValueForProductType(true)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [UntilVersion("27.0", AddedIn = "25.7", RemovalTicket = "SYSENG-127969", Reason = "Defaulted to a year after being added")]
    ButtonProgrammingSunnataLoadControllers,

    /// <summary>
    /// The default is false with no overrides. Pre2025LegacyCleanupNeeded with AddedIn only means
    /// the member has no version set for its retirement.
    /// </summary>
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "23.3")]
    CanEnableDashboard,

    /// <summary>
    /// The default is true for every product type. The span is 26.3 to 27.3, one major number, as
    /// the Reason text states.
    /// </summary>
    [DefaultValueForProductType(true)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [UntilVersion("27.3", AddedIn = "26.3", RemovalTicket = "SYSENG-126568", Reason = "Defaulted to a year after being added")]
    CCASmartChannelSelectionForMyRoomXC,

    /// <summary>
    /// Three product types get a text value here, and two of them carry character-for-character
    /// identical strings, so a change to one must be copied to the other. Every other product type
    /// keeps the empty base value. Permanent lists Reason before AddedIn here, which is allowed
    /// because named attribute arguments may appear in any order.
    /// </summary>
    [DefaultValueForProductType("")]
    [DefaultValueForProductType(ProductType = "Homeworks", Value = "https://support.vendor.example/us/en/product/homeworks/article/system-design-setup/Changing-RF-Channel-on-HomeWorks-or-Athena-Clear-Connect-Type-X-Devices")]
    [DefaultValueForProductType(ProductType = "RadioRA3", Value = "https://support.vendor.example/us/en/product/radiora3/article/system-design-setup/Changing-RF-Channels-of-Clear-Connect-Type-X-Device")]
    [DefaultValueForProductType(ProductType = "Athena", Value = "https://support.vendor.example/us/en/product/homeworks/article/system-design-setup/Changing-RF-Channel-on-HomeWorks-or-Athena-Clear-Connect-Type-X-Devices")]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Permanent( Reason = "This is a string rather than a flag, so it won't go away", AddedIn = "25.6")]
    CCXChannelChangeKnowledgeArticleUrl,

    /// <summary>
    /// Gates the Coulisse XL pleat shade and the Alena pinch-pleat drapery (ShadeType).
    /// Written for 036, whose enums name it; like the neighbouring product flags it starts false.
    /// </summary>
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    CoulisseXLPleat,

    /// <summary>
    /// Gates the Cinema2000, ER40, GE40W and Tempest40T12 warm-dim curves (WarmDimCurveName).
    /// Written for 029, whose enums name it; like the neighbouring product flags it starts false.
    /// </summary>
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    Cpi_Tempest_40T12,

    /// <summary>
    /// The threshold is written as the text 15000, not as an int, because every flag here is a
    /// string flag. Keep it to plain digits, with no grouping separator such as a comma, since
    /// commas already split values elsewhere in this enum.
    /// </summary>
    [DefaultValueForProductType("15000")]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "24.4")]
    CpqQuoteProductsQuantityErrorThreshold,

    /// <summary>
    /// The base value is an empty string and there are no overrides. The span runs 26.7 to 27.7.
    /// </summary>
    [DefaultValueForProductType("")]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [UntilVersion("27.7", AddedIn = "26.7", RemovalTicket = "SYSENG-133833", Reason = "Defaulted to a year after being added")]
    CordMountPico,

    /// <summary>
    /// Permanent, with a default of false, so the behaviour starts disabled everywhere unless the
    /// value is changed at run time. The Reason limits its intended use to development and testing
    /// builds.
    /// </summary>
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Permanent(AddedIn = "26.8", Reason = "Potentially always useful for Dev/QA/Alpha to help catch problems")]
    CrashOnMissingI18NStringKeys,

    /// <summary>
    /// FeatureFlagEnumAttribute is written here with its full class name. C# lets the Attribute
    /// suffix be dropped, so this is the same attribute as FeatureFlagEnum. It pairs the text
    /// default None with the CreateQuoteValue type.
    /// </summary>
    [DefaultValueForProductType("None")]
    [FeatureFlagEnumAttribute(typeof(CreateQuoteValue))]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "24.1")]
    CreateQuote,

    /// <summary>
    /// This UntilVersion has no Reason, which shows that Reason is an optional named argument while
    /// the version, AddedIn and RemovalTicket are given. The span is 26.9 to 27.9.
    /// </summary>
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [UntilVersion("27.9", AddedIn = "26.9", RemovalTicket = "SYSENG-138194")]
    CuratedContentLibrary,

    /// <summary>
    /// The default is false and there are no overrides. It is marked for legacy cleanup with
    /// AddedIn only.
    /// </summary>
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "22.8")]
    CustomDeviceDescriptionInQuoteViaDTDT,

    /// <summary>
    /// This default is a six-code country list, but its lifecycle is UntilVersion rather than
    /// ModelCountryAvailability, so it is scheduled to retire like a bool flag.
    /// EnableWiredDaylightTransmitter below has the same text.
    /// </summary>
    [DefaultValueForProductType("US,CA,PR,AS,GU,VI")]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [UntilVersion("27.3", AddedIn = "26.3", RemovalTicket = "SYSENG-129729", Reason = "Defaulted to a year after being added")]
    DaylightTransmitterPackageModel,

    /// <summary>
    /// The span here is two major numbers, 26.5 to 28.5, rather than one. The Reason explains the
    /// longer gap. One product type gets true and all others get false.
    /// </summary>
    [DefaultValueForProductType(false)]
    [DefaultValueForProductType(ProductType = "MyRoom", Value = true)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [UntilVersion("28.5", AddedIn = "26.5", RemovalTicket = "SYSENG-130634", Reason = "Feature flag is meant to fix VCRX devices only in myRoom, which will be obsolete")]
    DeviceManagedContactNormalState,

    /// <summary>
    /// Three product types are overridden to true and every other product type keeps false.
    /// Overrides carry a whole value, so each one is listed separately rather than as a set.
    /// </summary>
    [DefaultValueForProductType(false)]
    [DefaultValueForProductType(ProductType = "Homeworks", Value = true)]
    [DefaultValueForProductType(ProductType = "RadioRA3", Value = true)]
    [DefaultValueForProductType(ProductType = "Athena", Value = true)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "22.2")]
    DiagnoseLoadController,

    /// <summary>
    /// One product type is overridden to true. The others start from false.
    /// </summary>
    [DefaultValueForProductType(false)]
    [DefaultValueForProductType(ProductType = "Belridor Designer+", Value = true)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "22.2")]
    DuplicateFloorWithAddShape,

    /// <summary>
    /// The default is false and there are no overrides. The span is 25.9 to 26.9, the same
    /// retirement version as several flags above.
    /// </summary>
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [UntilVersion("26.9", AddedIn = "25.9", RemovalTicket = "SYSENG-126568", Reason = "Defaulted to a year after being added")]
    EnableAdvancedDiagnostics,

    /// <summary>
    /// The token ALL takes the place of a code list here. It is not itself a two-letter code, so it
    /// must keep this exact spelling.
    /// </summary>
    [DefaultValueForProductType("ALL")]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [UntilVersion("27.0", AddedIn = "25.7", RemovalTicket = "SYSENG-126568", Reason = "Defaulted to a year after being added")]
    EnableAlisseKeypad,

    /// <summary>
    /// The default is false and there are no overrides. It is marked for legacy cleanup with
    /// AddedIn only.
    /// </summary>
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "23.1")]
    EnableAreaProgrammingInZoneLayers,

    /// <summary>
    /// The default is false and there are no overrides. The AddedIn value is the same as the two
    /// members that follow it in the legacy-cleanup group.
    /// </summary>
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "24.5")]
    EnableAthenaCCXProcIndia,

    /// <summary>
    /// This span is two major numbers, 25.0 to 27.0, even though its Reason text matches the
    /// one-year wording used elsewhere. The default is false.
    /// </summary>
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [UntilVersion("27.0", AddedIn = "25.0", RemovalTicket = "SYSENG-96075", Reason = "Defaulted to a year after being added")]
    EnableAuthenticatedBLE,

    /// <summary>
    /// The value is a single word, not a bool, so this flag selects a mode by text. Any reader must
    /// match the exact spelling, including the letter case.
    /// </summary>
    [DefaultValueForProductType("QSFirmwareUpdate")]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [UntilVersion("27.0", AddedIn = "25.6", RemovalTicket = "SYSENG-126568", Reason = "Defaulted to a year after being added")]
    EnableAutomaticProcessorLogUpload,

    /// <summary>
    /// One product type is overridden to true and all others keep false. Its two siblings for the
    /// same product type, further down, have the same attribute pattern and the same AddedIn.
    /// </summary>
    [DefaultValueForProductType(false)]
    [DefaultValueForProductType(ProductType = "RadioRA3", Value = true)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "23.5")]
    EnableAuxRepeaterForRA3InBrazil,

    /// <summary>
    /// The default list has eleven codes: US, CA, MX, PR and seven more. EnableAWNWithSensor below
    /// carries exactly the same text, so edit both if they are meant to stay aligned.
    /// </summary>
    [DefaultValueForProductType("US,CA,MX,PR,MH,FM,PW,AS,GU,MP,VI")]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [ModelCountryAvailability("AWN Fixture Controller", AddedIn = "25.4")]
    EnableAWN,

    /// <summary>
    /// One product type is overridden to ALL in place of the base list of about fifty codes.
    /// Because an override carries a whole value, that product type gets no code list at all.
    /// </summary>
    [DefaultValueForProductType("DE,FR,IT,BE,GB,ES,GR,AT,BG,HR,CY,LI,CZ,DK,EE,FI,HU,IE,LV,LT,LU,MT,NL,PL,PT,RO,SK,SI,SE,IS,IL,CH,SA,EG,BH,JO,KW,LB,MC,NO,OM,QA,TR,AE,ME,MD,MK,AI,TW")]
    [DefaultValueForProductType(ProductType = "MyRoom", Value = "ALL")]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [ModelCountryAvailability("AWN International", AddedIn = "24.8")]
    EnableAWNInternational,

    /// <summary>
    /// This default is identical to EnableAWN above: the same eleven codes in the same order.
    /// </summary>
    [DefaultValueForProductType("US,CA,MX,PR,MH,FM,PW,AS,GU,MP,VI")]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [ModelCountryAvailability("AWN Fixture Controller with Sensor", AddedIn = "25.4")]
    EnableAWNWithSensor,

    /// <summary>
    /// The domestic default has four codes: US,CA,MX,PR. Several other domestic model flags below
    /// use exactly this text.
    /// </summary>
    [DefaultValueForProductType("US,CA,MX,PR")]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [ModelCountryAvailability("Bright White Tape Domestic", AddedIn = "25.10")]
    EnableBrightWhiteTapeDomestic,

    /// <summary>
    /// The default is false for all product types. The span is 26.4 to 27.4.
    /// </summary>
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [UntilVersion("27.4", AddedIn = "26.4", RemovalTicket = "SYSENG-126568", Reason = "Defaulted to a year after being added")]
    EnableBulkUploadInMyRoom,

    /// <summary>
    /// The default is false for all product types. The span is 26.5 to 27.5.
    /// </summary>
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [UntilVersion("27.5", AddedIn = "26.5", RemovalTicket = "SYSENG-134935", Reason = "Defaulted to a year after being added")]
    EnableBulkQSFirmwareUpgradeInMyRoom,

    /// <summary>
    /// The base list is long, while the single override narrows one product type to just GB. An
    /// override replaces the whole list rather than removing codes from it.
    /// </summary>
    [DefaultValueForProductType("DE,IS,FR,IT,BE,GB,ES,GR,AT,BG,HR,CZ,DK,EE,FI,HU,IE,LV,LT,LU,MT,NL,NO,PL,PT,RO,SK,SI,SE,CY,LI,CH,MK,MD,MC,ME,IL,SA,EG,BH,JO,KW,LB,OM,QA,TR,AE,DO")]
    [DefaultValueForProductType(ProductType = "RadioRA3", Value = "GB")]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [ModelCountryAvailability("Bright White Tape International", AddedIn = "25.4")]
    EnableBrightWhiteTapeInternational,

    /// <summary>
    /// The override is an empty string, so one product type gets empty text in place of the base
    /// list. EnableCadburyD2International below repeats both the list and the override.
    /// </summary>
    [DefaultValueForProductType("DE,IS,FR,IT,BE,GB,ES,GR,AT,BG,HR,CY,CZ,DK,EE,FI,HU,IE,LV,LI,LT,LU,MT,NL,NO,PL,PT,RO,SK,SI,SE,MK,MD,MC,ME,CH")]
    [DefaultValueForProductType(ProductType = "RadioRA3", Value = "")]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [ModelCountryAvailability("Cadbury A20", AddedIn = "25.10")]
    EnableCadburyA20International,

    /// <summary>
    /// This has the same base list and the same empty override as the member above. Only the
    /// display name and AddedIn differ.
    /// </summary>
    [DefaultValueForProductType("DE,IS,FR,IT,BE,GB,ES,GR,AT,BG,HR,CY,CZ,DK,EE,FI,HU,IE,LV,LI,LT,LU,MT,NL,NO,PL,PT,RO,SK,SI,SE,MK,MD,MC,ME,CH")]
    [DefaultValueForProductType(ProductType = "RadioRA3", Value = "")]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [ModelCountryAvailability("Cadbury D2", AddedIn = "25.9")]
    EnableCadburyD2International,

    /// <summary>
    /// This is a country list under UntilVersion rather than ModelCountryAvailability, so it is
    /// scheduled to retire at 26.9. Its list and override match the two members above.
    /// </summary>
    [DefaultValueForProductType("DE,IS,FR,IT,BE,GB,ES,GR,AT,BG,HR,CY,CZ,DK,EE,FI,HU,IE,LV,LI,LT,LU,MT,NL,NO,PL,PT,RO,SK,SI,SE,MK,MD,MC,ME,CH")]
    [DefaultValueForProductType(ProductType = "RadioRA3", Value = "")]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [UntilVersion("26.9", AddedIn = "25.9", RemovalTicket = "SYSENG-126568", Reason = "Defaulted to a year after being added")]
    EnableCadburyLS0X96International,

    /// <summary>
    /// One product type is overridden to true. The next member has the same pattern and the same
    /// AddedIn.
    /// </summary>
    [DefaultValueForProductType(false)]
    [DefaultValueForProductType(ProductType = "RadioRA3", Value = true)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "21.5")]
    EnableCCAChannelSelectionForJanusProc,

    /// <summary>
    /// This mirrors the member above: false by default, with the same single product type set to
    /// true.
    /// </summary>
    [DefaultValueForProductType(false)]
    [DefaultValueForProductType(ProductType = "RadioRA3", Value = true)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "21.5")]
    EnableCCXChannelSelectionForJanusProc,

    /// <summary>
    /// The default is false and there are no overrides. It is scheduled for retirement under
    /// UntilVersion.
    /// </summary>
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [UntilVersion("27.04", AddedIn = "26.04", RemovalTicket = "SYSENG-128034", Reason = "Defaulted to a year after being added")]
    EnableCCXDeviceAutoFirmwareUpgradeConfiguration,

    /// <summary>
    /// The four-code domestic list is the same text as EnableBrightWhiteTapeDomestic and
    /// EnableOmnikeet.
    /// </summary>
    [DefaultValueForProductType("US,CA,MX,PR")]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [ModelCountryAvailability("CCX Gateway Domestic", AddedIn = "25.9")]
    EnableCCXGatewayDomestic,

    /// <summary>
    /// The base list has 47 codes, the same text as EnableJanusProcInternational. The single
    /// override is a much longer list that runs alphabetically from AD to ZW, so a new code can be
    /// placed by sort order there. The base list follows no such order.
    /// </summary>
    [DefaultValueForProductType("DE,FR,IT,BE,GB,ES,GR,AT,BG,HR,CY,LI,CZ,DK,EE,FI,HU,IE,LV,LT,LU,MT,NL,PL,PT,RO,SK,SI,SE,IS,IL,CH,SA,EG,BH,JO,KW,LB,MC,NO,OM,QA,TR,AE,ME,MD,MK")]
    [DefaultValueForProductType(ProductType = "MyRoom", Value = "AD,AE,AF,AL,AM,AO,AQ,AS,AT,AU,AX,AZ,BA,BD,BE,BF,BG,BH,BI,BJ,BN,BQ,BT,BV,BW,CC,CD,CF,CG,CH,CI,CK,CM,CN,CV,CX,CY,CZ,DE,DJ,DK,DZ,EE,EG,EH,ER,ES,ET,FI,FJ,FM,FO,FR,GA,GB,GE,GG,GH,GI,GL,GM,GN,GQ,GR,GS,GW,HK,HM,HR,HU,ID,IE,IL,IM,IN,IO,IQ,IS,IT,JE,JO,JP,KE,KG,KH,KI,KM,KR,KW,KZ,LA,LB,LI,LK,LS,LT,LU,LV,LY,MA,MC,MD,ME,MF,MG,MH,MK,ML,MM,MN,MO,MP,MR,MT,MU,MV,MW,MY,MZ,NA,NC,NE,NF,NG,NL,NO,NP,NR,NU,NZ,OM,PF,PG,PH,PK,PL,PM,PN,PS,PT,PW,QA,RE,RO,RS,RW,SA,SB,SC,SD,SE,SG,SH,SI,SJ,SK,SL,SM,SN,SS,ST,SZ,TD,TF,TG,TH,TJ,TK,TL,TM,TN,TO,TR,TV,TW,TZ,UA,UG,UM,UZ,VA,VN,VU,WF,WS,YE,YT,ZA,ZM,ZW")]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [ModelCountryAvailability("CCX Gateway International", AddedIn = "25.9")]
    EnableCCXGatewayInternational,

    /// <summary>
    /// The base value is an empty string, and the override gives one product type only GB. Every
    /// other product type keeps the empty text.
    /// </summary>
    [DefaultValueForProductType("")]
    [DefaultValueForProductType(ProductType = "RadioRA3", Value = "GB")]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [ModelCountryAvailability("CCX Processor International", AddedIn = "26.1")]
    EnableCCXProcInternational,

    /// <summary>
    /// The default is true for all product types. The span is 25.6 to 27.0.
    /// </summary>
    [DefaultValueForProductType(true)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [UntilVersion("27.0", AddedIn = "25.6", RemovalTicket = "SYSENG-126568", Reason = "Defaulted to a year after being added")]
    EnableDemoModeShortcut,

    /// <summary>
    /// The default is the ALL token, with no overrides. It uses an UntilVersion lifecycle even
    /// though its value reads like a country list.
    /// </summary>
    [DefaultValueForProductType("ALL")]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [UntilVersion("27.0", AddedIn = "25.7", RemovalTicket = "SYSENG-126568", Reason = "Defaulted to a year after being added")]
    EnableDeviceForHWAsPartOfJapanExpansion,

    /// <summary>
    /// The default is false for all product types. The span is 26.5 to 27.5.
    /// </summary>
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [UntilVersion("27.5", AddedIn = "26.5", RemovalTicket = "SYSENG-126568", Reason = "Defaulted to a year after being added")]
    EnableJapanFourButtonPico,

    /// <summary>
    /// The default is false and there are no overrides. It is marked for legacy cleanup with
    /// AddedIn only.
    /// </summary>
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "23.6")]
    EnableDeviceSyncing,

    /// <summary>
    /// The default is false. The span runs two major numbers, 25.1 to 27.0.
    /// </summary>
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [UntilVersion("27.0", AddedIn = "25.1", RemovalTicket = "SYSENG-126568", Reason = "Defaulted to a year after being added")]
    EnableDeviceSyncWithNewFramework,

    /// <summary>
    /// The default is false. It has the same 25.9 to 26.9 span as several flags above.
    /// </summary>
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [UntilVersion("26.9", AddedIn = "25.9", RemovalTicket = "SYSENG-126568", Reason = "Defaulted to a year after being added")]
    EnableDragonSync,

    /// <summary>
    /// Four product types are overridden to ALL while the base stays an empty string. Only product
    /// types outside those four keep the empty text.
    /// </summary>
    [DefaultValueForProductType("")]
    [DefaultValueForProductType(ProductType = "Homeworks", Value = "ALL")]
    [DefaultValueForProductType(ProductType = "Belridor Designer+", Value = "ALL")]
    [DefaultValueForProductType(ProductType = "Athena", Value = "ALL")]
    [DefaultValueForProductType(ProductType = "MyRoom", Value = "ALL")]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [ModelCountryAvailability("D-Two Remodeler Controller", AddedIn = "25.7")]
    EnableDTwoRemodelerController,

    /// <summary>
    /// Voltage values use the same comma-separated shape as the country lists. One product type
    /// gets two voltages, another gets one different voltage, and all others get the single base
    /// voltage.
    /// </summary>
    [DefaultValueForProductType("230V")]
    [DefaultValueForProductType(ProductType = "Homeworks", Value = "120V,230V")]
    [DefaultValueForProductType(ProductType = "RadioRA3", Value = "120V")]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [UntilVersion("27.0", AddedIn = "25.7", RemovalTicket = "SYSENG-126568", Reason = "Defaulted to a year after being added")]
    EnabledVoltagesForDTwoRemodelerController,

    /// <summary>
    /// This default uses an exclusion form: the token ALL, the word EXCEPT and a code in braces. It
    /// is unlike the plain lists, so copy its spelling, spacing and braces exactly when writing
    /// another such value.
    /// </summary>
    [DefaultValueForProductType("ALL EXCEPT {JP}")]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [ModelCountryAvailability("ESN Adaptive International", AddedIn = "25.9")]
    EnableESNAdaptiveInternational,

    /// <summary>
    /// Permanent, with a default of false, so no product type starts with this enabled. The Reason
    /// limits its use to development and testing.
    /// </summary>
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Permanent(Reason = "For developers and QA only, will never be available universally", AddedIn = "23.5")]
    EnableFeatureFlagOverride,

    /// <summary>
    /// The default is false with no overrides. It is marked for legacy cleanup with AddedIn only.
    /// </summary>
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "24.5")]
    EnableFloorPlanSearchBoxImprovements,

    /// <summary>
    /// This is one of three true-by-default members that share AddedIn 24.8. Each is set on its
    /// own, with no link between them in this enum.
    /// </summary>
    [DefaultValueForProductType(true)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "24.8")]
    EnableGreatHornedOwlKeypadGroupProgramming,

    /// <summary>
    /// The default is true. It has the same AddedIn and lifecycle as its neighbours in this group.
    /// </summary>
    [DefaultValueForProductType(true)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "24.8")]
    EnableGreatHornedOwlRaiseLower,

    /// <summary>
    /// The default is true. It has the same AddedIn and lifecycle as the two members above.
    /// </summary>
    [DefaultValueForProductType(true)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "24.8")]
    EnableGreatHornedOwlToggleOnlyKeypads,

    /// <summary>
    /// Unlike its three neighbours, this defaults to false, and its AddedIn is one minor version
    /// earlier, 24.7.
    /// </summary>
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "24.7")]
    EnableGreatHornedOwlKeypads,

    /// <summary>
    /// The ALL token is used under ModelCountryAvailability, so every country is listed and no
    /// retirement version is set.
    /// </summary>
    [DefaultValueForProductType("ALL")]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [ModelCountryAvailability("HomeWorks Devices in XC", AddedIn = "26.2")]
    EnableHomeworksDevicesInXC,

    /// <summary>
    /// Written for 036, whose catalogue names it; like the neighbouring product flags it starts false.
    /// </summary>
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    HOTFIX_62_HORIZON_DYNAMIC_RETINA_RF,

    /// <summary>
    /// Written for 036, whose catalogue names it; like the neighbouring product flags it starts false.
    /// </summary>
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    InternationalLocalizedLoadTypeSupport,

    /// <summary>
    /// Written for 036, whose catalogue names it; like the neighbouring product flags it starts false.
    /// </summary>
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    LocalizedLoadTypeSupportForSystemInputTABatten,

    /// <summary>
    /// Written for 036, whose catalogue names it; like the neighbouring product flags it starts false.
    /// </summary>
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    LocalizedLoadTypeSupportForSystemInputTACove,

    /// <summary>
    /// Gates the Rania low-lumen tape load type (LoadType.RaniaLowLumenTape).
    /// Written for 029, whose enums name it; like the neighbouring product flags it starts false.
    /// </summary>
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    LowLumenTape,

    /// <summary>
    /// Gates the Lumaris tunable-white load type (LoadType.LumarisTunableWhite).
    /// Written for 029, whose enums name it; like the neighbouring product flags it starts false.
    /// </summary>
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    Lumaris,

    /// <summary>
    /// Gates the Orluna floor-wash fixture load type (LoadType.OrlunaFloorWashFixture).
    /// Written for 029, whose enums name it; like the neighbouring product flags it starts false.
    /// </summary>
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    OrlunaFloorWash,

    /// <summary>
    /// Gates the Peacock drapery shade (ShadeType.PeacockDraperyShade).
    /// Written for 036, whose enums name it; like the neighbouring product flags it starts false.
    /// </summary>
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    PeacockDraperyShade,

    /// <summary>
    /// Gates the warm-dim curves of the Rania group, beside the curve's own flag.
    /// Written for 029, whose enums name it; like the neighbouring product flags it starts false.
    /// </summary>
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    PowerMobile_Rania_Support,

    /// <summary>
    /// Written for 036, whose catalogue names it; like the neighbouring product flags it starts false.
    /// </summary>
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    StandAloneQSSupport,

    /// <summary>
    /// This member sits among the Enable members rather than with the other Support members further
    /// down. Moving it would renumber it and every member between its old and new positions.
    /// </summary>
    [DefaultValueForProductType("ALL")]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [ModelCountryAvailability("myRoom Plus Upgrade in XC", AddedIn = "26.2")]
    SupportMyRoomPlusUpgradeInXC,

    /// <summary>
    /// The default is true with no overrides. The span is 26.1 to 27.1.
    /// </summary>
    [DefaultValueForProductType(true)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [UntilVersion("27.1", AddedIn = "26.1", RemovalTicket = "SYSENG-126568", Reason = "Defaulted to a year after being added")]
    EnableImprovedProcessorActivationFlow,

    /// <summary>
    /// Here FeatureFlagNamespace sits between the default attributes. Attribute order means nothing
    /// to the compiler, so it has the same effect as elsewhere. Two product types get GB and the
    /// rest keep the empty base text.
    /// </summary>
    [DefaultValueForProductType("")]
    [FeatureFlagNamespace("BelridorDesigner")]
    [DefaultValueForProductType(ProductType = "RadioRA3", Value = "GB")]
    [DefaultValueForProductType(ProductType = "MyRoom", Value = "GB")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [ModelCountryAvailability("Inline Dimmer and Switch International", AddedIn = "26.1")]
    EnableInlineDimmerAndSwitchInternational,

    /// <summary>
    /// One product type is overridden to true and the rest keep false. It is marked for legacy
    /// cleanup with AddedIn only.
    /// </summary>
    [DefaultValueForProductType(false)]
    [DefaultValueForProductType(ProductType = "RadioRA3", Value = true)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "23.1")]
    EnableInLineDimmerInRA3,

    /// <summary>
    /// The base value is an empty string with no overrides. It is scheduled under UntilVersion,
    /// 26.0 to 27.0.
    /// </summary>
    [DefaultValueForProductType("")]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [UntilVersion("27.0", AddedIn = "26.0", RemovalTicket = "SYSENG-126568", Reason = "Defaulted to a year after being added")]
    EnableJanusProcessorAsia,

    /// <summary>
    /// The four-code domestic list matches the other domestic model flags.
    /// </summary>
    [DefaultValueForProductType("US,CA,MX,PR")]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [ModelCountryAvailability("Janus Processor Domestic", AddedIn = "25.9")]
    EnableJanusProcessorDomestic,

    /// <summary>
    /// These are the same 47 codes, in the same order, as the base of
    /// EnableCCXGatewayInternational, with no override here.
    /// </summary>
    [DefaultValueForProductType("DE,FR,IT,BE,GB,ES,GR,AT,BG,HR,CY,LI,CZ,DK,EE,FI,HU,IE,LV,LT,LU,MT,NL,PL,PT,RO,SK,SI,SE,IS,IL,CH,SA,EG,BH,JO,KW,LB,MC,NO,OM,QA,TR,AE,ME,MD,MK")]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [ModelCountryAvailability("Janus Processor International", AddedIn = "25.9")]
    EnableJanusProcInternational,

    /// <summary>
    /// Minor numbers reach 10, so these versions are not decimals: 25.10 comes after 25.9. Read as
    /// a decimal, 25.10 equals 25.1, which would place it before 25.9.
    /// </summary>
    [DefaultValueForProductType("DE,IS,FR,IT,BE,GB,ES,GR,AT,BG,HR,CY,CZ,DK,EE,FI,HU,IE,LV,LI,LT,LU,MT,NL,NO,PL,PT,RO,SK,SI,SE,MK,MD,MC,ME,CH")]
    [DefaultValueForProductType(ProductType = "RadioRA3", Value = "")]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [UntilVersion("26.10", AddedIn = "25.10", RemovalTicket = "SYSENG-126568", Reason = "Defaulted to a year after being added")]
    EnableOblaniaD2RInternational,

    /// <summary>
    /// Two product types are overridden to true, and all others keep false.
    /// </summary>
    [DefaultValueForProductType(false)]
    [DefaultValueForProductType(ProductType = "Belridor Designer+", Value = true)]
    [DefaultValueForProductType(ProductType = "Athena", Value = true)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "22.6")]
    EnableLightBarSlimFixtures,

    /// <summary>
    /// One product type is overridden to true. It is marked for legacy cleanup with AddedIn only.
    /// </summary>
    [DefaultValueForProductType(false)]
    [DefaultValueForProductType(ProductType = "Homeworks", Value = true)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "23.3")]
    EnableLiteTouchRetrofit,

    /// <summary>
    /// Permanent, with a default of false. Like the other developer-only permanent flags, it gives
    /// a Reason and no retirement version.
    /// </summary>
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Permanent(AddedIn = "24.4", Reason = "For developers and QA only, will never be available universally")]
    EnableMSIXDatabaseTroubleshooting,

    /// <summary>
    /// The base is true, and two product types are overridden to false. So the flag starts enabled
    /// only for product types outside those two.
    /// </summary>
    [DefaultValueForProductType(true)]
    [DefaultValueForProductType(ProductType = "Homeworks", Value = false)]
    [DefaultValueForProductType(ProductType = "RadioRA3", Value = false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [UntilVersion("27.0", AddedIn = "25.3", RemovalTicket = "SYSENG-126568", Reason = "Defaulted to a year after being added")]
    EnableMultiChannelControllerInAthena,

    /// <summary>
    /// This is the same eleven-code list as EnableAWN, here under ModelCountryAvailability.
    /// </summary>
    [DefaultValueForProductType("US,CA,MX,PR,MH,FM,PW,AS,GU,MP,VI")]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [ModelCountryAvailability("myRoom XC CCX Processor", AddedIn = "25.3")]
    EnableMyRoomXCCCXProc,

    /// <summary>
    /// These are the 47 codes that also appear in EnableJanusProcInternational, with no
    /// product-type override.
    /// </summary>
    [DefaultValueForProductType("DE,FR,IT,BE,GB,ES,GR,AT,BG,HR,CY,LI,CZ,DK,EE,FI,HU,IE,LV,LT,LU,MT,NL,PL,PT,RO,SK,SI,SE,IS,IL,CH,SA,EG,BH,JO,KW,LB,MC,NO,OM,QA,TR,AE,ME,MD,MK")]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [ModelCountryAvailability("myRoom XC CCX Processor International", AddedIn = "25.3")]
    EnableMyRoomXCCCXProcInternational,

    /// <summary>
    /// The Reason gives this as a prototype tool. The span is one major number, 26.7 to 27.7.
    /// </summary>
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [UntilVersion("27.7", AddedIn = "26.7", RemovalTicket = "SYSENG-134969", Reason = "Prototype network-diagnostics tool; retire ~1 year after add")]
    EnableNetworkDiagnosticsTool,

    /// <summary>
    /// This has 47 codes: the same set as the international lists above, in a different order. The
    /// next six members carry identical text, so changing the set means editing all seven.
    /// </summary>
    [DefaultValueForProductType("GB,DE,IS,FR,IT,BE,ES,CH,GR,AT,BG,HR,LI,CZ,DK,EE,MK,FI,HU,IE,LV,LT,LU,MT,MD,MC,NL,NO,PL,PT,RO,SK,SI,SE,ME,IL,SA,EG,BH,CY,JO,KW,LB,OM,QA,TR,AE")]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [ModelCountryAvailability("Powerbird Dimmer 2-Column Round", AddedIn = "25.10")]
    EnablePowerbirdDimmer2ColumnRound,

    /// <summary>
    /// The text is identical to the member above, and there is no override.
    /// </summary>
    [DefaultValueForProductType("GB,DE,IS,FR,IT,BE,ES,CH,GR,AT,BG,HR,LI,CZ,DK,EE,MK,FI,HU,IE,LV,LT,LU,MT,MD,MC,NL,NO,PL,PT,RO,SK,SI,SE,ME,IL,SA,EG,BH,CY,JO,KW,LB,OM,QA,TR,AE")]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [ModelCountryAvailability("Powerbird Dimmer Round", AddedIn = "25.10")]
    EnablePowerbirdDimmerRound,

    /// <summary>
    /// The text is identical to the two members above, and the display name and AddedIn are shared
    /// with them.
    /// </summary>
    [DefaultValueForProductType("GB,DE,IS,FR,IT,BE,ES,CH,GR,AT,BG,HR,LI,CZ,DK,EE,MK,FI,HU,IE,LV,LT,LU,MT,MD,MC,NL,NO,PL,PT,RO,SK,SI,SE,ME,IL,SA,EG,BH,CY,JO,KW,LB,OM,QA,TR,AE")]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [ModelCountryAvailability("Powerbird Keypad 2-Column Round", AddedIn = "25.10")]
    EnablePowerbirdKeypad2ColumnRound,

    /// <summary>
    /// The same 47-code text is repeated, with no override.
    /// </summary>
    [DefaultValueForProductType("GB,DE,IS,FR,IT,BE,ES,CH,GR,AT,BG,HR,LI,CZ,DK,EE,MK,FI,HU,IE,LV,LT,LU,MT,MD,MC,NL,NO,PL,PT,RO,SK,SI,SE,ME,IL,SA,EG,BH,CY,JO,KW,LB,OM,QA,TR,AE")]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [ModelCountryAvailability("Powerbird Keypad Round", AddedIn = "25.10")]
    EnablePowerbirdKeypadRound,

    /// <summary>
    /// The same 47-code text is repeated, with no override.
    /// </summary>
    [DefaultValueForProductType("GB,DE,IS,FR,IT,BE,ES,CH,GR,AT,BG,HR,LI,CZ,DK,EE,MK,FI,HU,IE,LV,LT,LU,MT,MD,MC,NL,NO,PL,PT,RO,SK,SI,SE,ME,IL,SA,EG,BH,CY,JO,KW,LB,OM,QA,TR,AE")]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [ModelCountryAvailability("Powerbird Switch 2-Column Round", AddedIn = "25.10")]
    EnablePowerbirdSwitch2ColumnRound,

    /// <summary>
    /// This has the same 47-code text but an earlier AddedIn, 25.9, than its siblings at 25.10.
    /// </summary>
    [DefaultValueForProductType("GB,DE,IS,FR,IT,BE,ES,CH,GR,AT,BG,HR,LI,CZ,DK,EE,MK,FI,HU,IE,LV,LT,LU,MT,MD,MC,NL,NO,PL,PT,RO,SK,SI,SE,ME,IL,SA,EG,BH,CY,JO,KW,LB,OM,QA,TR,AE")]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [ModelCountryAvailability("Powerbird Switch International", AddedIn = "25.9")]
    EnablePowerbirdSwitchInternational,

    /// <summary>
    /// This is the last of the seven members that share the 47-code text.
    /// </summary>
    [DefaultValueForProductType("GB,DE,IS,FR,IT,BE,ES,CH,GR,AT,BG,HR,LI,CZ,DK,EE,MK,FI,HU,IE,LV,LT,LU,MT,MD,MC,NL,NO,PL,PT,RO,SK,SI,SE,ME,IL,SA,EG,BH,CY,JO,KW,LB,OM,QA,TR,AE")]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [ModelCountryAvailability("Powerbird Switch Round", AddedIn = "25.10")]
    EnablePowerbirdSwitchRound,

    /// <summary>
    /// The base value is an empty string with no overrides. The span is 26.2 to 27.2.
    /// </summary>
    [DefaultValueForProductType("")]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [UntilVersion("27.2", AddedIn = "26.2", RemovalTicket = "SYSENG-126568", Reason = "Defaulted to a year after being added")]
    EnablePowerbirdTJAccessory,

    /// <summary>
    /// The default is false. Its span runs from 25.7 to 27.0.
    /// </summary>
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [UntilVersion("27.0", AddedIn = "25.7", RemovalTicket = "SYSENG-109247", Reason = "Defaulted to a year after being added")]
    EnableProgrammableBacklightIntensityOnCCXKeypads,

    /// <summary>
    /// This list extends the 47-code international set with further codes at the end. One product
    /// type is narrowed to GB.
    /// </summary>
    [DefaultValueForProductType("DE,IS,FR,IT,BE,GB,ES,GR,AT,BG,HR,CZ,DK,EE,FI,HU,IE,LV,LT,LU,MT,NL,NO,PL,PK,PT,RO,SK,SI,SE,CY,LI,CH,MK,MD,MC,ME,IL,SA,EG,BH,JO,KW,LB,OM,QA,TR,AE,IN,KH,HK,ID,LA,MY,PH,SG,TW,TH,ZA")]
    [DefaultValueForProductType(ProductType = "RadioRA3", Value = "GB")]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [ModelCountryAvailability("OCC Sensor International", AddedIn = "26.1")]
    EnableOCCSensorInternational,

    /// <summary>
    /// The base value is empty, and one product type is given the two-code list US,CA.
    /// </summary>
    [DefaultValueForProductType("")]
    [DefaultValueForProductType(ProductType = "Homeworks", Value = "US,CA")]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [UntilVersion("27.0", AddedIn = "25.7", RemovalTicket = "SYSENG-126568", Reason = "Defaulted to a year after being added")]
    EnableOEMOutdoorCookie,

    /// <summary>
    /// The same four-code domestic list is used, under ModelCountryAvailability.
    /// </summary>
    [DefaultValueForProductType("US,CA,MX,PR")]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [ModelCountryAvailability("Omnikeet Multi-Channel Tape Controller", AddedIn = "25.4")]
    EnableOmnikeet,

    /// <summary>
    /// This is the longest default list in the enum and has no product-type override, so every
    /// product type starts from the same text. The codes are not sorted, so search the whole string
    /// before adding one.
    /// </summary>
    [DefaultValueForProductType("GB,UA,MD,GE,AM,AZ,RS,ME,AL,MK,XK,TR,MC,AD,SM,VA,NO,IS,LI,CH,AT,BE,BG,HR,CY,CZ,DK,EE,FI,FR,DE,GR,HU,IE,IT,LV,LT,LU,MT,NL,PL,PT,RO,SK,SI,ES,SE,AF,AX,AL,DZ,AD,AO,AR,AM,AU,AT,AZ,BH,BD,BY,BE,BZ,BJ,BT,BO,BO,BA,BW,BN,BG,BF,BI,KH,CM,CV,CF,TD,CL,CN,KM,CD,CG,CK,CI,HR,CY,CZ,DK,DJ,DM,EG,GQ,ER,EE,ET,FK,FO,FJ,FI,FR,GF,GA,GM,GE,DE,GH,GR,GL,GD,GP,GG,GN,GW,GY,VA,HK,HU,IS,IN,IQ,IE,IM,IL,IT,JE,JO,KZ,KE,KI,KR,KW,KG,LA,LV,LB,LS,LY,LI,LT,LU,MK,MG,MW,MY,MV,ML,MT,MQ,MR,MU,YT,MD,MD,MN,ME,MS,MZ,MM,NA,NR,NP,NL,NC,NZ,NE,NG,NU,NO,OM,PK,PG,PY,PE,PH,PN,PL,PT,QA,RE,RO,RU,RU,RW,SH,KN,LC,PM,VC,WS,SM,ST,SA,SN,RS,SC,SL,SG,SK,SI,SB,SO,ZA,ZA,ES,LK,SD,SJ,SZ,SE,CH,TJ,TZ,TH,TL,TG,TK,TO,TN,TR,TM,TV,TV,UG,UA,AE,GB,UY,UZ,VU,WF,EH,YE,YE,ZM,ZW")]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [ModelCountryAvailability("Orvis Fixture", AddedIn = "25.9")]
    EnableOrvisFixture,

    /// <summary>
    /// The ALL token is used under UntilVersion, so this country-style value is still scheduled to
    /// retire at 27.1.
    /// </summary>
    [DefaultValueForProductType("ALL")]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [UntilVersion("27.1", AddedIn = "26.1", RemovalTicket = "SYSENG-126568", Reason = "Defaulted to a year after being added")]
    EnablePeacock,

    /// <summary>
    /// The base value is an empty string, and one product type is overridden to GB alone.
    /// </summary>
    [DefaultValueForProductType("")]
    [DefaultValueForProductType(ProductType = "RadioRA3", Value = "GB")]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [ModelCountryAvailability("Pico International", AddedIn = "26.1")]
    EnablePicoInternational,

    /// <summary>
    /// This has the 47-code international set, and one product type is narrowed to GB. The next
    /// member has the same pair of values.
    /// </summary>
    [DefaultValueForProductType("GB,DE,IS,FR,IT,BE,ES,CH,GR,AT,BG,HR,LI,CZ,DK,EE,MK,FI,HU,IE,LV,LT,LU,MT,MD,MC,NL,NO,PL,PT,RO,SK,SI,SE,ME,IL,SA,EG,BH,CY,JO,KW,LB,OM,QA,TR,AE")]
    [DefaultValueForProductType(ProductType = "RadioRA3", Value = "GB")]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [ModelCountryAvailability("Powerbird 2-Column Keypad", AddedIn = "25.6")]
    EnablePowerbird2Column,

    /// <summary>
    /// This has the same base list and the same single GB override as the member above.
    /// </summary>
    [DefaultValueForProductType("GB,DE,IS,FR,IT,BE,ES,CH,GR,AT,BG,HR,LI,CZ,DK,EE,MK,FI,HU,IE,LV,LT,LU,MT,MD,MC,NL,NO,PL,PT,RO,SK,SI,SE,ME,IL,SA,EG,BH,CY,JO,KW,LB,OM,QA,TR,AE")]
    [DefaultValueForProductType(ProductType = "RadioRA3", Value = "GB")]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [ModelCountryAvailability("Powerbird 2-Column Hybrid Dimmer", AddedIn = "25.7")]
    EnablePowerbird2ColumnHybridDimmer,

    /// <summary>
    /// This has the same 47-code base list, but no override, unlike the two members above.
    /// </summary>
    [DefaultValueForProductType("GB,DE,IS,FR,IT,BE,ES,CH,GR,AT,BG,HR,LI,CZ,DK,EE,MK,FI,HU,IE,LV,LT,LU,MT,MD,MC,NL,NO,PL,PT,RO,SK,SI,SE,ME,IL,SA,EG,BH,CY,JO,KW,LB,OM,QA,TR,AE")]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [ModelCountryAvailability("Powerbird 2-Column Hybrid Switch", AddedIn = "25.9")]
    EnablePowerbird2ColumnHybridSwitch,

    /// <summary>
    /// The default is true. The span runs from 25.2 to 27.0.
    /// </summary>
    [DefaultValueForProductType(true)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [UntilVersion("27.0", AddedIn = "25.2", RemovalTicket = "SYSENG-126568", Reason = "Defaulted to a year after being added")]
    EnablePowerbird2GangMetalFaceplates,

    /// <summary>
    /// The default is true. The span runs two major numbers, 25.0 to 27.0.
    /// </summary>
    [DefaultValueForProductType(true)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [UntilVersion("27.0", AddedIn = "25.0", RemovalTicket = "SYSENG-126568", Reason = "Defaulted to a year after being added")]
    EnablePowerbirdKeypadGanging,

    /// <summary>
    /// The default is true with no overrides. It is scheduled to retire at 27.0.
    /// </summary>
    [DefaultValueForProductType(true)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [UntilVersion("27.0", AddedIn = "25.3", RemovalTicket = "SYSENG-126568", Reason = "Defaulted to a year after being added")]
    EnableProcessorAutoFirmwareUpgradeConfiguration,

    /// <summary>
    /// The retirement version 27.1 falls less than one major number after AddedIn 26.7. The Reason
    /// marks this member as a proof of concept rather than giving the one-year wording.
    /// </summary>
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [UntilVersion("27.1", AddedIn = "26.7", RemovalTicket = "SYSENG-133992", Reason = "POC: product configurator on the load screen")]
    EnableProductConfigurationOnLoadScreen,

    /// <summary>
    /// The default is true with no overrides. The span is 25.7 to 27.0.
    /// </summary>
    [DefaultValueForProductType(true)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [UntilVersion("27.0", AddedIn = "25.7", RemovalTicket = "SYSENG-126568", Reason = "Defaulted to a year after being added")]
    EnableProjectCountryChange,

    /// <summary>
    /// There are 48 codes: the 47-code international set plus TW at the end.
    /// </summary>
    [DefaultValueForProductType("DE,FR,IT,BE,GB,ES,GR,AT,BG,HR,CY,LI,CZ,DK,EE,FI,HU,IE,LV,LT,LU,MT,NL,PL,PT,RO,SK,SI,SE,IS,IL,CH,SA,EG,BH,JO,KW,LB,MC,NO,OM,QA,TR,AE,ME,MD,MK,TW")]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [ModelCountryAvailability("QERF Processor International", AddedIn = "24.8")]
    EnableQERFInternational,

    /// <summary>
    /// The four-code domestic list is used here as well.
    /// </summary>
    [DefaultValueForProductType("US,CA,MX,PR")]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [ModelCountryAvailability("QRF Processor", AddedIn = "25.0")]
    EnableQRFProcessor,

    /// <summary>
    /// The default is true. The span is 25.1 to 27.0.
    /// </summary>
    [DefaultValueForProductType(true)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [UntilVersion("27.0", AddedIn = "25.1", RemovalTicket = "SYSENG-126568", Reason = "Defaulted to a year after being added")]
    EnableQSGInJapan,

    /// <summary>
    /// The ALL token is used under ModelCountryAvailability. No retirement version is set.
    /// </summary>
    [DefaultValueForProductType("ALL")]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [ModelCountryAvailability("RadioRA Devices in XC", AddedIn = "26.2")]
    EnableRaDevicesInXC,

    /// <summary>
    /// One product type is overridden to true. The rest keep false.
    /// </summary>
    [DefaultValueForProductType(false)]
    [DefaultValueForProductType(ProductType = "MyRoom", Value = true)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "24.7")]
    EnableRA2SelectDimmer,

    /// <summary>
    /// The base is true, and one product type is overridden to false.
    /// </summary>
    [DefaultValueForProductType(true)]
    [DefaultValueForProductType(ProductType = "RadioRA3", Value = false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [UntilVersion("27.0", AddedIn = "25.6", RemovalTicket = "SYSENG-126568", Reason = "Defaulted to a year after being added")]
    EnableRaniaLamps,

    /// <summary>
    /// This is the four-code domestic list, added at 26.0.
    /// </summary>
    [DefaultValueForProductType("US,CA,MX,PR")]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [ModelCountryAvailability("Rania Tape Domestic", AddedIn = "26.0")]
    EnableRaniaTapeDomestic,

    /// <summary>
    /// The default is false with no overrides. The span runs from 25.6 to 27.0.
    /// </summary>
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [UntilVersion("27.0", AddedIn = "25.6", RemovalTicket = "SYSENG-126568", Reason = "Defaulted to a year after being added")]
    EnableRaniaTapeLoadTypesInAthena,

    /// <summary>
    /// This has the four-code domestic list, with one product type overridden to an empty string in
    /// place of those codes.
    /// </summary>
    [DefaultValueForProductType("US,CA,MX,PR")]
    [DefaultValueForProductType(ProductType = "RadioRA3", Value = "")]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [ModelCountryAvailability("Rania Low Lumen Tape Domestic", AddedIn = "26.0")]
    EnableRaniaLowLumenTapeDomestic,

    /// <summary>
    /// This list begins with GL and includes codes outside the usual international set. So it is
    /// not interchangeable with the 47-code text used by other members.
    /// </summary>
    [DefaultValueForProductType("GL,DE,IS,FR,IT,BE,GB,ES,GR,AT,BG,HR,CZ,DK,EE,FI,HU,IE,LV,LT,LU,MT,NL,NO,PL,PT,RO,SK,SI,SE,CY,LI,CH,MC,SA,EG,BH,JO,KW,OM,QA,TR,AE,NG,AD")]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [ModelCountryAvailability("RF Dimming and Relay Module International", AddedIn = "26.1")]
    EnableRFDimmingAndRelayModuleInternational,

    /// <summary>
    /// The default is true for every product type. It is scheduled to retire at 27.0.
    /// </summary>
    [DefaultValueForProductType(true)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [UntilVersion("27.0", AddedIn = "25.1", RemovalTicket = "SYSENG-126568", Reason = "Defaulted to a year after being added")]
    EnableSecureIPL,

    /// <summary>
    /// The default is false with no overrides. The span runs from 25.6 to 27.0.
    /// </summary>
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [UntilVersion("27.0", AddedIn = "25.6", RemovalTicket = "SYSENG-126568", Reason = "Defaulted to a year after being added")]
    EnableSOCKSProxyConfigurationSettings,

    /// <summary>
    /// Permanent, with a default of false, so no product type starts with it on.
    /// </summary>
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Permanent(AddedIn = "22.8", Reason = "For developers and QA only, will never be available universally")]
    EnableSwitchingServiceConfig,

    /// <summary>
    /// The international list ends at AE, and one product type is narrowed to GB.
    /// </summary>
    [DefaultValueForProductType("DE,IS,FR,IT,BE,GB,ES,GR,AT,BG,HR,CZ,DK,EE,FI,HU,IE,LV,LT,LU,MT,NL,NO,PL,PT,RO,SK,SI,SE,CY,LI,CH,MK,MD,MC,ME,IL,SA,EG,BH,JO,KW,LB,OM,QA,TR,AE")]
    [DefaultValueForProductType(ProductType = "RadioRA3", Value = "GB")]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [ModelCountryAvailability("Tape Light International", AddedIn = "25.7")]
    EnableTapeLightInternational,

    /// <summary>
    /// The default is false. The span runs from 25.5 to 27.0.
    /// </summary>
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [UntilVersion("27.0", AddedIn = "25.5", RemovalTicket = "SYSENG-102741", Reason = "Defaulted to a year after being added")]
    EnableTemperatureForwardingOverBACnet,

    /// <summary>
    /// The default is false. The span is 26.3 to 27.3.
    /// </summary>
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [UntilVersion("27.3", AddedIn = "26.3", RemovalTicket = "SYSENG-126568", Reason = "Defaulted to a year after being added")]
    EnableTJAccessoryChampagneGraphiteMetalFaceplates,

    /// <summary>
    /// The ALL token is used with no overrides. No retirement version is set.
    /// </summary>
    [DefaultValueForProductType("ALL")]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [ModelCountryAvailability("Universal ESN DALI International", AddedIn = "25.9")]
    EnableUniversalESNDaliInternational,

    /// <summary>
    /// The ALL token is used under ModelCountryAvailability. The next member uses the same value
    /// under UntilVersion instead.
    /// </summary>
    [DefaultValueForProductType("ALL")]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [ModelCountryAvailability("USB-C Receptacles Claro/Satin", AddedIn = "26.0")]
    EnableUSBCReceptaclesClaroSatin,

    /// <summary>
    /// The ALL token is used here too, but the lifecycle schedules this member to retire at 27.0.
    /// </summary>
    [DefaultValueForProductType("ALL")]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [UntilVersion("27.0", AddedIn = "26.0", RemovalTicket = "SYSENG-100551", Reason = "Defaulted to a year after being added")]
    EnableUSBCReceptaclesPalladiom,

    /// <summary>
    /// One product type is overridden to true. Its AddedIn of 23.5 matches the two other members
    /// with the same product-type pattern.
    /// </summary>
    [DefaultValueForProductType(false)]
    [DefaultValueForProductType(ProductType = "RadioRA3", Value = true)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "23.5")]
    EnableVCRXForRA3InBrazil,

    /// <summary>
    /// The default is false with no overrides. It is marked for legacy cleanup with AddedIn only.
    /// </summary>
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "24.5")]
    EnableWeatherProgramming,

    /// <summary>
    /// The base value is empty, and one product type is given the two-code list US,CA.
    /// </summary>
    [DefaultValueForProductType("")]
    [DefaultValueForProductType(ProductType = "Homeworks", Value = "US,CA")]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [UntilVersion("27.0", AddedIn = "25.7", RemovalTicket = "SYSENG-126568", Reason = "Defaulted to a year after being added")]
    EnableWillet,

    /// <summary>
    /// The six-code list is identical to DaylightTransmitterPackageModel, and the retirement is
    /// 27.1 against that member's 27.3.
    /// </summary>
    [DefaultValueForProductType("US,CA,PR,AS,GU,VI")]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [UntilVersion("27.1", AddedIn = "26.1", RemovalTicket = "SYSENG-126568", Reason = "Defaulted to a year after being added")]
    EnableWiredDaylightTransmitter,

    /// <summary>
    /// One product type is overridden to true, the third member with this same pattern and AddedIn.
    /// </summary>
    [DefaultValueForProductType(false)]
    [DefaultValueForProductType(ProductType = "RadioRA3", Value = true)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "23.5")]
    EnableWirelessRepeaterForRA3InBrazil,

    /// <summary>
    /// Two product types get GB in place of the empty base text.
    /// </summary>
    [DefaultValueForProductType("")]
    [DefaultValueForProductType(ProductType = "RadioRA3", Value = "GB")]
    [DefaultValueForProductType(ProductType = "MyRoom", Value = "GB")]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [ModelCountryAvailability("Wireless Repeater International", AddedIn = "26.1")]
    EnableWirelessRepeaterInternational,

    /// <summary>
    /// The default is true with no overrides. It is marked for legacy cleanup.
    /// </summary>
    [DefaultValueForProductType(true)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "21.4")]
    EnableWSS,

    /// <summary>
    /// The default is true. It has the same lifecycle kind as the member above.
    /// </summary>
    [DefaultValueForProductType(true)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "21.8")]
    EnableWSSMigration,

    /// <summary>
    /// The default is false with no overrides. The next member covers a related export path under
    /// UntilVersion.
    /// </summary>
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "21.5")]
    ExportToMyProject,

    /// <summary>
    /// The default is false. It is scheduled to retire at 27.0.
    /// </summary>
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [UntilVersion("27.0", AddedIn = "25.6", RemovalTicket = "SYSENG-126568", Reason = "Defaulted to a year after being added")]
    ExportToMyProjectFromBOM,

    /// <summary>
    /// The default is true with no overrides.
    /// </summary>
    [DefaultValueForProductType(true)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "23.1")]
    ExtractDeviceLogs,

    /// <summary>
    /// The default is false with no overrides.
    /// </summary>
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "21.8")]
    FashionHoneyCombShade,

    /// <summary>
    /// The default is true with no overrides. The next member is false by default apart from two
    /// overrides.
    /// </summary>
    [DefaultValueForProductType(true)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "21.6")]
    FlashActivatedDeviceOnLeap,

    /// <summary>
    /// Two product types are overridden to true, and every other product type keeps false.
    /// </summary>
    [DefaultValueForProductType(false)]
    [DefaultValueForProductType(ProductType = "Homeworks", Value = true)]
    [DefaultValueForProductType(ProductType = "RadioRA3", Value = true)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "21.8")]
    FlashActivatedLoadOnLeap,

    /// <summary>
    /// The default is true with no overrides.
    /// </summary>
    [DefaultValueForProductType(true)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "21.6")]
    FlashEnabledOnActivateDevice,

    /// <summary>
    /// The default is true with no overrides. It is marked for legacy cleanup with AddedIn only.
    /// </summary>
    [DefaultValueForProductType(true)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "22.4")]
    FloorPlanSearchBox,

    /// <summary>
    /// This has a string default, while the next member has a bool default. Both share the same
    /// UntilVersion and AddedIn values, so they reach removal together.
    /// </summary>
    [DefaultValueForProductType("")]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [UntilVersion("27.9", AddedIn = "26.8", RemovalTicket = "SYSENG-138594")]
    FocusLightingWarmDimCurve,

    /// <summary>
    /// This has a bool default of false. Its lifecycle values are identical to the member above.
    /// </summary>
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [UntilVersion("27.9", AddedIn = "26.8", RemovalTicket = "SYSENG-138594")]
    FocusLightingWarmDimCurveRania,

    /// <summary>
    /// The default is true. The UntilVersion has no Reason, and the span is 26.6 to 27.6.
    /// </summary>
    [DefaultValueForProductType(true)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [UntilVersion("27.6", AddedIn = "26.6", RemovalTicket = "SYSENG-131446")]
    GenericCCISupport,

    /// <summary>
    /// Two product types are overridden to true, and the rest keep false.
    /// </summary>
    [DefaultValueForProductType(false)]
    [DefaultValueForProductType(ProductType = "Athena", Value = true)]
    [DefaultValueForProductType(ProductType = "Belridor Designer+", Value = true)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "22.6")]
    HerculesPowerOnLevel,

    /// <summary>
    /// The default is true with no overrides.
    /// </summary>
    [DefaultValueForProductType(true)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "21.7")]
    IdentifyUnaddressedDeviceOnLeap,

    /// <summary>
    /// The default is true with no overrides.
    /// </summary>
    [DefaultValueForProductType(true)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "21.8")]
    ImportPalladiomEngravings,

    /// <summary>
    /// The base is true, and one product type is overridden to false.
    /// </summary>
    [DefaultValueForProductType(true)]
    [DefaultValueForProductType(ProductType = "MyRoom", Value = false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "22.1")]
    InFixtureDaylighting,

    /// <summary>
    /// The default is true with no overrides.
    /// </summary>
    [DefaultValueForProductType(true)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "22.6")]
    InFixtureSensorSettings,

    /// <summary>
    /// Two product types are overridden to true, and every other product type keeps false.
    /// </summary>
    [DefaultValueForProductType(false)]
    [DefaultValueForProductType(ProductType = "Homeworks", Value = true)]
    [DefaultValueForProductType(ProductType = "RadioRA3", Value = true)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "22.1")]
    IsCCAChannelChangeEnabled,

    /// <summary>
    /// The default is true with no overrides.
    /// </summary>
    [DefaultValueForProductType(true)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "21.4")]
    IsDaliEmergencyTestEnabled,

    /// <summary>
    /// The default is true with no overrides.
    /// </summary>
    [DefaultValueForProductType(true)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "21.6")]
    IsEditLiveSupported,

    /// <summary>
    /// Two product types are overridden to true, and every other product type keeps false.
    /// </summary>
    [DefaultValueForProductType(false)]
    [DefaultValueForProductType(ProductType = "Homeworks", Value = true)]
    [DefaultValueForProductType(ProductType = "RadioRA3", Value = true)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "21.6")]
    IsHVACZoneIntegrationSupported,

    /// <summary>
    /// The default is true with no overrides.
    /// </summary>
    [DefaultValueForProductType(true)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "21.5")]
    IsIdentifyLoadsEnabled,

    /// <summary>
    /// The default is true with no overrides.
    /// </summary>
    [DefaultValueForProductType(true)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "21.7")]
    IsLeapEnabledForCCAActivation,

    /// <summary>
    /// This defaults to false, while the next member defaults to true. Both were added at 24.8 and
    /// are set independently.
    /// </summary>
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "24.8")]
    IsMSIVersion,

    /// <summary>
    /// The default is true, the opposite of the member above.
    /// </summary>
    [DefaultValueForProductType(true)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "24.8")]
    IsMSIXVersion,

    /// <summary>
    /// The default is true with no overrides.
    /// </summary>
    [DefaultValueForProductType(true)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "21.8")]
    IsPhantomKeypadAvailable,

    /// <summary>
    /// The default is true with no overrides.
    /// </summary>
    [DefaultValueForProductType(true)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "21.5")]
    IsRemoteProcFirmwareUpgradeSupported,

    /// <summary>
    /// Gates the rentable-space room properties (AssignObjectType.RentableSpaceRoomProperties).
    /// Written for 036, whose enums name it; like the neighbouring product flags it starts false.
    /// </summary>
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    IsRentableSpaceRequired,

    /// <summary>
    /// The base is true, and two product types are overridden to false. Its AddedIn is 26.3 even
    /// though it is marked for legacy cleanup.
    /// </summary>
    [DefaultValueForProductType(true)]
    [DefaultValueForProductType(ProductType = "MyRoom", Value = false)]
    [DefaultValueForProductType(ProductType = "Belridor Designer+", Value = false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "26.3", RemovalTicket = "SYSENG-128414")]
    IsServerModeAvailable,

    /// <summary>
    /// Two product types are overridden to true, and the rest keep false.
    /// </summary>
    [DefaultValueForProductType(false)]
    [DefaultValueForProductType(ProductType = "Athena", Value = true)]
    [DefaultValueForProductType(ProductType = "Belridor Designer+", Value = true)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "21.8")]
    IsTouchscreenSupportAvailableInAreaFunction,

    /// <summary>
    /// This has the same pattern as IsServerModeAvailable: true, with the same two product types
    /// overridden to false.
    /// </summary>
    [DefaultValueForProductType(true)]
    [DefaultValueForProductType(ProductType = "MyRoom", Value = false)]
    [DefaultValueForProductType(ProductType = "Belridor Designer+", Value = false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "26.4")]
    IsUploadToOnPremServerMenuItemAvailable,

    /// <summary>
    /// The default is true with no overrides.
    /// </summary>
    [DefaultValueForProductType(true)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "21.5")]
    IsVCRXEnabled,

    /// <summary>
    /// The default is false with no overrides.
    /// </summary>
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "21.5")]
    IsWarningIconVisibleForDesignOnlyBuild,

    /// <summary>
    /// The default is the text 2000, not an int, because every flag is a string flag. Keep it to
    /// plain digits.
    /// </summary>
    [DefaultValueForProductType("2000")]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [UntilVersion("27.0", AddedIn = "25.4", RemovalTicket = "SYSENG-126568", Reason = "Defaulted to a year after being added")]
    ItemDebouncerDebounceTimeInMilliseconds,

    /// <summary>
    /// The default is false with no overrides.
    /// </summary>
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "22.6")]
    KaleidoscopeEnabled,

    /// <summary>
    /// There are 18 codes here. SivoiaQS30PNL below uses the same codes minus GB, giving 17.
    /// </summary>
    [DefaultValueForProductType("US,CA,MX,GB,AG,BB,BR,BS,CL,CO,CR,DO,EC,KY,PA,PE,PR,TC")]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [ModelCountryAvailability("Lumaris Kit", AddedIn = "25.10")]
    LumarisKitSupportedLocations,

    /// <summary>
    /// The override list is longer than the base, so one product type starts with more codes than
    /// the others rather than fewer.
    /// </summary>
    [DefaultValueForProductType("DE,IS,FR,IT,BE,GB,ES,GR,AT,BG,HR,CY,CZ,DK,EE,FI,HU,IE,LV,LI,LT,LU,MT,NL,NO,PL,PT,RO,SK,SI,SE,MK,MD,MC,ME,CH")]
    [DefaultValueForProductType(ProductType = "RadioRA3", Value = "AT,BE,BG,HR,CZ,DK,EE,FI,FR,DE,GR,GB,HU,IE,IS,IT,LV,LT,LU,MK,MT,MD,MC,ME,NL,NO,PL,PT,RO,SK,SI,ES,SE,CH,BH,CY,EG,IL,JO,KW,LB,OM,QA,SA,TR,AE,IN,IM")]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [UntilVersion("26.10", AddedIn = "25.10", RemovalTicket = "SYSENG-126568", Reason = "Defaulted to a year after being added")]
    Lumaris230VA20,

    /// <summary>
    /// The base value is empty, and one product type gets a comma-separated pair of numbers.
    /// </summary>
    [DefaultValueForProductType("")]
    [DefaultValueForProductType(ProductType = "RadioRA3", Value = "200,198")]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "22.8")]
    MaxDevicesSupportedInRA3Project,

    /// <summary>
    /// The default is the text 4, with no overrides.
    /// </summary>
    [DefaultValueForProductType("4")]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "22.0")]
    MaxNumberOfProcessorsInProject,

    /// <summary>
    /// The default is the text 1. The versions are written with a two-digit minor, 26.04 and 27.04.
    /// </summary>
    [DefaultValueForProductType("1")]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [UntilVersion("27.04", AddedIn = "26.04", RemovalTicket = "SYSENG-126683", Reason = "Defaulted to a year after being added")]
    MaxPowerbird2CGangSize,

    /// <summary>
    /// The default is true with no overrides.
    /// </summary>
    [DefaultValueForProductType(true)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "21.6")]
    MergeDatabase,

    /// <summary>
    /// The default is true with no overrides.
    /// </summary>
    [DefaultValueForProductType(true)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "24.3")]
    MergeSmartLampTabs,

    /// <summary>
    /// The default is true. The Reason refers to the feature rather than to a one-year span.
    /// </summary>
    [DefaultValueForProductType(true)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [UntilVersion("27.0", AddedIn = "27.0", RemovalTicket = "SYSENG-135357", Reason = "This feature should be Gamma after 26.7")]
    MergeTweaksDuringXCBulkTransfer,

    /// <summary>
    /// Three product types are overridden to true, and all others keep false.
    /// </summary>
    [DefaultValueForProductType(false)]
    [DefaultValueForProductType(ProductType = "Athena", Value = true)]
    [DefaultValueForProductType(ProductType = "Homeworks", Value = true)]
    [DefaultValueForProductType(ProductType = "RadioRA3", Value = true)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "22.7")]
    MoveSystemCluster,
    
    /// <summary>
    /// The base value is an empty string with no overrides.
    /// </summary>
    [DefaultValueForProductType("")]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "24.5")]
    MuleSoftBaseUrlOverride,

    /// <summary>
    /// The default is true with no overrides.
    /// </summary>
    [DefaultValueForProductType(true)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "21.7")]
    NaturalShowTemplates,

    /// <summary>
    /// The default is false with no overrides.
    /// </summary>
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "22.3")]
    NewCcaCcxDeviceActivationScreen,

    /// <summary>
    /// Three product types are overridden to true, the same three as MoveSystemCluster.
    /// </summary>
    [DefaultValueForProductType(false)]
    [DefaultValueForProductType(ProductType = "Athena", Value = true)]
    [DefaultValueForProductType(ProductType = "Homeworks", Value = true)]
    [DefaultValueForProductType(ProductType = "RadioRA3", Value = true)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "23.9")]
    NLOEnableDisable,

    /// <summary>
    /// 26.10 follows 26.9, so this member retires three minor versions after it was added, at 26.7.
    /// </summary>
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [UntilVersion("26.10", AddedIn = "26.7", RemovalTicket = "SYSENG-133267", Reason = "This feature should be Gamma after 26.10")]
    NTPServerSettingsConfiguration,

    /// <summary>
    /// The default is true with no overrides.
    /// </summary>
    [DefaultValueForProductType(true)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "22.7")]
    OccupancyTestMode,

    /// <summary>
    /// Color values use the same comma-separated form as the country lists. The default holds two
    /// codes.
    /// </summary>
    [DefaultValueForProductType("WH,BL")]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [UntilVersion("27.2", AddedIn = "26.4", RemovalTicket = "SYSENG-128274")]
    OccDaylightSensorColors,

    /// <summary>
    /// The default is the text 30, with no overrides. It is scheduled to retire at 27.0.
    /// </summary>
    [DefaultValueForProductType("30")]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [UntilVersion("27.0", AddedIn = "25.3", RemovalTicket = "SYSENG-126568", Reason = "Defaulted to a year after being added")]
    OfflineDebouncerBufferTimeoutInMinutes,

    /// <summary>
    /// The base is true, and one product type is overridden to false.
    /// </summary>
    [DefaultValueForProductType(true)]
    [DefaultValueForProductType(ProductType = "MyRoom", Value = false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "24.4")]
    OfflineFileCache,

    /// <summary>
    /// Two product types are overridden to true.
    /// </summary>
    [DefaultValueForProductType(false)]
    [DefaultValueForProductType(ProductType = "Homeworks", Value = true)]
    [DefaultValueForProductType(ProductType = "RadioRA3", Value = true)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "21.7")]
    OutdoorPlugInSwitch,

    /// <summary>
    /// One product type is overridden to true, and the rest keep false.
    /// </summary>
    [DefaultValueForProductType(false)]
    [DefaultValueForProductType(ProductType = "RadioRA3", Value = true)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "21.8")]
    OverrideDeviceTypeOnActivation,

    /// <summary>
    /// The base value is an empty string. The span is 26.2 to 27.2.
    /// </summary>
    [DefaultValueForProductType("")]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [UntilVersion("27.2", AddedIn = "26.2", RemovalTicket = "SYSENG-126568", Reason = "Defaulted to a year after being added")]
    PalladiomMetalFinishes,

    /// <summary>
    /// The default is true with no overrides.
    /// </summary>
    [DefaultValueForProductType(true)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "22.6")]
    PerformDatabaseIntegrityCheck,

    /// <summary>
    /// The default is false with no overrides.
    /// </summary>
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "21.8")]
    PleatedShade,

    /// <summary>
    /// One product type is overridden to true.
    /// </summary>
    [DefaultValueForProductType(false)]
    [DefaultValueForProductType(ProductType = "MyRoom", Value = true)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "23.3")]
    PresenceDetectionActivityIndication,

    /// <summary>
    /// The default is true with no overrides.
    /// </summary>
    [DefaultValueForProductType(true)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "24.0")]
    PresenceDetectionTimeProgramming,

    /// <summary>
    /// The single code WH is the same text as QSMColors and ViveHubColors, and all three share the
    /// same UntilVersion and AddedIn.
    /// </summary>
    [DefaultValueForProductType("WH")]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [UntilVersion("27.0", AddedIn = "26.6", RemovalTicket = "SYSENG-133548")]
    ProcessorColors,

    /// <summary>
    /// The default is false with no overrides.
    /// </summary>
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "21.4")]
    ProgrammingDefaults,

    /// <summary>
    /// One product type is overridden to true.
    /// </summary>
    [DefaultValueForProductType(false)]
    [DefaultValueForProductType(ProductType = "MyRoom", Value = true)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "23.9")]
    ProgramRoomProperties,

    /// <summary>
    /// The default is true. The span is 26.0 to 27.0.
    /// </summary>
    [DefaultValueForProductType(true)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [UntilVersion("27.0", AddedIn = "26.0", RemovalTicket = "SYSENG-119889", Reason = "Defaulted to a year after being added")]
    QSDeviceUpgradeBySerialNumber,

    /// <summary>
    /// This has the same WH text and lifecycle values as ProcessorColors.
    /// </summary>
    [DefaultValueForProductType("WH")]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [UntilVersion("27.0", AddedIn = "26.6", RemovalTicket = "SYSENG-133548")]
    QSMColors,

    /// <summary>
    /// The base value is an empty string. The UntilVersion has no Reason.
    /// </summary>
    [DefaultValueForProductType("")]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [UntilVersion("27.6", AddedIn = "26.6", RemovalTicket = "SYSENG-126568")]
    RedAndGreyColorsForPicos,

    /// <summary>
    /// The default is false. The span is 26.8 to 27.8.
    /// </summary>
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [UntilVersion("27.8", AddedIn = "26.8", RemovalTicket = "SYSENG-130894")]
    ReportsUsePdfSubprocess,

    /// <summary>
    /// The default is false with no overrides.
    /// </summary>
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "22.0")]
    RetainGangingInformationForMyProject,

    /// <summary>
    /// The default is true with no overrides.
    /// </summary>
    [DefaultValueForProductType(true)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "21.5")]
    RetrieveReleaseNotesFromCloud,

    /// <summary>
    /// The base value is an empty string under ModelCountryAvailability. The RFIO member below has
    /// the same form.
    /// </summary>
    [DefaultValueForProductType("")]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [ModelCountryAvailability("Ananke RFE-IO International", AddedIn = "26.8")]
    RFEIO,

    /// <summary>
    /// One product type is overridden to true.
    /// </summary>
    [DefaultValueForProductType(false)]
    [DefaultValueForProductType(ProductType = "Belridor Designer+", Value = true)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "23.1")]
    RFIInlineResponse,

    /// <summary>
    /// The base value is an empty string, with the same AddedIn as RFEIO.
    /// </summary>
    [DefaultValueForProductType("")]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [ModelCountryAvailability("Ananke RF-IO Domestic", AddedIn = "26.8")]
    RFIO,

    /// <summary>
    /// The default is false with no overrides.
    /// </summary>
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "21.4")]
    Robin,

    /// <summary>
    /// Unlike the two-letter country lists, this default is three comma-separated numbers.
    /// </summary>
    [DefaultValueForProductType("51,241,158")]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "24.5")]
    SanctionedCountries,

    /// <summary>
    /// The default is false. The UntilVersion has no Reason.
    /// </summary>
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [UntilVersion("27.6", AddedIn = "26.6", RemovalTicket = "SYSENG-134744")]
    ScreamingCowbirdPPDVBusinessRuleChanges,

    /// <summary>
    /// The default is false with no overrides.
    /// </summary>
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "24.6")]
    SendConfiguredProductsToQuote,

    /// <summary>
    /// The default is false with no overrides.
    /// </summary>
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "23.3")]
    SendUnorderedChangeOrderForQuote,

    /// <summary>
    /// The default is true. The span runs from 25.5 to 27.0.
    /// </summary>
    [DefaultValueForProductType(true)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [UntilVersion("27.0", AddedIn = "25.5", RemovalTicket = "SYSENG-126568", Reason = "Defaulted to a year after being added")]
    ShowDeviceToolboxLocationOverrideOption,

    /// <summary>
    /// The default is false with no overrides.
    /// </summary>
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "23.3")]
    ShowKiwiSensorsWarning,

    /// <summary>
    /// The default is false with no overrides.
    /// </summary>
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "21.7")]
    ShowLeadTimeInBOM,

    /// <summary>
    /// The default is true with no overrides.
    /// </summary>
    [DefaultValueForProductType(true)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "24.1")]
    ShowNLOinSOOreport,

    /// <summary>
    /// The default is true with no overrides.
    /// </summary>
    [DefaultValueForProductType(true)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "22.2")]
    ShowNotificationCenter,

    /// <summary>
    /// The default is false with no overrides.
    /// </summary>
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "24.6")]
    ShowOneLineUnpoweredShadesWarning,

    /// <summary>
    /// The default is false with no overrides.
    /// </summary>
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "22.2")]
    ShowOutdoorSensor,

    /// <summary>
    /// Two product types are overridden to true.
    /// </summary>
    [DefaultValueForProductType(false)]
    [DefaultValueForProductType(ProductType = "RadioRA3", Value = true)]
    [DefaultValueForProductType(ProductType = "Homeworks", Value = true)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "21.7")]
    ShowPricingInBOM,

    /// <summary>
    /// The default is false. The span runs from 25.2 to 27.0.
    /// </summary>
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [UntilVersion("27.0", AddedIn = "25.2", RemovalTicket = "SYSENG-126568", Reason = "Defaulted to a year after being added")]
    ShowProjectNotificationForDevicesOnOldFirmware,

    /// <summary>
    /// The default is true with no overrides.
    /// </summary>
    [DefaultValueForProductType(true)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "23.3")]
    ShowRemoteServicesSupportInfo,

    /// <summary>
    /// Two product types are overridden to true, and every other product type keeps false.
    /// </summary>
    [DefaultValueForProductType(false)]
    [DefaultValueForProductType(ProductType = "Homeworks", Value = true)]
    [DefaultValueForProductType(ProductType = "RadioRA3", Value = true)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "22.0")]
    ShowSunnataHybridKeypad,

    /// <summary>
    /// The default is true with no overrides.
    /// </summary>
    [DefaultValueForProductType(true)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "23.5")]
    ShowTupperware,

    /// <summary>
    /// The default is false with no overrides.
    /// </summary>
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "22.2")]
    ShowWLCU,

    /// <summary>
    /// One product type is overridden to true.
    /// </summary>
    [DefaultValueForProductType(false)]
    [DefaultValueForProductType(ProductType = "MyRoom", Value = true)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "23.3")]
    SingleRoomPresenceDetectionProgramming,

    /// <summary>
    /// There are 17 codes: the LumarisKitSupportedLocations set without GB, in a different order.
    /// </summary>
    [DefaultValueForProductType("US,CA,MX,CR,PR,BR,CO,PA,KY,DO,BB,AG,BS,TC,PE,EC,CL")]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [ModelCountryAvailability("QSPS-30PNL-NPM", AddedIn = "26.5")]
    SivoiaQS30PNL,

    /// <summary>
    /// The default is true. The span runs from 25.7 to 27.0.
    /// </summary>
    [DefaultValueForProductType(true)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [UntilVersion("27.0", AddedIn = "25.7", RemovalTicket = "SYSENG-114271", Reason = "Defaulted to a year after being added")]
    SortAreasByName,

    /// <summary>
    /// The base is true, and one product type is overridden to false.
    /// </summary>
    [DefaultValueForProductType(true)]
    [DefaultValueForProductType(ProductType = "Belridor Designer+", Value = false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "21.7")]
    SplitEngravingOrder,

    /// <summary>
    /// The default is false with no overrides.
    /// </summary>
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "22.8")]
    SupportAppbasedProcActivation,

    /// <summary>
    /// The ALL token is used, with no retirement version.
    /// </summary>
    [DefaultValueForProductType("ALL")]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [ModelCountryAvailability("Gen 1 ESN DALI", AddedIn = "26.2")]
    SupportGen1ESNDali,

    /// <summary>
    /// Two product types are overridden to true, and the rest keep false.
    /// </summary>
    [DefaultValueForProductType(false)]
    [DefaultValueForProductType(ProductType = "Athena", Value = true)]
    [DefaultValueForProductType(ProductType = "Belridor Designer+", Value = true)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "21.8")]
    SupportMultiSubSystem,

    /// <summary>
    /// This has the 47-code international set, narrowed to GB for one product type and widened to
    /// ALL for another. The next member has the same three values.
    /// </summary>
    [DefaultValueForProductType("GB,DE,IS,FR,IT,BE,ES,CH,GR,AT,BG,HR,LI,CZ,DK,EE,MK,FI,HU,IE,LV,LT,LU,MT,MD,MC,NL,NO,PL,PT,RO,SK,SI,SE,ME,SA,AE,IL,EG,BH,CY,JO,KW,LB,OM,QA,TR")]
    [DefaultValueForProductType(ProductType = "RadioRA3", Value = "GB")]
    [DefaultValueForProductType(ProductType = "MyRoom", Value = "ALL")]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [ModelCountryAvailability("Powerbird Hybrid Dimmer/Switch/Keypad", AddedIn = "25.4")]
    SupportPowerbirdHybridDimmerSwitchKeypad,

    /// <summary>
    /// The base list and both overrides are identical to the member above.
    /// </summary>
    [DefaultValueForProductType("GB,DE,IS,FR,IT,BE,ES,CH,GR,AT,BG,HR,LI,CZ,DK,EE,MK,FI,HU,IE,LV,LT,LU,MT,MD,MC,NL,NO,PL,PT,RO,SK,SI,SE,ME,SA,AE,IL,EG,BH,CY,JO,KW,LB,OM,QA,TR")]
    [DefaultValueForProductType(ProductType = "RadioRA3", Value = "GB")]
    [DefaultValueForProductType(ProductType = "MyRoom", Value = "ALL")]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [ModelCountryAvailability("Powerbird Keypad", AddedIn = "25.4")]
    SupportPowerbirdKeypad,

    /// <summary>
    /// The default is false. The span is 26.0 to 27.0.
    /// </summary>
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [UntilVersion("27.0", AddedIn = "26.0", RemovalTicket = "SYSENG-126568", Reason = "Defaulted to a year after being added")]
    SupportPStoreEngravingDeprecation,

    /// <summary>
    /// The default is true with no overrides.
    /// </summary>
    [DefaultValueForProductType(true)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "24.5")]
    SuppressNotificationsForUnactivatedDevices,

    /// <summary>
    /// The default is false with no overrides.
    /// </summary>
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "21.6")]
    SystemBuild,

    /// <summary>
    /// Written for 036, whose catalogue names it; like the neighbouring product flags it starts false.
    /// </summary>
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    SystemsInputAPIVCKOSupport,

    /// <summary>
    /// This has the same FeatureFlagEnumAttribute form as CreateQuote, here pairing the text
    /// default A with TestEnum.
    /// </summary>
    [DefaultValueForProductType("A")]
    [FeatureFlagEnumAttribute(typeof(TestEnum))]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "24.3")]
    TestEnumFlag,

    /// <summary>
    /// The default is false with no overrides.
    /// </summary>
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "23.3")]
    ThemeSupportedForCanvasView,

    /// <summary>
    /// Written for 036, whose catalogue names it; like the neighbouring product flags it starts false.
    /// </summary>
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    ThirdPartShadeSupportIntl,

    /// <summary>
    /// Written for 036, whose catalogue names it; like the neighbouring product flags it starts false.
    /// </summary>
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    ThirdPartyShadesSupport,

    /// <summary>
    /// The default is false with no overrides.
    /// </summary>
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "21.5")]
    UseAreaTypePrediction,

    /// <summary>
    /// The default is false with no overrides.
    /// </summary>
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [Pre2025LegacyCleanupNeeded(AddedIn = "22.6")]
    UseRelaxedValidationForName,

    /// <summary>
    /// The base value is an empty string. The span is 26.3 to 27.3.
    /// </summary>
    [DefaultValueForProductType("")]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [UntilVersion("27.3", AddedIn = "26.3", RemovalTicket = "SYSENG-113418", Reason = "Defaulted to a year after being added")]
    V0SupportforOrvisDriverAndOrlunaFixturesForLDPlus,

    /// <summary>
    /// The default is false. Its lifecycle values match ViertiButtonKitColorPicker below.
    /// </summary>
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [UntilVersion("27.8", AddedIn = "26.8", RemovalTicket = "SYSENG-138914", Reason = "Defaulted to a year after being added")]
    ViertiAdapterColorPicker,

    /// <summary>
    /// The default is false. The span is 26.7 to 27.7.
    /// </summary>
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [UntilVersion("27.7", AddedIn = "26.7", RemovalTicket = "SYSENG-136219", Reason = "Defaulted to a year after being added")]
    ViertiBacklightColor,

    /// <summary>
    /// This has the same UntilVersion and AddedIn as ViertiAdapterColorPicker, so the two members
    /// reach removal together.
    /// </summary>
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [UntilVersion("27.8", AddedIn = "26.8", RemovalTicket = "SYSENG-138914", Reason = "Defaulted to a year after being added")]
    ViertiButtonKitColorPicker,

    /// <summary>
    /// This has the same WH text and lifecycle values as ProcessorColors and QSMColors.
    /// </summary>
    [DefaultValueForProductType("WH")]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [UntilVersion("27.0", AddedIn = "26.6", RemovalTicket = "SYSENG-133548")]
    ViveHubColors,

    /// <summary>
    /// As the last member it has the highest value and no trailing comma, so a member added after
    /// it needs a comma here first.
    /// </summary>
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    [UntilVersion("27.6", AddedIn = "26.6", RemovalTicket = "SYSENG-126813", Reason = "Defaulted to a year after being added")]
    WeatherAwareNaturalLightOptimization,

    /// <summary>
    /// Gates the cache requests of the place-first page (clear the cache or a pending upload, download and cache an artifact, read the cache contents) (024's PlaceFirstMessageTypeExtensionMethods.CanProcessAtPWA).
    /// Written for 024, which names it; like the neighbouring product flags it starts false.
    /// </summary>
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    FTR_PWA_D2QResilience,

    /// <summary>
    /// Gates the place-first page's CCA channel and CCA subnet address messages (024's PlaceFirstMessageTypeExtensionMethods.CanProcessAtPWA).
    /// Written for 024, which names it; like the neighbouring product flags it starts false.
    /// </summary>
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    FTR_LCS_ACA_IP_REUSE,

    /// <summary>
    /// Gates the place-first page's bulk upload in MyRoom (024's PlaceFirstMessageTypeExtensionMethods.CanProcessAtPWA).
    /// Written for 024, which names it; like the neighbouring product flags it starts false.
    /// </summary>
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    FTR_LCS_LSAC_PWA_BULK_UPLOAD,

    /// <summary>
    /// Gates the place-first page's server-mode check (024's PlaceFirstMessageTypeExtensionMethods.CanProcessAtPWA).
    /// Written for 024, which names it; like the neighbouring product flags it starts false.
    /// </summary>
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    FTR_LCSNG_BACKEND_SCM_COMM,

    /// <summary>
    /// Gates the place-first page's multi-system QS firmware upgrade (024's PlaceFirstMessageTypeExtensionMethods.CanProcessAtPWA).
    /// Written for 024, which names it; like the neighbouring product flags it starts false.
    /// </summary>
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    FTR_LCS_LSAC_PWA_FIRMWARE_UPGRADE,

    /// <summary>
    /// Gates the place-first page's live edit of an offline XC system (024's PlaceFirstMessageTypeExtensionMethods.CanProcessAtPWA).
    /// Written for 024, which names it; like the neighbouring product flags it starts false.
    /// </summary>
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    FTR_LCSNG_BACKEND_LSAC_LIVESERVER_COMM,

    /// <summary>
    /// Whether a normal place-first save both uploads and registers the project in the sync service's cache
    /// (066's SaveArtifactRequestDto.GetNormalSaveAction); off, it only uploads. Written for 066, which names it;
    /// like the neighbouring product flags it starts false.
    /// </summary>
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    PartialFileUpload,

    /// <summary>
    /// Whether 021's SearchableTextBox scrolls its result list back to the first result after each search.
    /// Written for 021, which names it; like the neighbouring product flags it starts false.
    /// </summary>
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    UI_ADAPTATION_QSYS_LZC,

    /// <summary>
    /// The environment the flag server targets ("Prod" or another); 015's NotificationManager reads it to decide
    /// whether a corrupt notification cache is deleted or kept aside. A string, empty by default.
    /// </summary>
    [DefaultValueForProductType("")]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    EnvTarget,

    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    HConnectRPS,

    // members named by 007, written here; numbers not in the first commit: plain flags, false by default like
    // their neighbours (the processor limit is a number read as text, empty by default)
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    A20DimCuvePhase2,

    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    AppLimits,

    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    BelridorPrecongigNondimmingControls,

    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    CameraAPI,

    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    CloudCoveragePhase2,

    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    ConnectLightSimLinkCapability,

    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    DIMCAD276QS,

    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    DTwoRemodelerSupport,

    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    DaliEmergencyTesting,

    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    DatabaseIntegirtyCheck,

    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    EnableBACnetSupportDuringRoomReplacement_2B_96834,

    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    EnableKeypadDesiredStateHybrid,

    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    EnableVertiMetalGanging,

    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    EnhanceLowVoltageDimmerFunctionality,

    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    FDMDelta7,

    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    FeatureHwel4509Enabled,

    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    FixtureConfiguration,

    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    GenericInputDevice,

    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    KitKatDownlightSupport,

    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    LightAndShadeFunction,

    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    LumarisHallwayEntrywayWallFixture,

    [DefaultValueForProductType("")]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    MaximumNumberOfIntegrationProcessorsPerProject,

    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    MultiSystemSupport,

    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    NaturalLightOptimizer,

    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    NewInFixtureTimeout,

    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    PlaceFirst,

    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    ProductConfigurationFull,

    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    ProductDescriptionOverrideUnifiedR99,

    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    RaniaA20SmartLampSupport,

    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    RaniaMiniLed,

    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    ReactorQ3,

    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    RelaxedNameValidationRules,

    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    RentableSpaceOccupancyStateBasedAutoFirmwareUpdate,

    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    RentableSpaceOccupancyStateBasedAutoFirmwareUpdateForMRXC,

    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    SmartProgrammingDefaultTemplates,

    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    SunnataLoadController,

    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    SunnataViertiPersonalisedEngraving,

    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    SurfacingSalesforceProductIdOnBom,

    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    TouchscreenQuickControlTemplate,

    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    VieartiKeypadTallOneColumn,

    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    VieartiTallMaxGangSize,

    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    ViertiKeypad2GangLogic,

    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    VirtualRoom,

    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    WirelessPicoRemoteControlDevices,

    // named by 011's CcaTransferlessActivationSupportedSQLiteDataWriter, which writes it as the
    // processor's IsSupported column; a plain flag, false by default like its neighbours
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    CcaTransferlessActivation,

    // named by 066's GetArtifactService (the offline cache of a place opened for the latest version); a plain
    // flag, false by default like its neighbours
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    OFFLINE_CACHE_HANDLING_OF_RT,

    // named by 009's export filter (panels on the myProjects tab) and line-item list (merge metadata); plain
    // flags, false by default like their neighbours
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    MyProjectsTabPanels,

    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    MergeConfigSummaryScheduleTemplateImportExport,

    // named by 014's data providers (colour-tunable zones, the read-only VCRX database); plain flags, false by
    // default like their neighbours
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    ChromaZone,

    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    VCRXReadOnlyDatabase,

    // named by 015's LinkAssignedOmnikeetControllerFirmwareNotificationDetector (internal test support of the
    // Omnikeet controllers); a plain flag, false by default like its neighbours
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    OctopusInternalTestSupport,

    // named by 011's ProjectSQLiteDataWriter, which writes it as the project's ISBACNETNFCSTRINGSENABLED column; a plain
    // flag, false by default like its neighbours
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    PPT142995_BacnetPromptForSwitchSeriesFix,
    // named by 033 (ModelViews), written here; numbers not in the first commit; plain flags, false by default like
    // their neighbours
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    CertificatelessClaiming = 317,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    CreateOrCopyingPowerPackMixedFamilySensorBlock = 318,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    CreateQuoteEnabled = 319,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    EnableDeviceHealthV2 = 320,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    EnableEcosystemDashboard = 321,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    EnableGroupProgrammingForBasicPrograming = 322,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    FLAG_165 = 323,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    Feature26232IntroduceCuratedContentLibrary = 324,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    FeatureFlag_5000_2_18725 = 325,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    KaleidoDisplay = 326,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    OCELOT_INGTEGRATION_QA_BUILD = 327,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    Proxy = 328,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    QuickTestMePackage = 329,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    RemoteProcessorFirmwareUpgrade = 330,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    TSAgent = 331,
    // named by 016's ProjectSyncManager; number not in the first commit
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    AmbietiqTweakExport = 332,
    // named by 020 (the floor plan)
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    EnableAreaTemplates = 333,
    // named by 065's BulkTransferTweakSyncStep
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    PegasusSohoJuno = 334,
    // named by 030's TemplatedSystemUIService
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    VITCONNECTUseSpin = 335,
    // named by 020 (the floor plan), written here; numbers not in the first commit; a plain flag, false by default
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    FeatureFlag_202099_EnableInFixtureDaylightingVisualization = 336,
    // named by 018 (the Darter and Vierti pictures' MFE popup), written here; numbers not in the first commit; plain flags, false by default
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    MFE_ML5_EngravingUpdates = 337,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    TeoLoadTwoAndGroupControlOnPadOn = 338,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    Visual_Studio_MFE_Calls_CORE_Flow = 339,
    // named by 047 (the application's menu and programming actions), written here; numbers not in the first commit; plain flags, false by default
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    Configuration = 340,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    CreateandUploadOnPremPackage = 341,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    LegacyExportMyProjects = 343,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    MSIXTroubleshooting = 344,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    MergeLatestProjectData = 345,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    Move_System_Cluster = 346,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    SwitchServiceconfig = 348,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    UploadServicesCloudPost = 349,
    // named by 047 (the application), written here; numbers not in the first commit
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    DisableSecureChannel = 352,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    FF_GRAVITY_WIRELESS_HUB_COMPATIBLE = 353,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    AllowNonCcaActivationWithPegasus = 354,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    SupportCcxActivation = 355,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    APP_BASED_PROCESSOR_ACTIVATION = 358,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    LEAPCOMMUNICATION = 359,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    CACHINGFIX = 360,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    IPLSecureServiceMode = 361,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    UnassociatedDeviceDiscovery = 363,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    QUANTUM_ENABLE_NTP_SETTINGS = 365,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    QUANTUM_RESI_WSS_ENABLE = 366,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    FF_WSS_RESTORE = 367,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    CCS_ReleaseGate = 369,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    FlashEnabled_ActivatedDeviceOnLeap = 370,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    FlashOnLeap_Device = 371,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    FlashEnabled_ActivatedLoadOnLeap = 372,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    PlaceIntegration_ABPASync = 373,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    NewRefreshDevicesExperience = 374,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    QuantumResiDoors = 375,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    V26_0 = 376,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    Kaleidoscope_Support = 377,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    CuratedContent_Support = 378,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    TemplatedProjectUnifiedFlow = 379,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    NewReleaseNotesUrl = 380,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    TemplatedProjectEditLive = 381,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    RentableSpace = 382,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    RoomMiscellaneousLoad = 383,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    QRA943AreaEventMonitoringCchanges = 384,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    LightingLayers = 385,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    LSCCXFirmwareChangeUnreachableKBLink = 386,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    RadioRa3DeviceLimits = 387,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    CrashOnNullI18nKeys = 388,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    AthenaGroupProgrammingPhase2 = 389,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    DBTransferBetweenAthenaHelios = 390,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    RealTimeTransferBetweenHeliosQuantum = 391,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    IncrementalSyncEnabled = 392,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    FW_CSEL_473_WarmDimPresetWindow = 393,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    StandAloneQS = 394,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    OBLANIA_MDT_SA_CHANGE_LENS_COLOR = 395,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    EnableQuantumResiButtonColorCustomization = 396,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    EnableQuantumResiAdapterColorCustomization = 397,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    EnableMarketUSATJPalladiomComponentSelection = 398,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    ShowDoorSensorTypeForQsResidential = 399,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    TemperatureForwardingOverBACnet = 400,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    ShowAllDevices = 401,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    STX_132_F = 402,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    StatusDisplayEnabled = 403,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    EnableSonosAudioControl = 404,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    IsShadeConfigSettingsEnabled = 405,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    IsLocalPowerManagementEnabled = 406,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    NPIModels = 407,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    HWQS_XPUI_DeviceSensorContextMenu = 408,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    FR_XPUI_PowerOnLevel = 409,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    OBLANIAWhiteTune = 410,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    DimmingGEN3 = 411,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    HideSLOnlyLoadType = 412,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    EnableDynamicSH = 413,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    NetworkStrengthAndChannel = 414,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    FloorPlan = 415,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    OptimiseFirmwareUpdateTime = 416,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    ShowProcessorDetails = 417,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    LocalHttpServerReadysetAndV25PolarisEncapProtocol = 418,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    FlushMountedLoadDevicesFeatureFlag = 419,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    SplitOrder = 420,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    ConfigureCanvasSearchAdvancedFeatures = 421,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    GulliverFloorPlanCanvasViewSearchBoxResi = 422,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    AUP_133703_LIT_10476_DTRP_DTRP_8232 = 423,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    AquamarineVisualDesign = 424,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    DuplicateFloorWithAssociatedAreaShapes = 425,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    EliminationOfCopyPaintFromActionRequiredCommand = 426,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    QuantumDRDesignNotificationCenter = 428,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    None = 429,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    IS_PLACE_GENESIS_MIGRATION_ENABLED = 430,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    EarlyAccessFeature = 431,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    Is_Server_Mode_Enabled = 432,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    ESN = 433,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    EnableRemoteServicesSessionInfo = 434,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    RFFY_130_TAP_Extract_Device_Logs_Flag = 435,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    EnableDatabaseTroubleshooting = 436,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    PointOfContactMonitoring = 437,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    OfflineServerMode = 438,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    GLV60_TSP_Distributed_European_Digital_Lighting_Control__MU2 = 439,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    InFixtureSensorInOccupancy = 440,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    DoorSensorReadOnly = 441,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    QuantumResi_SunriseSunset = 442,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    FF_ENABLE_STATIC_NAT_SHOW_TEMPLATES = 443,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    PresenceDetectionAdditionalCriteria = 444,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    IFSDaylighting = 445,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    FlRd449839ShowGulliverPresenceDetection = 448,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    BridgeKaleidoscopeFlag = 449,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    DawnDuskInFixtureSensorConfig = 450,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    MotorizedFrontDoor = 451,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    BelridorCloudIntegrationTemporaryFeatureFlag = 452,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    HospitalityFeatureFlag = 453,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    belridorEG53738AutomatedEngraving = 454,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    UpdateProjectLocationSettings = 455,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    DisableAutoFirmwareUpgradeDuringBackup = 456,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    EnableRFChannelizationScheme = 457,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    EnableDemoProjectMode = 458,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    FullQuote = 459,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    ShowLeadTime = 460,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    LiaPricingUpdates = 461,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    LTR264621_Belridor_Prompt_Reports_BOM_Editable_Line_Items = 462,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    ShowReportsUIInPermitGeneration = 463,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    PowAwarenessPowSystemTypeSettings = 464,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    WHITEBOX_130_PROGRESS_ELEMENT = 465,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    RFIToolImprovement = 466,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    EnableRFIInlineResponseOption = 467,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    HideReportIfAllModelsHaveSpecsheets = 468,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    SubProcessToGeneratePDF = 469,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    CcsProfessionalEnableExportToMyProjects = 470,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    uiDed3899ConseqSwRev1dot5Ltraox0 = 471,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    IsColorualCanvasViewEnabled = 472,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    BLEUpgradeRestrictionPageNewMessageText = 473,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    IPLv8NStatusVerification = 474,
    [DefaultValueForProductType(false)]
    [FeatureFlagNamespace("BelridorDesigner")]
    [ToProperty(typeof(FlagsContainer), typeof(RoxString))]
    OnPremProjectUploadToBelridorCloud = 475,
}

/*
 * Defines the engravable icon sets as shared static instances, each holding a group tag and the
 * list of character codes it allows, and decides whether a code may go on a given keypad.
 * IsValidIconForKeypad picks one family of sets by testing the device's keypad flags in a fixed
 * order, and accepts the code if any set of that family lists it. Only the 4-button branch and the
 * fall-through case consult the untagged sets, through InDefaultIconGroups. Because a family is
 * tested as a union, a code listed in several of its sets is simply valid once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.Icons
{
    /// <summary>
    /// Instances are TypeSafeEnum values. The I18NName attribute on each static field attaches a
    /// display string key to that set, and the chars passed to the constructor are the codes it
    /// allows.
    /// </summary>
    public class EngravingIconTypes : TypeSafeEnum
    {
        #region Palladiom Icon(ViirtualKeypad)

        /// <summary>
        /// Same value as the first entry of LightsPalladiom.
        /// </summary>
        public const char PalladiomKeypadLightBulbCode = 'd';

        /// <summary>
        /// 'h' and this next code are appended to every Palladiom-tagged set, so both pass
        /// IsValidIconForKeypad for that family whichever set is meant.
        /// </summary>
        public const char PalladiomKeypadChevronUpSide = 'h';

        public const char PalladiomKeypadChevronDownSide = 'i';

        #endregion Palladiom Icon

        #region GrafikT Hybrid Icon

        /// <summary>
        /// Same value as the first entry of LightsGrafikTHybrid.
        /// </summary>
        public const char GrafikTHybridKeypadLightBulbCode = 'È';

        #endregion GrafikT Hybrid Icon   

        #region RFDart/Vierti Icon 209

        /// <summary>
        /// Same value as the first entry of both LightsSunnata and LightsVierti, so one constant
        /// serves both families.
        /// </summary>
        public const char SunnataAndViertiKeypadLightBulbCode = 'ŉ';//329

        #endregion RFDart/Vierti Icon



        /// <summary>
        /// A new list built from the constructor arguments, so later changes to the passed array do
        /// not reach it. Membership is tested with a linear Contains.
        /// </summary>
        public IList<char> IconsCodes { get; private set; }
        /// <summary>
        /// Family tag set by the constructor. IsValidIconForKeypad does not read it; it names the
        /// sets to test directly.
        /// </summary>
        public IconGroupType IconGroupType { get; set; }


        /// <summary>
        /// The sets built with the chars-only constructor carry IconGroupType.Default. These five
        /// are the fallback family tested by InDefaultIconGroups.
        /// </summary>
        [I18NName(StringKeys.LIGHTS)]
        public static EngravingIconTypes Lights = new EngravingIconTypes('\u000B', '\u000C', '\r', '\u000E', '\u0011', '\u0012', '\u0013', '\u0014', '\u0015', '\u0016', '\u001A');

        /// <summary>
        /// Codes need not be printable: each char is only a key compared by value, so control-range
        /// codes and a letter sit in one list.
        /// </summary>
        [I18NName(StringKeys.SHADES)]
        public static EngravingIconTypes Shades = new EngravingIconTypes('\u0001', '\u0002', '\u0003', '\u0004', '\u0005', '\u0006', '\u0007', '\u0008', 'A');

        /// <summary>
        /// Both commented runs form one flat list; the split has no effect on validation.
        /// </summary>
        [I18NName(StringKeys.SCENES)]
        public static EngravingIconTypes Scenes = new EngravingIconTypes('\u000F', '\u0010',   //Generic scenes
        '\u0017', '\u0018', '\u0019', '\u001B', '\u001C', '\u001D', '!', '"', '#', '$', '%', '&', '\'', ',', '-', '?');           //Sunrise/Sunset


        /// <summary>
        /// Climate exists only in the untagged family. A code such as '0' therefore fails for a
        /// keypad routed to a named family, for example one with IsPalladiomKeypad set.
        /// </summary>
        [I18NName(StringKeys.CLIMATE)]
        public static EngravingIconTypes Climate = new EngravingIconTypes('+', '.', '/', '0', '1');

        /// <summary>
        /// The line breaks only group the arguments. The params array is a single list of 22 codes.
        /// </summary>
        [I18NName(StringKeys.AUDIO_VIDEO)]
        public static EngravingIconTypes AudioVideo = new EngravingIconTypes('\t', '\n', 
                                                    '\u001E', '\u001F', ' ', 
                                                    '(', ')', '*', 
                                                    '2', '3', '4', '5', '6', '7', '8', '9', 
                                                    ':', ';', '<', '=', '>', 
                                                    'I');

        //Begin palladiom icons --US18099:SGT: Palladiom Keypad Icons
        [I18NName(StringKeys.LIGHTS)]
        public static EngravingIconTypes LightsPalladiom = new EngravingIconTypes(IconGroupType.PalladiomIcon, 'd', 'e', 'f', 'g', '}', 'h', 'i');

        /// <summary>
        /// Ends with 'h' and 'i', as do Appliances, Hospitality and AudioVisual below. The repeat
        /// across sets is harmless, because validation only asks whether any set of the family
        /// contains the code.
        /// </summary>
        [I18NName(StringKeys.SHADES)]
        public static EngravingIconTypes ShadesPalladiom = new EngravingIconTypes(IconGroupType.PalladiomIcon, 'j', 'ň', 'k', 'l', 'm', 'n', 'o',   //Shades
                                                                                   'p', 'r', '|', '{', '~', '\x007f', 's', 't',
                                                                                   'h', 'i');                                                //Chevron 

        /// <summary>
        /// Though the name has no family suffix, this set is Palladiom-tagged, and
        /// IsValidIconForKeypad tests it only in the IsPalladiomKeypad branch.
        /// </summary>
        [I18NName(StringKeys.APPLIANCES)]
        public static EngravingIconTypes Appliances = new EngravingIconTypes(IconGroupType.PalladiomIcon, 'q',
                                                                                                       'x', 'y',
                                                                                                       'h', 'i');


        /// <summary>
        /// Tested only for Palladiom keypads; InDefaultIconGroups does not include it.
        /// </summary>
        [I18NName(StringKeys.HOSPITALITY)]
        public static EngravingIconTypes Hospitality = new EngravingIconTypes(IconGroupType.PalladiomIcon, '\u0080',
                                                                                                       'w', 'v', 'u',
                                                                                                       '\u0081', '\u0082', '\u0083',
                                                                                                       'h', 'i');

        /// <summary>
        /// Uses the AUDIO_VISUAL key, while the untagged, Sunnata and Vierti audio sets use
        /// AUDIO_VIDEO. The key affects only the attribute, not which codes are valid.
        /// </summary>
        [I18NName(StringKeys.AUDIO_VISUAL)]
        public static EngravingIconTypes AudioVisual = new EngravingIconTypes(IconGroupType.PalladiomIcon, 'z', '\u0084',
                                                                                                       '\u0085', '\u0086', '\u0087', '\u0088',
                                                                                                       'Ň', '\u0089', 'ņ',
                                                                                                       '\u008A', '\u008B', '\u008C', '\u008D',
                                                                                                       '\u008E', '\u008F', '\u0090', '\u0091',
                                                                                                       'h', 'i');

        /// <summary>
        /// US20349: Lights Icons of Sunnata and Vierti
        /// </summary>
        [I18NName(StringKeys.LIGHTS)]
        public static readonly EngravingIconTypes LightsSunnata = new EngravingIconTypes(IconGroupType.SunnataIcon,
                                                    'ŉ',
                                                    'Ŋ',
                                                    'ŋ',
                                                    'Ō',
                                                    'ō',
                                                    'Ŏ');

        /// <summary>
        /// US20349: Shades Icons of Sunnata and Vierti
        /// </summary>
        [I18NName(StringKeys.SHADES)]
        public static readonly EngravingIconTypes ShadesSunnata = new EngravingIconTypes(IconGroupType.SunnataIcon,
                                                    'ŏ',
                                                    'Ő',
                                                    'ő',
                                                    'Œ',
                                                    'œ',
                                                    'Ŕ',
                                                    'ŕ',
                                                    'Ŗ',
                                                    'ŗ',
                                                    'Ř',
                                                    'ř',
                                                    'Ś',
                                                    'ś');

        /// <summary>
        /// The Sunnata and Vierti sets are readonly, so these fields cannot be reassigned after
        /// type initialization. The untagged, Palladiom, GrafikTHybrid and Pico4BCustom sets lack
        /// readonly.
        /// </summary>
        [I18NName(StringKeys.AUDIO_VIDEO)]
        public static readonly EngravingIconTypes AudioVisualSunnata = new EngravingIconTypes(IconGroupType.SunnataIcon,
                                                    'Ŝ',
                                                    'ŝ',
                                                    'Ş',
                                                    'ş',
                                                    'Š',
                                                    'š',
                                                    'Ţ',
                                                    'ţ',
                                                    'Ť',
                                                    'ť',
                                                    'Ŧ',
                                                    'ŧ',
                                                    'Ũ',
                                                    'ũ');

        /// <summary>
        /// Starts with 'Ū', which no Vierti set lists. IsValidIconForKeypad accepts 'Ū' for a
        /// keypad with IsRFDartKeypad set and rejects it when only IsViertiKeypad is set.
        /// </summary>
        [I18NName(StringKeys.HOSPITALITY)]
        public static readonly EngravingIconTypes HospitalitySunnata = new EngravingIconTypes(IconGroupType.SunnataIcon,
                                                    'Ū',
                                                    'ū',
                                                    'Ŭ',
                                                    'ŭ');

        /// <summary>
        /// The display key here is a numeric literal rather than a StringKeys constant, and
        /// ScenesVierti uses the same literal.
        /// </summary>
        [I18NName(32757)]
        public static readonly EngravingIconTypes ScenesSunnata = new EngravingIconTypes(IconGroupType.SunnataIcon,
                                                    'Ů',
                                                    'ů',
                                                    'Ű',
                                                    'ű',
                                                    'Ų');

        /// <summary>
        /// 'ų' and 'Ŵ' here are listed under ShadesVierti in the other family. The grouping
        /// differs, but since each family is checked as a union, keypads of both families accept
        /// them.
        /// </summary>
        [I18NName(StringKeys.OTHERS)]
        public static readonly EngravingIconTypes OthersSunnata = new EngravingIconTypes(IconGroupType.SunnataIcon,
                                                    'ų',
                                                    'Ŵ',
                                                    'ŵ',
                                                    'Ŷ',
                                                    'ŷ',
                                                    'Ÿ');

        /// <summary>
        /// US18309  /// US20349: Vierti Custom Icons
        /// </summary>
        [I18NName(StringKeys.LIGHTS)]
        public static readonly EngravingIconTypes LightsVierti = new EngravingIconTypes(IconGroupType.ViertiIcon,
                                                    'ŉ',
                                                    'Ŋ',
                                                    'ŋ',
                                                    'Ō',
                                                    'Ŏ',
                                                    'ō');

        /// <summary>
        /// US18309  /// US20349: Shades Icons of Vierti
        /// </summary>
        [I18NName(StringKeys.SHADES)]
        public static readonly EngravingIconTypes ShadesVierti = new EngravingIconTypes(IconGroupType.ViertiIcon,
                                                    'Ŵ',
                                                    'ų',
                                                    'ŏ',
                                                    'Ő',
                                                    'ő',
                                                    'Œ',
                                                    'œ',
                                                    'Ŕ',
                                                    'ŕ',
                                                    'Ŗ',
                                                    'ŗ',
                                                    'Ř',
                                                    'ř',
                                                    'Ś',
                                                    'ś');

        /// <summary>
        /// Starts with 'Ź', which AudioVisualSunnata lacks, and omits several Sunnata codes such as
        /// 'Ŝ'. So 'Ŝ' is valid only on a keypad with IsRFDartKeypad set.
        /// </summary>
        [I18NName(StringKeys.AUDIO_VIDEO)]
        public static readonly EngravingIconTypes AudioVisualVierti = new EngravingIconTypes(IconGroupType.ViertiIcon,
                                                    'Ź',
                                                    'ŝ',
                                                    'Ş',
                                                    'Š',
                                                    'Ţ',
                                                    'ţ',
                                                    'Ť',
                                                    'ť',
                                                    'Ŧ');

        /// <summary>
        /// Three codes; with the other Vierti-tagged sets it makes up the whole family tested in
        /// the IsViertiKeypad branch.
        /// </summary>
        [I18NName(StringKeys.HOSPITALITY)]
        public static readonly EngravingIconTypes HospitalityVierti = new EngravingIconTypes(IconGroupType.ViertiIcon,
                                                    'ū',
                                                    'Ŭ',
                                                    'ŭ');

        /// <summary>
        /// Shares its first four codes with ScenesSunnata and ends with 'ź' where that set has 'Ų'.
        /// </summary>
        [I18NName(32757)]
        public static readonly EngravingIconTypes ScenesVierti = new EngravingIconTypes(IconGroupType.ViertiIcon,
                                                    'Ů',
                                                    'ů',
                                                    'Ű',
                                                    'ű',
                                                    'ź');

        /// <summary>
        /// Omits 'ų' and 'Ŵ', which ShadesVierti lists instead.
        /// </summary>
        [I18NName(StringKeys.OTHERS)]
        public static readonly EngravingIconTypes OthersVierti = new EngravingIconTypes(IconGroupType.ViertiIcon,
                                                    'ŵ',
                                                    'Ŷ',
                                                    'ŷ',
                                                    'Ÿ');

        /// <summary>
        /// US20276: Preconfigured Icon for GrafikT Hbird
        /// GrafikT Hbird
        /// </summary>
        #region GrafikT Icons

        [I18NName(StringKeys.LIGHTS)]
        public static EngravingIconTypes LightsGrafikTHybrid = new EngravingIconTypes(IconGroupType.GrafikTHybrid,
                                                    'È',
                                                    'É',
                                                    'Ê',
                                                    'Ë',
                                                    'ó',
                                                    'Û',
                                                    'Ü');

        /// <summary>
        /// 'Û' and 'Ü' close every GrafikTHybrid set, like the chevron codes of the Palladiom sets.
        /// 'ã' and 'ä' also appear in HospitalityGrafikTHybrid.
        /// </summary>
        [I18NName(StringKeys.SHADES)]
        public static EngravingIconTypes ShadesGrafikTHybrid = new EngravingIconTypes(IconGroupType.GrafikTHybrid,
                                                    'Ì',
                                                    'ö',
                                                    'Í',
                                                    'Î',
                                                    'Ï',
                                                    'Ð',
                                                    'Ñ',
                                                    'Ò',
                                                    'Ó',
                                                    'Ô',
                                                    'Õ',
                                                    'Ø',
                                                    'Ù',
                                                    'ã',
                                                    'ä',
                                                    'Û',
                                                    'Ü');

        /// <summary>
        /// Its first three codes repeat at the start of AudioVisualGrafikTHybrid, so they stay
        /// valid for the family even if one of the two sets is edited.
        /// </summary>
        [I18NName(StringKeys.APPLIANCES)]
        public static EngravingIconTypes AppliancesGrafikTHybrid = new EngravingIconTypes(IconGroupType.GrafikTHybrid,
                                                    'Ö',
                                                    '×',
                                                    'ò',
                                                    'Ú',
                                                    'Û',
                                                    'Ü');

        /// <summary>
        /// Shares 'ã' and 'ä' with ShadesGrafikTHybrid and the closing 'Û' and 'Ü' with every set
        /// of the family.
        /// </summary>
        [I18NName(StringKeys.HOSPITALITY)]
        public static EngravingIconTypes HospitalityGrafikTHybrid = new EngravingIconTypes(IconGroupType.GrafikTHybrid,
                                                    'á',
                                                    'ß',
                                                    'Þ',
                                                    'Ý',
                                                    'â',
                                                    'ã',
                                                    'ä',
                                                    'Û',
                                                    'Ü');

        /// <summary>
        /// The largest GrafikTHybrid set, with 19 codes; only its first three and last two are
        /// listed elsewhere in the family.
        /// </summary>
        [I18NName(StringKeys.AUDIO_VISUAL)]
        public static EngravingIconTypes AudioVisualGrafikTHybrid = new EngravingIconTypes(IconGroupType.GrafikTHybrid,
                                                    'Ö',
                                                    '×',
                                                    'ò',
                                                    'å',
                                                    'æ',
                                                    'è',
                                                    'ô',
                                                    'é',
                                                    'õ',
                                                    'ê',
                                                    'ë',
                                                    'í',
                                                    'ì',
                                                    'î',
                                                    'ï',
                                                    'ð',
                                                    'ñ',
                                                    'Û',
                                                    'Ü');

        #endregion GrafikT Icons

        /// <summary>
        /// Delegates with IconGroupType.Default. When the first argument is an IconGroupType, the
        /// two-argument overload is chosen instead, since that value is not a char.
        /// </summary>
        public EngravingIconTypes(params char[] iconsKeys) : this(IconGroupType.Default, iconsKeys)
        {
        }

        /// <summary>
        /// An empty argument list gives an empty set that matches nothing. An explicit null array
        /// makes the List constructor throw ArgumentNullException.
        /// </summary>
        public EngravingIconTypes(IconGroupType iconGroupType, params char[] iconsKeys)
        {
            IconGroupType = iconGroupType;
            this.IconsCodes = new List<char>(iconsKeys);
        }

        /// <summary>
        /// Whatever TypeSafeEnum.GetValues yields for this type; nothing in this class builds the
        /// collection.
        /// </summary>
        public static ICollection<EngravingIconTypes> Values
        {
            get { return TypeSafeEnum.GetValues<EngravingIconTypes>(); }
        }

        /// <summary>
        /// Returns the Name kept by TypeSafeEnum rather than the codes, so string output identifies
        /// the set, not its contents.
        /// </summary>
        public override string ToString()
        {
            return base.Name;
        }

        /// <summary>
        /// US17780:Rev002- GSD Keypad - Associating Icons to buttons
        /// UTC: 1308 - Check whether icon is valid or not for the given keypad
        /// </summary>
        /// <param name="csd">Checks whether con is vaid for given keypad or not</param>
        /// <param name="iconCharacter">Ico nKey</param>
        public static bool IsValidIconForKeypad(ControlStationDevice csd, char iconCharacter)
        {
            bool result = false;

            // A null device yields false rather than an exception.
            if (csd != null)
            {
                // The branches exclude each other and are tested in this order, so a device with
                // more than one flag set is judged by the first match. Only the last else-if
                // reaches the untagged sets.
                if (csd.IsPalladiomKeypad)
                {
                    // No scenes or climate sets are checked here. 'h' passes, while a code such as
                    // '0' from the untagged Climate set fails.
                    if (LightsPalladiom.IconsCodes.Contains(iconCharacter) ||
                        ShadesPalladiom.IconsCodes.Contains(iconCharacter) ||
                        Hospitality.IconsCodes.Contains(iconCharacter) ||
                        AudioVisual.IconsCodes.Contains(iconCharacter) ||
                        Appliances.IconsCodes.Contains(iconCharacter))
                    {
                        result = true;
                    }
                }
                else if (csd.IsGrafikTHybridKeypad)
                {
                    // Same union check over the five GrafikTHybrid sets. Their shared 'Û' and 'Ü'
                    // codes match whichever set is tested first.
                    if (LightsGrafikTHybrid.IconsCodes.Contains(iconCharacter) ||
                        ShadesGrafikTHybrid.IconsCodes.Contains(iconCharacter) ||
                        HospitalityGrafikTHybrid.IconsCodes.Contains(iconCharacter) ||
                        AudioVisualGrafikTHybrid.IconsCodes.Contains(iconCharacter) ||
                        AppliancesGrafikTHybrid.IconsCodes.Contains(iconCharacter))
                    {
                        result = true;
                    }
                }

                else if (csd.Is4ButtonPico)
                {
                    // The only branch that accepts both a family and the untagged sets: a
                    // Pico4BCustom code such as 'ĭ' passes, and so does an untagged code such as
                    // '0'.
                    if (In4BPicoNewIconGroup(iconCharacter) || InDefaultIconGroups(iconCharacter))
                    {
                        result = true;
                    }
                }

                else if (csd.IsRFDartKeypad)
                {
                    // Keypads with IsRFDartKeypad set are checked against the Sunnata-tagged sets.
                    // These include ScenesSunnata and OthersSunnata, which have no Palladiom or
                    // GrafikTHybrid counterpart.
                    if (LightsSunnata.IconsCodes.Contains(iconCharacter) ||
                        ShadesSunnata.IconsCodes.Contains(iconCharacter) ||
                        HospitalitySunnata.IconsCodes.Contains(iconCharacter) ||
                        AudioVisualSunnata.IconsCodes.Contains(iconCharacter) ||
                        ScenesSunnata.IconsCodes.Contains(iconCharacter) ||
                        OthersSunnata.IconsCodes.Contains(iconCharacter))
                    {
                        result = true;
                    }
                }
                else if (csd.IsViertiKeypad)
                {
                    // Same six-set union for the Vierti-tagged sets. Codes that only Sunnata sets
                    // hold, such as 'Ū' or 'Ŝ', fail here.
                    if (LightsVierti.IconsCodes.Contains(iconCharacter) ||
                        ShadesVierti.IconsCodes.Contains(iconCharacter) ||
                        HospitalityVierti.IconsCodes.Contains(iconCharacter) ||
                        AudioVisualVierti.IconsCodes.Contains(iconCharacter) ||
                        ScenesVierti.IconsCodes.Contains(iconCharacter) ||
                        OthersVierti.IconsCodes.Contains(iconCharacter))
                    {
                        result = true;
                    }
                }
                else if (InDefaultIconGroups(iconCharacter))
                {
                    // Reached only when none of the keypad flags is set; such devices accept just
                    // the untagged codes.
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Union test over the five chars-only sets. Scenes and Climate are read only here, so they
        /// count just for the 4-button and fall-through cases.
        /// </summary>
        private static bool InDefaultIconGroups(char iconCharacter)
        {
            bool result = false;

            if (Lights.IconsCodes.Contains(iconCharacter) ||
                Shades.IconsCodes.Contains(iconCharacter) ||
                Scenes.IconsCodes.Contains(iconCharacter) ||
                Climate.IconsCodes.Contains(iconCharacter) ||
                AudioVideo.IconsCodes.Contains(iconCharacter))
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// US17499:SGT: New Icons Group for 4B Pico
        /// </summary>
        public static bool In4BPicoNewIconGroup(char iconCharacter)
        {
            // Public, unlike InDefaultIconGroups, so it can be called without a device. It does
            // not include the untagged sets.
            bool result = false;

            // The four sets read here are declared after this method. That is fine, because all
            // static field initializers run before any static member is first used.
            if (LightsPico4Button.IconsCodes.Contains(iconCharacter) ||
                ShadesPico4Button.IconsCodes.Contains(iconCharacter) ||
                HospitalityPico4Button.IconsCodes.Contains(iconCharacter) ||
                AppliancesPico4Button.IconsCodes.Contains(iconCharacter))
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// US17499:SGT: 4btn Pico Custom UI Engravings
        /// </summary>
        [I18NName(StringKeys.LIGHTS)]
        public static EngravingIconTypes LightsPico4Button = new EngravingIconTypes(IconGroupType.Pico4BCustom,
                                                    'ĭ',
                                                    'Į',
                                                    'į',
                                                    'İ',
                                                    'ı',
                                                    'Ĳ');

        /// <summary>
        /// No code here repeats in another Pico4BCustom set, unlike the shared closing codes of the
        /// Palladiom and GrafikTHybrid families.
        /// </summary>
        [I18NName(StringKeys.SHADES)]
        public static EngravingIconTypes ShadesPico4Button = new EngravingIconTypes(IconGroupType.Pico4BCustom,
                                                    'ĳ',
                                                    'Ĵ',
                                                    'ĵ',
                                                    'Ķ',
                                                    'ķ',
                                                    'ĸ',
                                                    'Ĺ',
                                                    'ĺ',
                                                    'Ļ',
                                                    'ļ',
                                                    'Ń',
                                                    'ń');

        /// <summary>
        /// Three codes, tested only through In4BPicoNewIconGroup.
        /// </summary>
        [I18NName(StringKeys.HOSPITALITY)]
        public static EngravingIconTypes HospitalityPico4Button = new EngravingIconTypes(IconGroupType.Pico4BCustom,
                                                    'Ľ',
                                                    'ľ',
                                                    'Ŀ');

        /// <summary>
        /// 'Ņ' is accepted for a device with Is4ButtonPico set but not for a Palladiom one, whose
        /// AudioVisual set lists the similar 'ņ' and 'Ň' instead.
        /// </summary>
        [I18NName(StringKeys.APPLIANCES)]
        public static EngravingIconTypes AppliancesPico4Button = new EngravingIconTypes(IconGroupType.Pico4BCustom,
                                                    'ŀ',
                                                    'Ł',
                                                    'ł',
                                                    'Ņ');
    }
}

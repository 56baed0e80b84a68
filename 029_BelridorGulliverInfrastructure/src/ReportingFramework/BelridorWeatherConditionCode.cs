/*
 * Defines weather condition codes for data-contract serialization and pairs each code with a
 * display-text key. Every value is written explicitly, so members can be moved without changing
 * their numbers. The set has gaps: nothing is defined at 9, 10, 27 or 28. Codes 1 to 32 carry no
 * night-only suffix, while 33 to 44 are the _NightOnly variants. Some night members reuse the
 * matching day member's display key, so those pairs show the same text.
 */
using System.Runtime.Serialization;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.ReportingFramework
{
    /// <summary>
    /// The contract name matches the C# name and is pinned, so renaming the C# type would not
    /// change the serialized name.
    /// </summary>
    [DataContract(Name = "BelridorWeatherConditionCode")]
    public enum BelridorWeatherConditionCode
    {
        /// <summary>
        /// Unknown at 0 is also the value an uninitialized field of this type holds.
        /// </summary>
        [I18NInformation(I18NResourceDefine.WeatherCondition_Unknown_10095)]
        [EnumMember]
        Unknown = 0,
        /// <summary>
        /// EnumMember without a Value means DataContractSerializer writes the member name, such as
        /// Sunny, rather than the number. Renaming a member therefore breaks exchange with stored
        /// or remote data, while changing a number does not affect that path.
        /// </summary>
        [I18NInformation(I18NResourceDefine.WeatherCondition_Sunny_10096)]
        [EnumMember]
        Sunny = 1,
        [I18NInformation(I18NResourceDefine.WeatherCondition_MostlySunny_10097)]
        [EnumMember]
        MostlySunny = 2,
        [I18NInformation(I18NResourceDefine.WeatherCondition_PartlySunny_10117)]
        [EnumMember]
        PartlySunny = 3,
        [I18NInformation(I18NResourceDefine.WeatherCondition_IntermittentClouds_10118)]
        [EnumMember]
        IntermittentClouds = 4,
        [I18NInformation(I18NResourceDefine.WeatherCondition_HazySunshine_10119)]
        [EnumMember]
        HazySunshine = 5,
        [I18NInformation(I18NResourceDefine.WeatherCondition_MostlyCloudy_10120)]
        [EnumMember]
        MostlyCloudy = 6,
        [I18NInformation(I18NResourceDefine.WeatherCondition_Cloudy_AMPM_10121)]
        [EnumMember]
        Cloudy_AMPM = 7,
        [I18NInformation(I18NResourceDefine.WeatherCondition_Dreary_AMPM_10122)]
        [EnumMember]
        Dreary_AMPM = 8,


        /// <summary>
        /// Fog_AMPM jumps from 8 to 11. An int of 9 or 10 cast to this enum holds no named member,
        /// and DataContractSerializer refuses to serialize such a value because it has no
        /// EnumMember.
        /// </summary>
        [I18NInformation(I18NResourceDefine.WeatherCondition_Fog_AMPM_10123)]
        [EnumMember]
        Fog_AMPM = 11,
        [I18NInformation(I18NResourceDefine.WeatherCondition_Showers_AMPM_10124)]
        [EnumMember]
        Showers_AMPM = 12,
        [I18NInformation(I18NResourceDefine.WeatherCondition_MostlyCloudyWithShowers_10125)]
        [EnumMember]
        MostlyCloudyWithShowers = 13,
        [I18NInformation(I18NResourceDefine.WeatherCondition_PartlySunnyWithShowers_10126)]
        [EnumMember]
        PartlySunnyWithShowers = 14,
        [I18NInformation(I18NResourceDefine.WeatherCondition_Thunderstorms_AMPM_10127)]
        [EnumMember]
        Thunderstorms_AMPM = 15,
        [I18NInformation(I18NResourceDefine.WeatherCondition_MostlyCloudyWithThunderShowers_10128)]
        [EnumMember]
        MostlyCloudyWithThunderShowers = 16,
        [I18NInformation(I18NResourceDefine.WeatherCondition_PartlySunnyWithThunderShowers_10129)]
        [EnumMember]
        PartlySunnyWithThunderShowers = 17,
        [I18NInformation(I18NResourceDefine.WeatherCondition_Rain_AMPM_10130)]
        [EnumMember]
        Rain_AMPM = 18,
        [I18NInformation(I18NResourceDefine.WeatherCondition_Flurries_AMPM_10131)]
        [EnumMember]
        Flurries_AMPM = 19,
        [I18NInformation(I18NResourceDefine.WeatherCondition_MostlyCloudyWithFlurries_10132)]
        [EnumMember]
        MostlyCloudyWithFlurries = 20,
        [I18NInformation(I18NResourceDefine.WeatherCondition_PartlySunnyWithFlurries_10133)]
        [EnumMember]
        PartlySunnyWithFlurries = 21,
        [I18NInformation(I18NResourceDefine.WeatherCondition_Snow_AMPM_10134)]
        [EnumMember]
        Snow_AMPM = 22,
        [I18NInformation(I18NResourceDefine.WeatherCondition_MostlyCloudyWithSnow_10135)]
        [EnumMember]
        MostlyCloudyWithSnow = 23,
        [I18NInformation(I18NResourceDefine.WeatherCondition_Ice_AMPM_10136)]
        [EnumMember]
        Ice_AMPM = 24,
        [I18NInformation(I18NResourceDefine.WeatherCondition_Sleet_AMPM_10137)]
        [EnumMember]
        Sleet_AMPM = 25,
        [I18NInformation(I18NResourceDefine.WeatherCondition_FreezingRain_AMPM_10138)]
        [EnumMember]
        FreezingRain_AMPM = 26,

        /// <summary>
        /// Numbering jumps again, from 26 to 29, so 27 and 28 are undefined and carry the same
        /// serialization limit as 9 and 10.
        /// </summary>
        [I18NInformation(I18NResourceDefine.WeatherCondition_RainAndSnowMixed_AMPM_10139)]
        [EnumMember]       
        RainAndSnowMixed_AMPM = 29,
        /// <summary>
        /// The member name Hot_AMPM differs from its key, which carries Heat; the serialized text
        /// is Hot_AMPM.
        /// </summary>
        [I18NInformation(I18NResourceDefine.WeatherCondition_Heat_AMPM_10140)]
        [EnumMember]
        Hot_AMPM = 30,
        [I18NInformation(I18NResourceDefine.WeatherCondition_Cold_AMPM_10141)]
        [EnumMember]
        Cold_AMPM = 31,
        [I18NInformation(I18NResourceDefine.WeatherCondition_Windy_AMPM_10142)]
        [EnumMember]
        Windy_AMPM = 32,
        /// <summary>
        /// From 33 on, the members are night-only conditions; 33 to 35 have their own keys.
        /// </summary>
        [I18NInformation(I18NResourceDefine.WeatherCondition_Clear_NightOnly_10143)]
        [EnumMember]
        Clear_NightOnly = 33,
        [I18NInformation(I18NResourceDefine.WeatherCondition_MostlyClear_NightOnly_10144)]
        [EnumMember]
        MostlyClear_NightOnly = 34,
        [I18NInformation(I18NResourceDefine.WeatherCondition_PartlyCloudy_NightOnly_10145)]
        [EnumMember]
        PartlyCloudy_NightOnly = 35,
        /// <summary>
        /// Shares WeatherCondition_IntermittentClouds_10118 with IntermittentClouds (4), so the day
        /// and night codes display identically.
        /// </summary>
        [I18NInformation(I18NResourceDefine.WeatherCondition_IntermittentClouds_10118)]
        [EnumMember]
        IntermittentClouds_NightOnly = 36,
        [I18NInformation(I18NResourceDefine.WeatherCondition_Hazy_NightOnly_10147)]
        [EnumMember]
        Hazy_NightOnly = 37,
        /// <summary>
        /// Reuses the key of MostlyCloudy (6), so 6 and 38 show the same text.
        /// </summary>
        [I18NInformation(I18NResourceDefine.WeatherCondition_MostlyCloudy_10120)]
        [EnumMember]
        MostlyCloudy_NightOnly = 38,
        [I18NInformation(I18NResourceDefine.WeatherCondition_PartlyCloudyWithShowers_NightOnly_10149)]
        [EnumMember]
        PartlyCloudyWithShowers_NightOnly = 39,
        [I18NInformation(I18NResourceDefine.WeatherCondition_MostlyCloudyWithShowers_NightOnly_10150)]
        [EnumMember]
        MostlyCloudyWithShowers_NightOnly = 40,
        [I18NInformation(I18NResourceDefine.WeatherCondition_PartlyCloudyWithThunderShowers_NightOnly_10151)]
        [EnumMember]
        PartlyCloudyWithThunderShowers_NightOnly = 41,
        [I18NInformation(I18NResourceDefine.WeatherCondition_MostlyCloudyWithThunderShowers_NightOnly_10152)]
        [EnumMember]
        MostlyCloudyWithThunderShowers_NightOnly = 42,
        [I18NInformation(I18NResourceDefine.WeatherCondition_MostlyCloudyWithFlurries_NightOnly_10153)]
        [EnumMember]
        MostlyCloudyWithFlurries_NightOnly = 43,
        /// <summary>
        /// 44 is the highest defined code; any number above it has no member.
        /// </summary>
        [I18NInformation(I18NResourceDefine.WeatherCondition_MostlyCloudyWithSnow_NightOnly_10154)]
        [EnumMember]
        MostlyCloudyWithSnow_NightOnly = 44
    }
}

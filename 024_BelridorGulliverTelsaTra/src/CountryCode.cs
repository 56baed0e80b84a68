/*
 * Maps each supported two-letter country code to an enum member, so JSON read or written through
 * Newtonsoft uses plain code strings such as "US". The StringEnumConverter on the type turns a
 * member into the text of its EnumMember attribute and back, so the C# member names, which all end
 * in Enum, never reach the wire. Members get implicit numbers from 0 in declaration order, and
 * that order is alphabetical by code. The string form stays stable when members are added, but the
 * numbers of later members do not.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;

namespace Belridor.Gulliver.TelsaTra
{
    /// <summary>
    /// The converter is attached to the type, so every property of type CountryCode that Newtonsoft
    /// serializes is written as a string without an attribute of its own. On reading, a string that
    /// matches no EnumMember value makes the deserializer throw instead of falling back to a
    /// default. A code that is not listed here therefore fails the whole payload. System.Text.Json
    /// ignores this Newtonsoft attribute and by default writes the underlying number.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum CountryCode
    {
        /// <summary>
        /// ADEnum is first, so its value is 0, which is also default(CountryCode). An uninitialized
        /// field or property of this type therefore serializes as "AD", not as an empty or absent
        /// value. Enum.GetValues lists members in this same alphabetical order.
        /// </summary>
        [EnumMember(Value = "AD")]
        ADEnum,
        [EnumMember(Value = "AE")]
        AEEnum,
        [EnumMember(Value = "AF")]
        AFEnum,
        [EnumMember(Value = "AG")]
        AGEnum,
        [EnumMember(Value = "AI")]
        AIEnum,
        [EnumMember(Value = "AL")]
        ALEnum,
        [EnumMember(Value = "AM")]
        AMEnum,
        [EnumMember(Value = "AO")]
        AOEnum,
        [EnumMember(Value = "AQ")]
        AQEnum,
        [EnumMember(Value = "AR")]
        AREnum,
        [EnumMember(Value = "AS")]
        ASEnum,
        [EnumMember(Value = "AT")]
        ATEnum,
        [EnumMember(Value = "AU")]
        AUEnum,
        [EnumMember(Value = "AW")]
        AWEnum,
        [EnumMember(Value = "AX")]
        AXEnum,
        [EnumMember(Value = "AZ")]
        AZEnum,
        [EnumMember(Value = "BA")]
        BAEnum,
        [EnumMember(Value = "BB")]
        BBEnum,
        [EnumMember(Value = "BD")]
        BDEnum,
        [EnumMember(Value = "BE")]
        BEEnum,
        [EnumMember(Value = "BF")]
        BFEnum,
        [EnumMember(Value = "BG")]
        BGEnum,
        [EnumMember(Value = "BH")]
        BHEnum,
        [EnumMember(Value = "BI")]
        BIEnum,
        [EnumMember(Value = "BJ")]
        BJEnum,
        [EnumMember(Value = "BL")]
        BLEnum,
        [EnumMember(Value = "BM")]
        BMEnum,
        [EnumMember(Value = "BN")]
        BNEnum,
        [EnumMember(Value = "BO")]
        BOEnum,
        [EnumMember(Value = "BQ")]
        BQEnum,
        [EnumMember(Value = "BR")]
        BREnum,
        [EnumMember(Value = "BS")]
        BSEnum,
        [EnumMember(Value = "BT")]
        BTEnum,
        [EnumMember(Value = "BV")]
        BVEnum,
        [EnumMember(Value = "BW")]
        BWEnum,
        [EnumMember(Value = "BY")]
        BYEnum,
        [EnumMember(Value = "BZ")]
        BZEnum,
        /// <summary>
        /// Underlying values follow position, counting from ADEnum at 0 in steps of one. CAEnum is
        /// therefore 37, so (CountryCode)37 yields CAEnum and is written as "CA".
        /// </summary>
        [EnumMember(Value = "CA")]
        CAEnum,
        [EnumMember(Value = "CC")]
        CCEnum,
        [EnumMember(Value = "CD")]
        CDEnum,
        [EnumMember(Value = "CF")]
        CFEnum,
        [EnumMember(Value = "CG")]
        CGEnum,
        [EnumMember(Value = "CH")]
        CHEnum,
        [EnumMember(Value = "CI")]
        CIEnum,
        [EnumMember(Value = "CK")]
        CKEnum,
        [EnumMember(Value = "CL")]
        CLEnum,
        [EnumMember(Value = "CM")]
        CMEnum,
        [EnumMember(Value = "CN")]
        CNEnum,
        [EnumMember(Value = "CO")]
        COEnum,
        [EnumMember(Value = "CR")]
        CREnum,
        [EnumMember(Value = "CV")]
        CVEnum,
        [EnumMember(Value = "CW")]
        CWEnum,
        [EnumMember(Value = "CX")]
        CXEnum,
        [EnumMember(Value = "CY")]
        CYEnum,
        [EnumMember(Value = "CZ")]
        CZEnum,
        /// <summary>
        /// EnumMember comes from System.Runtime.Serialization, so DataContractSerializer uses the
        /// same code strings as the Newtonsoft converter. Changing a Value string changes what both
        /// of them send and accept.
        /// </summary>
        [EnumMember(Value = "DE")]
        DEEnum,
        [EnumMember(Value = "DJ")]
        DJEnum,
        [EnumMember(Value = "DK")]
        DKEnum,
        [EnumMember(Value = "DM")]
        DMEnum,
        [EnumMember(Value = "DO")]
        DOEnum,
        [EnumMember(Value = "DZ")]
        DZEnum,
        [EnumMember(Value = "EC")]
        ECEnum,
        [EnumMember(Value = "EE")]
        EEEnum,
        [EnumMember(Value = "EG")]
        EGEnum,
        [EnumMember(Value = "EH")]
        EHEnum,
        [EnumMember(Value = "ER")]
        EREnum,
        [EnumMember(Value = "ES")]
        ESEnum,
        [EnumMember(Value = "ET")]
        ETEnum,
        [EnumMember(Value = "FI")]
        FIEnum,
        [EnumMember(Value = "FJ")]
        FJEnum,
        [EnumMember(Value = "FK")]
        FKEnum,
        [EnumMember(Value = "FM")]
        FMEnum,
        [EnumMember(Value = "FO")]
        FOEnum,
        [EnumMember(Value = "FR")]
        FREnum,
        [EnumMember(Value = "GA")]
        GAEnum,
        /// <summary>
        /// GBEnum has value 75. Code that stores or compares countries by number instead of by
        /// string would break if a member were inserted above this line. JSON written through the
        /// converter would be unaffected.
        /// </summary>
        [EnumMember(Value = "GB")]
        GBEnum,
        [EnumMember(Value = "GD")]
        GDEnum,
        [EnumMember(Value = "GE")]
        GEEnum,
        [EnumMember(Value = "GF")]
        GFEnum,
        [EnumMember(Value = "GG")]
        GGEnum,
        [EnumMember(Value = "GH")]
        GHEnum,
        [EnumMember(Value = "GI")]
        GIEnum,
        [EnumMember(Value = "GL")]
        GLEnum,
        [EnumMember(Value = "GM")]
        GMEnum,
        [EnumMember(Value = "GN")]
        GNEnum,
        [EnumMember(Value = "GP")]
        GPEnum,
        [EnumMember(Value = "GQ")]
        GQEnum,
        [EnumMember(Value = "GR")]
        GREnum,
        [EnumMember(Value = "GS")]
        GSEnum,
        [EnumMember(Value = "GT")]
        GTEnum,
        [EnumMember(Value = "GU")]
        GUEnum,
        [EnumMember(Value = "GW")]
        GWEnum,
        [EnumMember(Value = "GY")]
        GYEnum,
        [EnumMember(Value = "HK")]
        HKEnum,
        [EnumMember(Value = "HM")]
        HMEnum,
        [EnumMember(Value = "HN")]
        HNEnum,
        [EnumMember(Value = "HR")]
        HREnum,
        [EnumMember(Value = "HT")]
        HTEnum,
        [EnumMember(Value = "HU")]
        HUEnum,
        /// <summary>
        /// IDEnum and its wire value "ID" differ only by the suffix. Renaming a member leaves the
        /// JSON unchanged as long as its EnumMember value is kept.
        /// </summary>
        [EnumMember(Value = "ID")]
        IDEnum,
        [EnumMember(Value = "IE")]
        IEEnum,
        [EnumMember(Value = "IL")]
        ILEnum,
        [EnumMember(Value = "IM")]
        IMEnum,
        [EnumMember(Value = "IN")]
        INEnum,
        [EnumMember(Value = "IO")]
        IOEnum,
        [EnumMember(Value = "IQ")]
        IQEnum,
        [EnumMember(Value = "IS")]
        ISEnum,
        [EnumMember(Value = "IT")]
        ITEnum,
        [EnumMember(Value = "JE")]
        JEEnum,
        [EnumMember(Value = "JM")]
        JMEnum,
        [EnumMember(Value = "JO")]
        JOEnum,
        [EnumMember(Value = "JP")]
        JPEnum,
        [EnumMember(Value = "KE")]
        KEEnum,
        [EnumMember(Value = "KG")]
        KGEnum,
        [EnumMember(Value = "KH")]
        KHEnum,
        [EnumMember(Value = "KI")]
        KIEnum,
        [EnumMember(Value = "KM")]
        KMEnum,
        [EnumMember(Value = "KN")]
        KNEnum,
        [EnumMember(Value = "KR")]
        KREnum,
        [EnumMember(Value = "KW")]
        KWEnum,
        [EnumMember(Value = "KY")]
        KYEnum,
        [EnumMember(Value = "KZ")]
        KZEnum,
        [EnumMember(Value = "LA")]
        LAEnum,
        [EnumMember(Value = "LB")]
        LBEnum,
        [EnumMember(Value = "LC")]
        LCEnum,
        [EnumMember(Value = "LI")]
        LIEnum,
        [EnumMember(Value = "LK")]
        LKEnum,
        [EnumMember(Value = "LR")]
        LREnum,
        [EnumMember(Value = "LS")]
        LSEnum,
        [EnumMember(Value = "LT")]
        LTEnum,
        [EnumMember(Value = "LU")]
        LUEnum,
        [EnumMember(Value = "LV")]
        LVEnum,
        [EnumMember(Value = "LY")]
        LYEnum,
        [EnumMember(Value = "MA")]
        MAEnum,
        [EnumMember(Value = "MC")]
        MCEnum,
        [EnumMember(Value = "MD")]
        MDEnum,
        [EnumMember(Value = "ME")]
        MEEnum,
        [EnumMember(Value = "MF")]
        MFEnum,
        [EnumMember(Value = "MG")]
        MGEnum,
        [EnumMember(Value = "MH")]
        MHEnum,
        [EnumMember(Value = "MK")]
        MKEnum,
        [EnumMember(Value = "ML")]
        MLEnum,
        [EnumMember(Value = "MM")]
        MMEnum,
        /// <summary>
        /// Numbers rise with the alphabetical order of the codes, so comparing two members with
        /// &lt; or sorting them by value gives the same order as sorting their code strings. For
        /// example, MNEnum is 143 and MXEnum is 153.
        /// </summary>
        [EnumMember(Value = "MN")]
        MNEnum,
        [EnumMember(Value = "MO")]
        MOEnum,
        [EnumMember(Value = "MP")]
        MPEnum,
        [EnumMember(Value = "MQ")]
        MQEnum,
        [EnumMember(Value = "MR")]
        MREnum,
        [EnumMember(Value = "MS")]
        MSEnum,
        [EnumMember(Value = "MT")]
        MTEnum,
        [EnumMember(Value = "MU")]
        MUEnum,
        [EnumMember(Value = "MV")]
        MVEnum,
        [EnumMember(Value = "MW")]
        MWEnum,
        [EnumMember(Value = "MX")]
        MXEnum,
        [EnumMember(Value = "MY")]
        MYEnum,
        [EnumMember(Value = "MZ")]
        MZEnum,
        [EnumMember(Value = "NA")]
        NAEnum,
        [EnumMember(Value = "NC")]
        NCEnum,
        [EnumMember(Value = "NE")]
        NEEnum,
        [EnumMember(Value = "NF")]
        NFEnum,
        [EnumMember(Value = "NG")]
        NGEnum,
        [EnumMember(Value = "NI")]
        NIEnum,
        [EnumMember(Value = "NL")]
        NLEnum,
        [EnumMember(Value = "NO")]
        NOEnum,
        [EnumMember(Value = "NP")]
        NPEnum,
        [EnumMember(Value = "NR")]
        NREnum,
        [EnumMember(Value = "NU")]
        NUEnum,
        [EnumMember(Value = "NZ")]
        NZEnum,
        [EnumMember(Value = "OM")]
        OMEnum,
        [EnumMember(Value = "PA")]
        PAEnum,
        [EnumMember(Value = "PE")]
        PEEnum,
        [EnumMember(Value = "PF")]
        PFEnum,
        [EnumMember(Value = "PG")]
        PGEnum,
        [EnumMember(Value = "PH")]
        PHEnum,
        [EnumMember(Value = "PK")]
        PKEnum,
        [EnumMember(Value = "PL")]
        PLEnum,
        [EnumMember(Value = "PM")]
        PMEnum,
        [EnumMember(Value = "PN")]
        PNEnum,
        [EnumMember(Value = "PR")]
        PREnum,
        [EnumMember(Value = "PS")]
        PSEnum,
        [EnumMember(Value = "PT")]
        PTEnum,
        [EnumMember(Value = "PW")]
        PWEnum,
        [EnumMember(Value = "PY")]
        PYEnum,
        [EnumMember(Value = "QA")]
        QAEnum,
        [EnumMember(Value = "RE")]
        REEnum,
        [EnumMember(Value = "RO")]
        ROEnum,
        [EnumMember(Value = "RS")]
        RSEnum,
        [EnumMember(Value = "RU")]
        RUEnum,
        [EnumMember(Value = "RW")]
        RWEnum,
        [EnumMember(Value = "SA")]
        SAEnum,
        [EnumMember(Value = "SB")]
        SBEnum,
        [EnumMember(Value = "SC")]
        SCEnum,
        [EnumMember(Value = "SD")]
        SDEnum,
        [EnumMember(Value = "SE")]
        SEEnum,
        [EnumMember(Value = "SG")]
        SGEnum,
        [EnumMember(Value = "SH")]
        SHEnum,
        [EnumMember(Value = "SI")]
        SIEnum,
        [EnumMember(Value = "SJ")]
        SJEnum,
        [EnumMember(Value = "SK")]
        SKEnum,
        [EnumMember(Value = "SL")]
        SLEnum,
        [EnumMember(Value = "SM")]
        SMEnum,
        [EnumMember(Value = "SN")]
        SNEnum,
        [EnumMember(Value = "SO")]
        SOEnum,
        [EnumMember(Value = "SR")]
        SREnum,
        [EnumMember(Value = "SS")]
        SSEnum,
        [EnumMember(Value = "ST")]
        STEnum,
        [EnumMember(Value = "SV")]
        SVEnum,
        [EnumMember(Value = "SX")]
        SXEnum,
        [EnumMember(Value = "SZ")]
        SZEnum,
        [EnumMember(Value = "TC")]
        TCEnum,
        [EnumMember(Value = "TD")]
        TDEnum,
        [EnumMember(Value = "TF")]
        TFEnum,
        [EnumMember(Value = "TG")]
        TGEnum,
        [EnumMember(Value = "TH")]
        THEnum,
        [EnumMember(Value = "TJ")]
        TJEnum,
        [EnumMember(Value = "TK")]
        TKEnum,
        [EnumMember(Value = "TL")]
        TLEnum,
        [EnumMember(Value = "TM")]
        TMEnum,
        [EnumMember(Value = "TN")]
        TNEnum,
        [EnumMember(Value = "TO")]
        TOEnum,
        [EnumMember(Value = "TR")]
        TREnum,
        [EnumMember(Value = "TT")]
        TTEnum,
        [EnumMember(Value = "TV")]
        TVEnum,
        [EnumMember(Value = "TW")]
        TWEnum,
        [EnumMember(Value = "TZ")]
        TZEnum,
        [EnumMember(Value = "UA")]
        UAEnum,
        [EnumMember(Value = "UG")]
        UGEnum,
        [EnumMember(Value = "UM")]
        UMEnum,
        /// <summary>
        /// USEnum has value 228. By default, StringEnumConverter also accepts a JSON integer when
        /// reading, so an incoming 228 deserializes to USEnum even though output is always the
        /// string "US".
        /// </summary>
        [EnumMember(Value = "US")]
        USEnum,
        [EnumMember(Value = "UY")]
        UYEnum,
        [EnumMember(Value = "UZ")]
        UZEnum,
        [EnumMember(Value = "VA")]
        VAEnum,
        [EnumMember(Value = "VC")]
        VCEnum,
        [EnumMember(Value = "VE")]
        VEEnum,
        [EnumMember(Value = "VG")]
        VGEnum,
        [EnumMember(Value = "VI")]
        VIEnum,
        [EnumMember(Value = "VN")]
        VNEnum,
        [EnumMember(Value = "VU")]
        VUEnum,
        [EnumMember(Value = "WF")]
        WFEnum,
        [EnumMember(Value = "WS")]
        WSEnum,
        [EnumMember(Value = "YE")]
        YEEnum,
        [EnumMember(Value = "YT")]
        YTEnum,
        [EnumMember(Value = "ZA")]
        ZAEnum,
        [EnumMember(Value = "ZM")]
        ZMEnum,
        /// <summary>
        /// ZWEnum is last, with value 244, which gives 245 members in all. Members appended after
        /// it take 245 onward without shifting any existing value. A number outside 0 to 244 can
        /// still be cast to CountryCode, but Enum.IsDefined returns false for it and there is no
        /// EnumMember text for it.
        /// </summary>
        [EnumMember(Value = "ZW")]
        ZWEnum
    }
}

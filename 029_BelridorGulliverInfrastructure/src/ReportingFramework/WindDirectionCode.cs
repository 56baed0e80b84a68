/*
 * Names the sixteen compass points plus Unknown and CLM as a data-contract enum, each tagged with
 * a display-text key. Values follow position: Unknown is 0, N is 1, the points run clockwise to
 * NNW at 16, and CLM is 17.
 */
using System.Runtime.Serialization;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.ReportingFramework
{
    /// <summary>
    /// The contract name is pinned, so renaming the C# type would not change the serialized type
    /// name.
    /// </summary>
    [DataContract(Name = "WindDirectionCode")]
    public enum WindDirectionCode
    {
        /// <summary>
        /// Every member carries EnumMember without a Value, so DataContractSerializer writes the
        /// member name; renaming a member changes the serialized text, while reordering changes
        /// only the numeric value.
        /// </summary>
        [I18NInformation(I18NResourceDefine.WindDirection_Unknown_10100)]
        [EnumMember]
        Unknown,
        /// <summary>
        /// N through NNW appear in clockwise order, so the numeric gap between two points counts
        /// sixteenth-turns: E (5) minus N (1) is 4, a quarter turn.
        /// </summary>
        [I18NInformation(I18NResourceDefine.WindDirection_N_10098)]
        [EnumMember]
        N,
        [I18NInformation(I18NResourceDefine.WindDirection_NNE_10101)]
        [EnumMember]
        NNE,
        [I18NInformation(I18NResourceDefine.WindDirection_NE_10102)]
        [EnumMember]
        NE,
        [I18NInformation(I18NResourceDefine.WindDirection_ENE_10103)]
        [EnumMember]
        ENE,
        [I18NInformation(I18NResourceDefine.WindDirection_E_10104)]
        [EnumMember]
        E,
        [I18NInformation(I18NResourceDefine.WindDirection_ESE_10105)]
        [EnumMember]
        ESE,
        [I18NInformation(I18NResourceDefine.WindDirection_SE_10106)]
        [EnumMember]
        SE,
        [I18NInformation(I18NResourceDefine.WindDirection_SSE_10107)]
        [EnumMember]
        SSE,
        [I18NInformation(I18NResourceDefine.WindDirection_S_10108)]
        [EnumMember]
        S,
        [I18NInformation(I18NResourceDefine.WindDirection_SSW_10109)]
        [EnumMember]
        SSW,
        [I18NInformation(I18NResourceDefine.WindDirection_SW_10110)]
        [EnumMember]
        SW,
        [I18NInformation(I18NResourceDefine.WindDirection_WSW_10111)]
        [EnumMember]
        WSW,
        [I18NInformation(I18NResourceDefine.WindDirection_W_10112)]
        [EnumMember]
        W,
        [I18NInformation(I18NResourceDefine.WindDirection_WNW_10113)]
        [EnumMember]
        WNW,
        [I18NInformation(I18NResourceDefine.WindDirection_NW_10114)]
        [EnumMember]
        NW,
        [I18NInformation(I18NResourceDefine.WindDirection_NNW_10115)]
        [EnumMember]
        NNW,
        /// <summary>
        /// CLM follows NNW at 17, outside the sixteen compass values 1 to 16.
        /// </summary>
        [I18NInformation(I18NResourceDefine.WindDirection_CLM_10116)]
        [EnumMember]
        CLM
    }


}

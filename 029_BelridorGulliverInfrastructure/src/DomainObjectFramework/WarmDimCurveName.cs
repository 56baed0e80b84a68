/*
 * Lists the named warm-dim curves and tags each one through I18NInformation with the resource for
 * its display text. The integer values are explicit, so stored numbers keep their meaning even if
 * members are reordered.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
    public enum WarmDimCurveName
    {
        /// <summary>
        /// Zero is the enum's default, so an unset field reads as Unknown.
        /// </summary>
        [I18NInformation(ResourceIndex.UnknownString)]
        Unknown = 0,

        //----Warm Dim Curve Names---//
        // Oblania Default value is what
        // set on Oblania
        [I18NInformation(ResourceIndex.CurveNameDefault)]
        OblaniaDefault = 1,

        [I18NInformation(ResourceIndex.Finire2700String)]
        Finire2700 = 2,

        [I18NInformation(ResourceIndex.Finire3000String)]
        Finire3000 = 3,

        [I18NInformation(ResourceIndex.GenericDaylightString)]
        GenericDaylight = 4,

        [I18NInformation(ResourceIndex.ModifiedHalogenString)]
        ModifiedHalogen = 5,

        /// <summary>
        /// Values 6 to 9 name their text with literal resource key strings instead of ResourceIndex
        /// members.
        /// </summary>
        [I18NInformation("program.warmDim.curveName.cool1800KTo3000K")]
        Cool1800KTo3000K = 6,

        [I18NInformation("program.warmDim.curveName.warm1800KTo3000K")]
        Warm1800KTo3000K = 7,

        [I18NInformation("program.warmDim.curveName.cool1400KTo3000K")]
        Cool1400KTo3000K = 8,

        [I18NInformation("program.warmDim.curveName.warm1400KTo3000K")]
        Warm1400KTo3000K = 9,

        // The four curves below are named by WarmDimCurveNameExtensions (they share the
        // Cpi_Tempest_40T12 flag) but were not declared; they take the next numbers.
        [I18NInformation("program.warmDim.curveName.cinema2000")]
        Cinema2000 = 10,

        [I18NInformation("program.warmDim.curveName.er40")]
        ER40 = 11,

        [I18NInformation("program.warmDim.curveName.ge40W")]
        GE40W = 12,

        [I18NInformation("program.warmDim.curveName.tempest40T12")]
        Tempest40T12 = 13,
    }
}

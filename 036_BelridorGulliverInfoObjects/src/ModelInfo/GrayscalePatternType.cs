/*
 * Enumerates fill patterns for gray shading in line art: None, basic line and grid hatches, a run
 * of percentage densities, then named textures.
 */
#region Using Directives
using System.Collections.Concurrent;
using System.Xml.Serialization;

using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
#endregion

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
  /// <summary>
  /// The enum is stored as uint. Members take implicit values from 0, so None is 0, Percent05 is 7
  /// and SolidDiamond is 53.
  /// </summary>
  public enum GrayscalePatternType : uint
  {
    None,
    Horizontal,
    Vertical,
    ForwardDiagonal,
    BackwardDiagonal,
    LargeGrid,
    DiagonalCross,
    /// <summary>
    /// The Percent members run from 7 (Percent05) to 18 (Percent90) in ascending density. Inserting
    /// or reordering any member changes the value of every member after it.
    /// </summary>
    Percent05,
    Percent10,
    Percent20,
    Percent25,
    Percent30,
    Percent40,
    Percent50,
    Percent60,
    Percent70,
    Percent75,
    Percent80,
    Percent90,
    LightDownwardDiagonal,
    LightUpwardDiagonal,
    DarkDownwardDiagonal,
    DarkUpwardDiagonal,
    WideDownwardDiagonal,
    WideUpwardDiagonal,
    LightVertical,
    LightHorizontal,
    NarrowVertical,
    NarrowHorizontal,
    DarkVertical,
    DarkHorizontal,
    DashedDownwardDiagonal,
    DashedUpwardDiagonal,
    DashedHorizontal,
    DashedVertical,
    SmallConfetti,
    LargeConfetti,
    ZigZag,
    Wave,
    DiagonalBrick,
    HorizontalBrick,
    Weave,
    Plaid,
    Divot,
    DottedGrid,
    DottedDiamond,
    Shingle,
    Trellis,
    Sphere,
    SmallGrid,
    SmallCheckerboard,
    LargeCheckerboard,
    OutlinedDiamond,
    SolidDiamond,
    // named by 020 (the floor plan), written here; numbers not in the first commit
    Solid = 54,
  }
}

/*
 * Flags describing how a height value is handled. ShowWarning (1) and Draw (2) are separate bits,
 * so both together give 3, and None is 0.
 */
#region Using Directives Region

using System;
using System.Collections.Concurrent;
using System.Drawing;

using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

#endregion

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
  [Flags]
  public enum HeightBehavior
  {
    None = 0,
    ShowWarning = 1,
    Draw = 2,
    // named by 020 (the floor plan), written here; numbers not in the first commit
    IncreaseCoverage = 4,
  }
}

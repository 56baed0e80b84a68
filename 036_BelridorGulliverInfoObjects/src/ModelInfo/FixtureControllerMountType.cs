/*
 * Lists where a fixture controller is mounted, Internal or External, each tagged with
 * I18NInformation resource identifiers.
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
  /// <summary>
  /// Fixture Mount Type
  /// </summary>
  public enum FixtureControllerMountType
  {
    [I18NInformation(ResId.OP, ResId.NEW_CONTROLLER_INTERNAL)]
    Internal = 0,
    /// <summary>
    /// External takes the implicit value 1 after Internal's explicit 0, so inserting a member
    /// between them would renumber it.
    /// </summary>
    [I18NInformation(ResId.OP, ResId.NEW_CONTROLLER_EXTERNAL)]
    External,
    // members named by 007, written here; numbers not in the first commit
    Remote = 2,
    Standard = 3,
    None = 4,
    Integrated = 5,
    Wired = 6,
    // named by 020 (the floor plan), written here; numbers not in the first commit
    ExternalToFixture = 7,
  }
}

/*
 * Ballast kinds as flags; Ecosystem_Dali is 3, the OR of EcoSystem and Dali.
 */
using System;

namespace Belridor.Gulliver.InfoObjects.ModelInfo;

[Flags]
public enum SmartLoadBallast
{
    None = 0,
    EcoSystem = 1,
    Dali = 2,
    Ecosystem_Dali = 3,
    // members named by 007, written here; numbers not in the first commit
    NotRequired = 4
}

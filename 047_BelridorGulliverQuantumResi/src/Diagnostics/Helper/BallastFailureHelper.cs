/*
 * Turns a ballast level reading into a failure description. A few reserved level values each map
 * to the localized text of one BallastFailureType member, and every other value yields an empty
 * string.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using Belridor.Gulliver.QuantumResi.Diagnostics.Enums;

namespace Belridor.Gulliver.QuantumResi.Diagnostics.Helper
{
    internal static class BallastFailureHelper
    {
        internal static string GetBallastFailure(UInt16 level)
        {
            var ballastFailure = String.Empty;
            // Ordinary level readings match no case and leave the empty string, the same result
            // that 65532 returns below.
            switch (level)
            {
                case 65531:
                    ballastFailure =
                        BelridorEnum.GetValueString(BallastFailureType.Overtemp);
                    break;
                case 65530:
                    ballastFailure =
                        BelridorEnum.GetValueString(BallastFailureType.ResetCode);
                    break;
                case 65533:
                    ballastFailure =
                        BelridorEnum.GetValueString(BallastFailureType.BackendFailure);
                    break;
                case 65508:
                    ballastFailure =
                        BelridorEnum.GetValueString(BallastFailureType.AutoReplaced);
                    break;

                case 65507:
                    ballastFailure =
                        BelridorEnum.GetValueString(BallastFailureType.DBIMissing);
                    break;
                case 65506:
                    ballastFailure =
                        BelridorEnum.GetValueString(BallastFailureType.BallastMissing);
                    break;
                // This code is listed, but it returns the same empty string as a level that is not
                // listed at all.
                case 65532:
                    break;
            }

            return ballastFailure;
        }
    }
}

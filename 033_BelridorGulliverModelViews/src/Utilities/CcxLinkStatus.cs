/*
 * Turns a link's numeric noise reading and four health ratings into localized display texts. The
 * noise value and the strength rating are each converted directly; each becomes an "unknown" text
 * when it is absent. The troubleshooting text works differently: the four ratings are combined
 * into one tuple, and that tuple is looked up in a fixed table. Any combination the table does not
 * list falls back to the same "unknown" text. The caller sets the properties first; every getter
 * reads them at call time and keeps no other state.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Services.Core.LAPFramework.RequestResponseParameters.CCX;

namespace Belridor.Gulliver.ModelViews.Utilities
{
    /// <summary>
    /// Plain holder of the most recently reported link readings; nothing validates the properties
    /// or keeps them consistent with one another, so any mix of null and set values can reach the
    /// getters.
    /// </summary>
    public class CcxLinkStatus
    {
        /// <summary>
        /// Raw numeric reading, shown as a number rather than rated; its health rating is held
        /// separately in NoiseFloorStatus and the two are never cross-checked.
        /// </summary>
        public int? NoiseFloor { get; set; }
        public CcxLinkHealthStatus? NoiseFloorStatus { get; set; }
        public CcxLinkHealthStatus? ReturnPathStatus { get; set; }
        public CcxLinkHealthStatus? ConnectivityStatus { get; set; }
        /// <summary>
        /// Used both for the strength text and as the fourth part of the resolution key, so
        /// changing it affects both getters.
        /// </summary>
        public CcxLinkHealthStatus? CcxStrength { get; set; }

        public string GetNoiseFloorDisplayText()
        {
            // A null reading yields the localized "unknown" string; otherwise the number is
            // formatted with int.ToString, so a value of -90 is shown as "-90" with no unit added.
            return NoiseFloor?.ToString()
                   ?? BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ELEMENT_48976);
        }

        public string GetStrengthDisplayText()
        {
            // Each enum value gets its own string; null, and any value other than the four listed,
            // falls to the discard arm and shows the same "unknown" text used by the other
            // getters.
            return CcxStrength switch
            {
                CcxLinkHealthStatus.Good => BelridorI18NReader.GetReader().GetInstance()
                    .GetString(I18NStringKey.ELEMENT_38994),
                CcxLinkHealthStatus.Okay => BelridorI18NReader.GetReader().GetInstance()
                    .GetString(I18NStringKey.ELEMENT_24945),
                CcxLinkHealthStatus.Poor => BelridorI18NReader.GetReader().GetInstance()
                    .GetString(I18NStringKey.ELEMENT_38993),
                CcxLinkHealthStatus.Offline => BelridorI18NReader.GetReader().GetInstance()
                    .GetString(I18NStringKey.ELEMENT_3202),
                _ => BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ELEMENT_48976),
            };
        }

        /// <summary>
        /// Keyed by the four ratings in the order noise floor, connectivity, return path, strength,
        /// which differs from the order the properties are declared in. GetResolutionDisplayText
        /// must build its key in this same order. Each component may be null, but no row contains a
        /// null, so any missing rating always misses. The texts are fetched once, when the class's
        /// static fields are initialized, and stored; the getters above fetch theirs on every call.
        /// The collection initializer adds each row with Add, so repeating a key would throw while
        /// the type initializes, and every use of the class would then fail.
        /// </summary>
        private static readonly Dictionary<(CcxLinkHealthStatus? noiseFloor, CcxLinkHealthStatus? connectivity,
                CcxLinkHealthStatus? returnPath, CcxLinkHealthStatus? ccxStrength), string>
            resolutionMap = new()
            {
                {
                    (CcxLinkHealthStatus.Good, CcxLinkHealthStatus.Good, CcxLinkHealthStatus.Good,
                            CcxLinkHealthStatus.Good),
                        BelridorI18NReader.GetReader().GetInstance()
                            .GetString(I18NStringKey.RESOLUTION_0_2233882048_LUTRONGULLIVERSIDEA)
                },
                {
                    (CcxLinkHealthStatus.Good, CcxLinkHealthStatus.Good, CcxLinkHealthStatus.Okay,
                            CcxLinkHealthStatus.Okay),
                        BelridorI18NReader.GetReader().GetInstance()
                            .GetString(I18NStringKey.RESOLUTION_0_3327649590_LUTRONGULLIVERSIDEA)
                },
                {
                    (CcxLinkHealthStatus.Good, CcxLinkHealthStatus.Good, CcxLinkHealthStatus.Poor,
                            CcxLinkHealthStatus.Okay),
                        BelridorI18NReader.GetReader().GetInstance()
                            .GetString(I18NStringKey.RESOLUTION_0_3327649590_LUTRONGULLIVERSIDEA)
                },
                {
                    (CcxLinkHealthStatus.Good, CcxLinkHealthStatus.Okay, CcxLinkHealthStatus.Good,
                            CcxLinkHealthStatus.Okay),
                        BelridorI18NReader.GetReader().GetInstance()
                            .GetString(I18NStringKey.RESOLUTION_0_451921621_LUTRONGULLIVERSIDEA)
                },
                {
                    (CcxLinkHealthStatus.Good, CcxLinkHealthStatus.Okay, CcxLinkHealthStatus.Okay,
                            CcxLinkHealthStatus.Okay),
                        BelridorI18NReader.GetReader().GetInstance()
                            .GetString(I18NStringKey.RESOLUTION_0_451921621_LUTRONGULLIVERSIDEA)
                },
                {
                    (CcxLinkHealthStatus.Good, CcxLinkHealthStatus.Okay, CcxLinkHealthStatus.Poor,
                            CcxLinkHealthStatus.Okay),
                        BelridorI18NReader.GetReader().GetInstance()
                            .GetString(I18NStringKey.RESOLUTION_0_185455651_LUTRONGULLIVERSIDEA)
                },
                {
                    (CcxLinkHealthStatus.Good, CcxLinkHealthStatus.Poor, CcxLinkHealthStatus.Good,
                            CcxLinkHealthStatus.Poor),
                        BelridorI18NReader.GetReader().GetInstance()
                            .GetString(I18NStringKey.RESOLUTION_0_2506999758_LUTRONGULLIVERSIDEA)
                },
                {
                    (CcxLinkHealthStatus.Good, CcxLinkHealthStatus.Poor, CcxLinkHealthStatus.Okay,
                            CcxLinkHealthStatus.Poor),
                        BelridorI18NReader.GetReader().GetInstance()
                            .GetString(I18NStringKey.RESOLUTION_0_2506999758_LUTRONGULLIVERSIDEA)
                },
                {
                    (CcxLinkHealthStatus.Good, CcxLinkHealthStatus.Poor, CcxLinkHealthStatus.Poor,
                            CcxLinkHealthStatus.Poor),
                        BelridorI18NReader.GetReader().GetInstance()
                            .GetString(I18NStringKey.RESOLUTION_0_2506999758_LUTRONGULLIVERSIDEA)
                },
                {
                    (CcxLinkHealthStatus.Okay, CcxLinkHealthStatus.Good, CcxLinkHealthStatus.Good,
                            CcxLinkHealthStatus.Okay),
                        BelridorI18NReader.GetReader().GetInstance()
                            .GetString(I18NStringKey.RESOLUTION_0_2905427999_LUTRONGULLIVERSIDEA)
                },
                {
                    (CcxLinkHealthStatus.Okay, CcxLinkHealthStatus.Good, CcxLinkHealthStatus.Okay,
                            CcxLinkHealthStatus.Okay),
                        BelridorI18NReader.GetReader().GetInstance()
                            .GetString(I18NStringKey.RESOLUTION_0_3327649590_LUTRONGULLIVERSIDEA)
                },
                {
                    (CcxLinkHealthStatus.Okay, CcxLinkHealthStatus.Good, CcxLinkHealthStatus.Poor,
                            CcxLinkHealthStatus.Poor),
                        BelridorI18NReader.GetReader().GetInstance()
                            .GetString(I18NStringKey.RESOLUTION_0_185455651_LUTRONGULLIVERSIDEA)
                },
                {
                    (CcxLinkHealthStatus.Okay, CcxLinkHealthStatus.Okay, CcxLinkHealthStatus.Good,
                            CcxLinkHealthStatus.Okay),
                        BelridorI18NReader.GetReader().GetInstance()
                            .GetString(I18NStringKey.RESOLUTION_0_3609663435_LUTRONGULLIVERSIDEA)
                },
                {
                    (CcxLinkHealthStatus.Okay, CcxLinkHealthStatus.Okay, CcxLinkHealthStatus.Okay,
                            CcxLinkHealthStatus.Okay),
                        BelridorI18NReader.GetReader().GetInstance()
                            .GetString(I18NStringKey.RESOLUTION_0_3609663435_LUTRONGULLIVERSIDEA)
                },
                {
                    (CcxLinkHealthStatus.Okay, CcxLinkHealthStatus.Okay, CcxLinkHealthStatus.Poor,
                            CcxLinkHealthStatus.Poor),
                        BelridorI18NReader.GetReader().GetInstance()
                            .GetString(I18NStringKey.RESOLUTION_0_427648419_LUTRONGULLIVERSIDEA)
                },
                {
                    (CcxLinkHealthStatus.Okay, CcxLinkHealthStatus.Poor, CcxLinkHealthStatus.Good,
                            CcxLinkHealthStatus.Poor),
                        BelridorI18NReader.GetReader().GetInstance()
                            .GetString(I18NStringKey.RESOLUTION_0_427648419_LUTRONGULLIVERSIDEA)
                },
                {
                    (CcxLinkHealthStatus.Okay, CcxLinkHealthStatus.Poor, CcxLinkHealthStatus.Okay,
                            CcxLinkHealthStatus.Poor),
                        BelridorI18NReader.GetReader().GetInstance()
                            .GetString(I18NStringKey.RESOLUTION_0_427648419_LUTRONGULLIVERSIDEA)
                },
                {
                    (CcxLinkHealthStatus.Okay, CcxLinkHealthStatus.Poor, CcxLinkHealthStatus.Poor,
                            CcxLinkHealthStatus.Poor),
                        BelridorI18NReader.GetReader().GetInstance()
                            .GetString(I18NStringKey.RESOLUTION_0_427648419_LUTRONGULLIVERSIDEA)
                },
                {
                    (CcxLinkHealthStatus.Poor, CcxLinkHealthStatus.Good, CcxLinkHealthStatus.Good,
                            CcxLinkHealthStatus.Okay),
                        BelridorI18NReader.GetReader().GetInstance()
                            .GetString(I18NStringKey.RESOLUTION_0_853206086_LUTRONGULLIVERSIDEA)
                },
                {
                    (CcxLinkHealthStatus.Poor, CcxLinkHealthStatus.Good, CcxLinkHealthStatus.Okay,
                            CcxLinkHealthStatus.Okay),
                        BelridorI18NReader.GetReader().GetInstance()
                            .GetString(I18NStringKey.RESOLUTION_0_853206086_LUTRONGULLIVERSIDEA)
                },
                {
                    (CcxLinkHealthStatus.Poor, CcxLinkHealthStatus.Good, CcxLinkHealthStatus.Poor,
                            CcxLinkHealthStatus.Poor),
                        BelridorI18NReader.GetReader().GetInstance()
                            .GetString(I18NStringKey.RESOLUTION_0_853206086_LUTRONGULLIVERSIDEA)
                },
                {
                    (CcxLinkHealthStatus.Poor, CcxLinkHealthStatus.Okay, CcxLinkHealthStatus.Good,
                            CcxLinkHealthStatus.Okay),
                        BelridorI18NReader.GetReader().GetInstance()
                            .GetString(I18NStringKey.RESOLUTION_0_853206086_LUTRONGULLIVERSIDEA)
                },
                {
                    (CcxLinkHealthStatus.Poor, CcxLinkHealthStatus.Okay, CcxLinkHealthStatus.Okay,
                            CcxLinkHealthStatus.Okay),
                        BelridorI18NReader.GetReader().GetInstance()
                            .GetString(I18NStringKey.RESOLUTION_0_853206086_LUTRONGULLIVERSIDEA)
                },
                {
                    (CcxLinkHealthStatus.Poor, CcxLinkHealthStatus.Okay, CcxLinkHealthStatus.Poor,
                            CcxLinkHealthStatus.Poor),
                        BelridorI18NReader.GetReader().GetInstance()
                            .GetString(I18NStringKey.RESOLUTION_0_853206086_LUTRONGULLIVERSIDEA)
                },
                {
                    (CcxLinkHealthStatus.Poor, CcxLinkHealthStatus.Poor, CcxLinkHealthStatus.Good,
                            CcxLinkHealthStatus.Poor),
                        BelridorI18NReader.GetReader().GetInstance()
                            .GetString(I18NStringKey.RESOLUTION_0_853206086_LUTRONGULLIVERSIDEA)
                },
                {
                    (CcxLinkHealthStatus.Poor, CcxLinkHealthStatus.Poor, CcxLinkHealthStatus.Okay,
                            CcxLinkHealthStatus.Poor),
                        BelridorI18NReader.GetReader().GetInstance()
                            .GetString(I18NStringKey.RESOLUTION_0_853206086_LUTRONGULLIVERSIDEA)
                },
                {
                    (CcxLinkHealthStatus.Poor, CcxLinkHealthStatus.Poor, CcxLinkHealthStatus.Poor,
                            CcxLinkHealthStatus.Poor),
                        BelridorI18NReader.GetReader().GetInstance()
                            .GetString(I18NStringKey.RESOLUTION_0_853206086_LUTRONGULLIVERSIDEA)
                },
                {
                    (CcxLinkHealthStatus.Offline, CcxLinkHealthStatus.Offline, CcxLinkHealthStatus.Offline,
                            CcxLinkHealthStatus.Offline),
                        BelridorI18NReader.GetReader().GetInstance()
                            .GetString(I18NStringKey.Resolution_Unresolved_BelridorGulliverSIDEA)
                },
            };

        /// <summary>
        /// Reads the four rating properties at call time and returns the single matching table
        /// text, so the result changes whenever any rating is changed between calls.
        /// </summary>
        public string GetResolutionDisplayText()
        {
            (CcxLinkHealthStatus?, CcxLinkHealthStatus?, CcxLinkHealthStatus?, CcxLinkHealthStatus?) key =
            (
                NoiseFloorStatus,
                ConnectivityStatus,
                ReturnPathStatus,
                CcxStrength
            );

            // The lookup is exact on all four parts; there is no partial or nearest match. For
            // example, (Fair, Fair, Weak, Weak) returns its listed text, while (Fair, Fair, Weak,
            // Fair) returns nothing here.
            if (resolutionMap.TryGetValue(key, out var result))
                return result;

            // Reached when any rating is null, when Down is mixed with other ratings, or when the
            // strength part differs from the one listed for that row. The same "unknown" key is
            // used by the noise and strength getters.
            return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ELEMENT_48976);
        }
    }
}

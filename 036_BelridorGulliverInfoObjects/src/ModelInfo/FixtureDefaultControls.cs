/*
 * Defines the fixed set of default dimming control options. Besides its id, code and families,
 * each option carries a list of controller model info ids, which ties a controller model to the
 * control it uses by default. The public lookups work like those of the other dimension types:
 * Values copies the instances supplied by TypeSafeEnum.GetValues, GetValues filters by family, and
 * FromCode and FromID search the copy. The internal FromModelInfoID follows the model-id link the
 * other way. Only None and the three entries ALC, ALOS and ALVS list model ids, and FiftyOne, HS,
 * HD and EC have no families, so a family query never returns them.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Enum of Dimming controller list.
    /// </summary>
    [I18NName(0x34)]
    public class FixtureDefaultControls : FixtureDimension
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FixtureDefaultControls" /> class.
        /// </summary>
        /// <param name="id">Id of dimming controller.</param>
        /// <param name="code">Code of dimming controller.</param>
        /// <param name="controllerModelInfoIds">Model Ids of Controller.</param>
        /// <param name="fixtureFamilies">Fixture Families of dimming controller.</param>
        private FixtureDefaultControls(int id, string code, List<UInt32> controllerModelInfoIds, params FixtureFamily[] fixtureFamilies) : base(id, code, fixtureFamilies)
        {
            // The list reference is stored as given, without a copy. Each static entry passes a
            // list of its own, so no two options share one.
            this.controllerModelInfoIds = controllerModelInfoIds;
        }

        /// <summary>
        /// Gets the values.
        /// </summary>
        /// <value>
        /// The values.
        /// </value>
        public static FixtureDefaultControls[] Values
        {
            // The getter does not cache; it reads TypeSafeEnum each time.
            get
            {
                // Returns a new array on every get, and FromCode, FromID and FromModelInfoID all
                // rebuild it on each call.
                return TypeSafeEnum.GetValues<FixtureDefaultControls>().ToArray();
            }
        }

        /// <summary>
        /// Gets the controller model information ids.
        /// </summary>
        /// <value>
        /// The controller model information ids.
        /// </value>
        internal List<uint> ControllerModelInfoIds
        {
            // Hands out the stored list itself, so internal code that adds or removes ids changes
            // what FromModelInfoID matches for every later caller.
            get { return this.controllerModelInfoIds; }
        }

        /// <summary>
        /// Returns the all the values specific to the family.
        /// </summary>
        /// <param name="family">The family.</param>
        /// <returns>Returns concerned data set</returns>
        public static FixtureDefaultControls[] GetValues(FixtureFamily family)
        {
            // For example, TRI gives None, ALC, ALOS and ALVS, Stairwell gives only EightyTwo,
            // Cree gives only EnabledToFivePercent, and LinearRecessed gives FivePercent,
            // OnePercent and OnePercentSF.
            return TypeSafeEnum.GetValues<FixtureDefaultControls>().Where(p => p.DimensionFamily.Contains(family)).ToArray();
        }

        /// <summary>
        /// Fixture Controller type from code.
        /// </summary>
        /// <param name="code"> Code of the controller </param>
        /// <returns>Returns Fixture ControllerType</returns>
        public static FixtureDefaultControls FromCode(string code)
        {
            // Codes must match as stored: "ALC" gives ALC, "1%" gives OnePercent, and the long
            // OnePercentSF code must be passed in full. Unknown codes give null; duplicate codes
            // would make SingleOrDefault throw.
            return FixtureDefaultControls.Values.SingleOrDefault(p => p.Code.Equals(code));
        }

        /// <summary>
        /// Gets value from Id.
        /// </summary>
        /// <param name="id">Id of Fixture.</param>
        /// <returns>Fixture us based on Id.</returns>
        public static FixtureDefaultControls FromID(int id)
        {
            // Ids run 0 to 12 in declaration order, so FromID(0) gives None and FromID(10) gives
            // ALC.
            return FixtureDefaultControls.Values.SingleOrDefault(p => p.ID.Equals(id));
        }

        /// <summary>
        /// Gets the dimension type.
        /// </summary>
        /// <returns>FixtureDimensionType.Controls</returns>
        public override FixtureDimensionType GetDimensionType()
        {
            // Identifies this option as a dimming control for code that holds a FixtureDimension.
            return FixtureDimensionType.Controls;
        }

        /// <summary>
        /// Gets the value from model info id
        /// </summary>
        static internal FixtureDefaultControls FromModelInfoID(uint modelInfoID)
        {
            // Single throws InvalidOperationException when no option lists the id, or when more
            // than one does, so callers must pass a known model id. For example, 4476 gives ALC,
            // 4173 gives ALVS and 0 gives None. Options with empty lists never match.
            return FixtureDefaultControls.Values.Single(v => v.ControllerModelInfoIds.Contains(modelInfoID));
        }

        #region Standalone Fixture Type Addition.

        /// <summary>
        /// None control.
        /// </summary>
        [I18NInformation(0xC0)]
        public static FixtureDefaultControls None = new FixtureDefaultControls(0, "XX", new List<uint>{0}, FixtureFamily.TRI, FixtureFamily.SLI, FixtureFamily.LPEC, FixtureFamily.ASC, FixtureFamily.LPASC);

        /// <summary>
        /// FiftyOne control.
        /// </summary>
        [I18NInformation(0x5251)]
        public static FixtureDefaultControls FiftyOne = new FixtureDefaultControls(1, "51", new List<uint> {}, new FixtureFamily[0]);

        /// <summary>
        /// EightyTwo control.
        /// </summary>
        [I18NInformation(0x5252)]
        public static FixtureDefaultControls EightyTwo = new FixtureDefaultControls(2, "82", new List<uint>(), FixtureFamily.Stairwell);

        /// <summary>
        /// EnabledToFivePercent control.
        /// </summary>
        [I18NInformation(0x5280)]
        public static FixtureDefaultControls EnabledToFivePercent = new FixtureDefaultControls(3, "LES", new List<uint>(), FixtureFamily.Cree);

        /// <summary>
        /// High Step control.
        /// </summary>
        [I18NInformation(0x5316)]
        public static FixtureDefaultControls HS = new FixtureDefaultControls(4, "HS", new List<uint>(), new FixtureFamily[0]);

        /// <summary>
        /// High Dimming control.
        /// </summary>
        [I18NInformation(0x5317)]
        public static FixtureDefaultControls HD = new FixtureDefaultControls(5, "HD", new List<uint>(), new FixtureFamily[0]);

        /// <summary>
        /// Eco control.
        /// </summary>
        [I18NInformation(0x5318)]
        public static FixtureDefaultControls EC = new FixtureDefaultControls(6, "EC", new List<uint>(), new FixtureFamily[0]);

        /// <summary>
        /// FivePercent control.
        /// </summary>
        [I18NInformation(0x2539)]
        public static FixtureDefaultControls FivePercent = new FixtureDefaultControls(7, "5%", new List<uint> {}, FixtureFamily.LinearRecessed, FixtureFamily.VideoTeleconference);

        /// <summary>
        /// OnePercent control.
        /// </summary>
        [I18NInformation(0x2537)]
        public static FixtureDefaultControls OnePercent = new FixtureDefaultControls(8, "1%", new List<uint> {}, FixtureFamily.LinearRecessed, FixtureFamily.VideoTeleconference);

        /// <summary>
        /// OnePercentSF control.
        /// </summary>
        [I18NInformation(0x70B8)]
        public static FixtureDefaultControls OnePercentSF = new FixtureDefaultControls(9, "1% with Soft-on, Fade-to-Black", new List<uint> { }, FixtureFamily.LinearRecessed);

        /// <summary>
        /// Ansi Low Cutoff control.
        /// </summary>
        [I18NInformation(0x7431)]
        public static FixtureDefaultControls ALC = new FixtureDefaultControls(10, "ALC", new List<uint> { 4476, 4168, 4531, 4534 }, FixtureFamily.TRI, FixtureFamily.SLI, FixtureFamily.LPEC, FixtureFamily.ASC, FixtureFamily.LPASC);

        /// <summary>
        /// Ansi Low Output Step control.
        /// </summary>
        [I18NInformation(0x7432)]
        public static FixtureDefaultControls ALOS = new FixtureDefaultControls(11, "ALOS", new List<uint> { 4477, 4169, 4532, 4535 }, FixtureFamily.TRI, FixtureFamily.SLI, FixtureFamily.LPEC, FixtureFamily.ASC, FixtureFamily.LPASC);

        /// <summary>
        /// Ansi Low Variable step control.
        /// </summary>
        [I18NInformation(0x7433)]
        public static FixtureDefaultControls ALVS = new FixtureDefaultControls(12, "ALVS", new List<uint> { 4478, 4170, 4533, 4536, 4173 }, FixtureFamily.TRI, FixtureFamily.SLI, FixtureFamily.LPEC, FixtureFamily.ASC, FixtureFamily.LPASC);
        #endregion

        #region Variables
        /// <summary>
        /// Assigned only in the constructor and read through ControllerModelInfoIds, which
        /// FromModelInfoID searches.
        /// </summary>
        List<UInt32> controllerModelInfoIds;
        #endregion
    }
}

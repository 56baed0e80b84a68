/*
 * Defines the fixed set of mounting styles as static instances with ids 1 to 8, a short code and
 * the fixture families that offer each style; each instance also carries an I18NInformation
 * attribute. Values copies the instances supplied by TypeSafeEnum.GetValues into a new array,
 * GetValues keeps those that list a given family, and FromCode and FromID search the copied array.
 * Standard and ReModel are built with no families, so a family query never returns them, but the
 * code and id lookups still do.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using System;
using System.Linq;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Fixture Mounting Type.
    /// </summary>
    [I18NName(21007)]
    public class FixtureMountingType : FixtureDimension
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="FixtureMountingType" /> class.
        /// </summary>
        /// <param name="id">Internal Id which won't be visible to User.</param>
        /// <param name="code">Code which shows how it is known in FS.</param>
        /// <param name="fixtureFamilies">Fixture Families.</param>
        private FixtureMountingType(int id, string code, params FixtureFamily[] fixtureFamilies) : base(id, code, fixtureFamilies)
        {
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Gets the values.
        /// </summary>
        /// <value>
        /// The values.
        /// </value>
        public static FixtureMountingType[] Values
        {
            // The getter queries TypeSafeEnum again on every read.
            get
            {
                // Each get returns a new array, so a caller's changes to it stay local.
                return TypeSafeEnum.GetValues<FixtureMountingType>().ToArray();
            }
        }

        /// <summary>
        /// Returns the all the values specific to the family.
        /// </summary>
        /// <param name="family">The family.</param>
        /// <returns>Returns mounting types for the family</returns>
        public static FixtureMountingType[] GetValues(FixtureFamily family)
        {
            // For example, LinearRecessed gives TBar, Gypsum and SurfaceMount, VideoTeleconference
            // adds Degree45 to those three, Stairwell gives only SurfaceMount, and Cree gives
            // Recessed and Suspended.
            return TypeSafeEnum.GetValues<FixtureMountingType>().Where(p => p.DimensionFamily.Contains(family)).ToArray();
        }

        /// <summary>
        /// Fixture Mounting Type from code.
        /// </summary>
        /// <param name="code"> Code of the Mounting Type </param>
        /// <returns>Returns Fixture Mounting Type</returns>
        public static FixtureMountingType FromCode(string code)
        {
            // "TB" gives TBar and "XX" gives Standard. An unknown code gives null, and
            // SingleOrDefault throws InvalidOperationException when more than one entry has the
            // requested code.
            return FixtureMountingType.Values.SingleOrDefault(p => p.Code.Equals(code));
        }

        /// <summary>
        /// Gets value from Id.
        /// </summary>
        /// <param name="id">Id of Fixture.</param>
        /// <returns>Fixture us based on Id.</returns>
        public static FixtureMountingType FromID(int id)
        {
            // Ids run 1 to 8 in declaration order, so FromID(6) gives SurfaceMount and FromID(0)
            // or FromID(9) gives null.
            return FixtureMountingType.Values.SingleOrDefault(p => p.ID.Equals(id));
        }
        #endregion

        #region GetDimensionType
        /// <summary>
        /// GetDimensionType
        /// </summary>
        public override FixtureDimensionType GetDimensionType()
        {
            // Marks this option as a mounting style when it is held as a FixtureDimension.
            return FixtureDimensionType.MountingType;
        }
        #endregion

        #region Standalone Fixture Type Addition.

        /// <summary>
        /// Standard Fixture
        /// </summary>
        [I18NInformation(9732)]
        public static FixtureMountingType Standard = new FixtureMountingType(1, "XX");

        /// <summary>
        /// Recessed mounting
        /// </summary>
        [I18NInformation(21071)]
        public static FixtureMountingType Recessed = new FixtureMountingType(2, string.Empty, FixtureFamily.Cree);

        /// <summary>
        /// Suspended mounting
        /// </summary>
        [I18NInformation(21072)]
        public static FixtureMountingType Suspended = new FixtureMountingType(3, string.Empty, FixtureFamily.Cree);

        /// <summary>
        /// TBar mounting
        /// </summary>
        [I18NInformation(21267)]
        public static FixtureMountingType TBar = new FixtureMountingType(4, "TB", FixtureFamily.LinearRecessed, FixtureFamily.VideoTeleconference);

        /// <summary>
        /// Gypsum mounting
        /// </summary>
        [I18NInformation(21268)]
        public static FixtureMountingType Gypsum = new FixtureMountingType(5, "GY", FixtureFamily.LinearRecessed , FixtureFamily.VideoTeleconference);

        /// <summary>
        /// Surface Mount
        /// </summary>
        [I18NInformation(21269)]
        public static FixtureMountingType SurfaceMount = new FixtureMountingType(6, "SM", FixtureFamily.Stairwell, FixtureFamily.LinearRecessed, FixtureFamily.VideoTeleconference);

        /// <summary>
        /// ReModel
        /// </summary>
        [I18NInformation(21397)]
        public static FixtureMountingType ReModel = new FixtureMountingType(7, "RM");

        /// <summary>
        /// 45 degrees with Beam-shaping
        /// </summary>
        [I18NInformation(28855)]
        public static FixtureMountingType Degree45 = new FixtureMountingType(8, "DB", FixtureFamily.VideoTeleconference);

        #endregion
    }
}

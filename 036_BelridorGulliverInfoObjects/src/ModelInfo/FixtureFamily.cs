/*
 * Type-safe enumeration of fixture families: eleven fixed instances, each with a numeric ID and a
 * short code, plus lookups by ID or code. The lookups scan Values, a fresh array from GetValues.
 * Each family reports itself as its own dimension family and reports Family as its dimension type.
 */
using System;
using System.Linq;

using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    [I18NName(10010)]
    public class FixtureFamily : FixtureDimension
    {
        #region Constants

        /// <summary>
        /// IDs run from 0 to 10 and every code is distinct; FromID and FromCode depend on that
        /// uniqueness.
        /// </summary>
        [I18NInformation(241)]
        public static FixtureFamily None = new FixtureFamily(0, "None");

        [I18NInformation(21062)]
        public static FixtureFamily Stairwell = new FixtureFamily(1, "SW");

        [I18NInformation(21020)]
        public static FixtureFamily Cree = new FixtureFamily(2, "CR");

        [I18NInformation(21238)]
        public static FixtureFamily LinearRecessed = new FixtureFamily(3, "LR");
        
        [I18NInformation(21239)]
        public static FixtureFamily VideoTeleconference = new FixtureFamily(4, "VT");

        [I18NInformation(21242)]
        public static FixtureFamily RecessedDownlights = new FixtureFamily(5, "RD");

        [I18NInformation(29740)]
        public static FixtureFamily TRI = new FixtureFamily(6, "TRI");

        [I18NInformation(29741)]
        public static FixtureFamily SLI = new FixtureFamily(7, "SLI");

        [I18NInformation(29742)]
        public static FixtureFamily LPEC = new FixtureFamily(8, "LPEC");

        [I18NInformation(29744)]
        public static FixtureFamily LPASC = new FixtureFamily(9, "LPASC");

        [I18NInformation(29743)]
        public static FixtureFamily ASC = new FixtureFamily(10, "ASC");
        #endregion

        #region Constructor

        /// <summary>
        /// Private, so the static fields are the only FixtureFamily instances. No families are
        /// passed to the base because DimensionFamily is overridden.
        /// </summary>
        private FixtureFamily(Int32 id, string code)
            : base(id, code)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Values.
        /// </summary>
        public static FixtureFamily[] Values
        {
            // Builds a new array on every access, so each FromCode or FromID call rebuilds it.
            get { return GetValues<FixtureFamily>().ToArray(); }
        }

        /// <summary>
        /// Dimension Family
        /// </summary>
        public override FixtureFamily[] DimensionFamily
        {
            get
            {
                // A family's dimension family is itself, returned in a new one-element array on
                // each call.
                return new FixtureFamily[] { this };
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Method to retrieve FixtureFamily from code.
        /// </summary>
        /// <param name="code">code</param>
        public static FixtureFamily FromCode(string code)
        {
            // Case-sensitive exact match, so "SW" finds Stairwell while "sw" or null gives null.
            // SingleOrDefault would throw if two families ever shared a code.
            return Values.SingleOrDefault(p => p.Code.Equals(code));
        }

        /// <summary>
        /// Method to retrieve FixtureFamily from id.
        /// </summary>
        /// <param name="id">id</param>
        public static FixtureFamily FromID(Int32 id)
        {
            // Returns null for an unknown id; for example, FromID(11) gives null.
            return Values.SingleOrDefault(p => p.ID.Equals(id));
        }

        public override FixtureDimensionType GetDimensionType()
        {
            return FixtureDimensionType.Family;
        }

        #endregion
    }
}

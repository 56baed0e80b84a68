/*
 * Defines the two LED fixture trim styles, regular and pinhole, as static instances with an ID and
 * a one-letter code, and resolves a code or ID back to one of them. Matches compares a fixture's
 * TrimStyle with the instance, and GetDimensionType tags both as the TrimStyle dimension.
 */
using System.Linq;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    //* LEDTrimStyleType------TrimStyle */
    [I18NName( 23875 )]	
    public class LedFixtureTrimStyleType : LedFixtureDimension
    {
        #region Private Constructors

        private LedFixtureTrimStyleType( int id, string code )
            : base( id, code )
        { }
        #endregion

        #region Language Neutral Values
        [I18NName( 2104 )]
        public static LedFixtureTrimStyleType Regular = new LedFixtureTrimStyleType( 1, "R" );
        [I18NName( 23876 )]
        public static LedFixtureTrimStyleType Pinhole = new LedFixtureTrimStyleType( 2, "P" );
        #endregion

        #region TypeSafeEnum
        /// <summary>
        /// ToArray builds a new array on every read, so each FromCode or FromID call copies the
        /// full set.
        /// </summary>
        public static LedFixtureTrimStyleType[] Values
        {
            get
            {
                return TypeSafeEnum.GetValues<LedFixtureTrimStyleType>().ToArray();
            }
        }
        #endregion

        #region Public Methods and Properties

        public static LedFixtureTrimStyleType FromCode( string code )
        {
            // Yields null for an unknown code such as "X", since only "R" and "P" exist.
            return Values.SingleOrDefault( p => p.Code.Equals( code ) );
        }

        public static LedFixtureTrimStyleType FromID( int id )
        {
            return Values.SingleOrDefault( p => p.ID.Equals( id ) );
        }

        public override bool Matches( ILedFixture ledFixture)
        {
            return ledFixture.TrimStyle == this;
        }

        public override LedFixtureDimensionType GetDimensionType()
        {
            return LedFixtureDimensionType.TrimStyle;
        }
        #endregion
    }
}

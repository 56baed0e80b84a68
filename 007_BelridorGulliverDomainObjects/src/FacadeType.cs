/*
 * Defines a closed set of eight facade orientations, each an angle in degrees clockwise from North
 * in 45-degree steps, with localized names supplied by attributes. Facade shows a type's
 * description and angle, and it maps a stored angle back to its type through GetAllFacadeTypes.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using System.Collections.Generic;

namespace Belridor.Gulliver.DomainObjects
{
    public class FacadeType : TypeSafeEnum
    {
        #region Fields
        [I18NInformation(28901)]
        public static FacadeType North = new FacadeType(0);

        [I18NInformation(35134)]
        public static FacadeType Northeast = new FacadeType(45);

        [I18NInformation(28903)]
        public static FacadeType East = new FacadeType(90);

        [I18NInformation(35135)]
        public static FacadeType Southeast = new FacadeType(135);

        [I18NInformation(28902)]
        public static FacadeType South = new FacadeType(180);

        [I18NInformation(35136)]
        public static FacadeType Southwest = new FacadeType(225);

        [I18NInformation(28904)]
        public static FacadeType West = new FacadeType(270);

        [I18NInformation(35137)]
        public static FacadeType Northwest = new FacadeType(315);

        #endregion

        #region Constructor

        /// <summary>
        /// The constructor is private, so these eight static instances are the only values.
        /// </summary>
        private FacadeType(int angle)
        {
            AngleInDegrees = angle;
        }

        #endregion

        public int AngleInDegrees
        {
            get;
            private set;
        }

        /// <summary>
        /// Facade.InitializeFromDatabase searches this list by angle, so each type's angle must
        /// stay unique.
        /// </summary>
        public static IList<FacadeType> GetAllFacadeTypes()
        {
            return GetValues<FacadeType>();
        }
    }
}

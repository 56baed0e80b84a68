/*
 * Holds Hyperion limits as public integer MIN/MAX pairs and, for this assembly only, the header
 * texts of Hyperion settings CSV columns. Nothing here checks values; callers compare against the
 * bounds themselves.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public static class HyperionConstants
    {
        #region Constants

        /// <summary>
        /// Work surface height spans 0 to 84; each later pair follows the same MIN then MAX order.
        /// </summary>
        public const int MINWORKSURFACEHEIGHT = 0;

        public const int MAXWORKSURFACEHEIGHT = 84;

        public const int MINSUNLIGHTPENETRATION = 0;

        public const int MAXSUNLIGHTPENETRATION = 6000;

        /// <summary>
        /// Shade movement time starts at 5, the only pair besides override time whose minimum is
        /// above zero.
        /// </summary>
        public const int MINSHADEMOVEMENTTIME = 5;

        public const int MAXSHADEMOVEMENTTIME = 120;

        public const int MINOVERRIDETIME = 1;

        /// <summary>
        /// Override time has two caps: 300 is the allowed maximum, while 65535 equals
        /// ushort.MaxValue, the largest value of a 16-bit unsigned field.
        /// </summary>
        public const int MAXALLOWEDOVERRIDETIME = 300;

        public const int MAXOVERRIDETIME = 65535;

        /// <summary>
        /// Facing direction runs 0 to 359, giving 360 distinct values.
        /// </summary>
        public const int MINFACINGDIRECTION = 0;

        public const int MAXFACINGDIRECTION = 359;

        #endregion Constants

        #region CSV constants

        /// <summary>
        /// Capitalization is uneven, e.g. 'minimum time between shade movement' is all lowercase
        /// and 'Dark Ramp Slope' is title case; any edit changes the header text itself.
        /// </summary>
        internal const string WORKSURFACEHEIGHTHEADER = "Work surface height";

        internal const string MAXIMUMSUNLIGHTPENETRATIONHEADER = "Maximum sunlight penetration";

        internal const string SHADEMOVEMENTTIMEHEADER = "minimum time between shade movement";

        internal const string HYPERIONMOVESHADEHEADER = "Hyperion will move shade to";

        internal const string MANUALOVERRIDEHEADER = "Manual override";

        internal const string STARTHYPERIONTIMEHEADER = "Start hyperion time";

        internal const string ENDHYPERIONTIMEHEADER = "End hyperion time";

        internal const string HYPERIONSCHEDULEENDSHEADER = "When hyperion schedule ends system should";

        internal const string PARTICIPATINGINHYPERIONHEADER = "Participating in hyperion";

        internal const string FACADEHEADER = "Facade";

        internal const string WINDOWTYPEHEADER = "Window Type";

        internal const string VISORPOSITIONHEADER = "Visor Position";

        internal const string DARKOVERRIDEENABLEHEADER = "Dark override enable";

        internal const string DARKOVERRIDEPOSITIONHEADER = "Dark override position";

        internal const string DARKOVERRIDETHRESHOLDHEADER = "Dark override threshold";

        internal const string DARKOVERRIDEDELAYHEADER = "Dark override delay";

        internal const string DARKHYSTERESISHEADER = "Dark hysteresis";

        internal const string DARKRAMPSLOPEHEADER = "Dark Ramp Slope";

        internal const string BRIGHTOVERRIDEENABLEHEADER = "Bright override enabled";

        internal const string BRIGHTOVERRIDEPOSITIONHEADER = "Bright override position";

        /// <summary>
        /// Bright threshold and hysteresis headers are prefixed 'Direct', with 'Indirect'
        /// counterparts further down.
        /// </summary>
        internal const string BRIGHTOVERRIDETHRESHOLDHEADER = "Direct bright override threshold";

        /// <summary>
        /// The bright override delay header reads 'Hyperion re-enable delay' rather than following
        /// the 'override delay' wording.
        /// </summary>
        internal const string BRIGHTOVERRIDEDELAYHEADER = "Hyperion re-enable delay";

        internal const string BRIGHTHYSTERESISHEADER = "Direct bright hysteresis";

        /// <summary>
        /// The escaped backslash yields a single backslash, so the header is Area name\Shade name.
        /// </summary>
        internal const string AREASHADEPATHHEADER = "Area name\\Shade name";

        internal const string INDIRECTBRIGHTOVERRIDETHRESHOLDHEADER = "Indirect bright override threshold";

        internal const string INDIRECTBRIGHTHYSTERESISHEADER = "Indirect bright hysteresis";

        internal const string HOLDVISOROVERRIDEENABLEHEADER = "Hold visor override enable";

        internal const string HOLDVISOROVERRIDEPOSITIONHEADER = "Hold visor override position";

        internal const string HOLDVISOROVERRIDETHRESHOLDHEADER = "Hold visor override threshold";

        internal const string HOLDVISOROVERRIDEDELAYHEADER = "Hold visor override delay";

        internal const string HOLDVISORHYSTERESISHEADER = "Hold visor hysteresis";

        internal const string HOLDVISORRAMPSLOPEHEADER = "Hold visor Ramp Slope";

        #endregion CSV constants
    }
}

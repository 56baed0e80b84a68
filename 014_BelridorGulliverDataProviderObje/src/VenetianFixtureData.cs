/*
 * Adds blind tilt settings to the shade fixture data. Each one is sent only when the fixture's
 * current load-type properties are those of a blind controller.
 */
namespace Belridor.Gulliver.DataProviderObjects
{
    using Infrastructure.DomainObjectFramework;

    public class VenetianFixtureData : ShadeFixtureData
    {
        /// <summary>
        /// Holds the same object the base class got, cast to ShadeFixture; it is null if another
        /// type was passed.
        /// </summary>
        private DomainObjects.ShadeFixture venetianFixture;

        public VenetianFixtureData(IDomainObject domainObject) : base(domainObject)
        {
            venetianFixture = domainObject as DomainObjects.ShadeFixture;
        }

        /// <summary>
        /// Any other properties type gives 0 for all four tilt values, even when the fixture holds
        /// tilt settings. The result goes through uint before widening.
        /// </summary>
        public long TiltSize => (uint)(venetianFixture.CurrentLoadTypePropertiesType == Infrastructure.DomainObjectFramework.LoadTypePropertiesType.BlindController ? venetianFixture.VenetianBlindTiltSize : 0);

        public long TiltSpeed => (uint)(venetianFixture.CurrentLoadTypePropertiesType == Infrastructure.DomainObjectFramework.LoadTypePropertiesType.BlindController ? venetianFixture.VenetianBlindTiltSpeed : 0);

        public long TiltJogTime => (uint)(venetianFixture.CurrentLoadTypePropertiesType == Infrastructure.DomainObjectFramework.LoadTypePropertiesType.BlindController ? venetianFixture.VenetianBlindTiltJogTime : 0);

        public long TiltJogDistance => (uint)(venetianFixture.CurrentLoadTypePropertiesType == Infrastructure.DomainObjectFramework.LoadTypePropertiesType.BlindController ? venetianFixture.VenetianBlindTiltJogDistance : 0);
        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    venetianFixture = null;
                }

                base.Dispose(disposing);
            }
        }
    }
}

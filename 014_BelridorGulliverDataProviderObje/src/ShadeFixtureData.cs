/*
 * Exposes a shade fixture's mechanical and installation settings as processor numbers and strings,
 * on top of the fixture data of the base class. Nearly every getter first checks the fixture's
 * current load-type properties. Only QS shade properties let the stored value through; any other
 * load type yields 0 or an empty string, so these fields are still sent in a fixed form. The jog
 * type distance uses its own check on the RS485 shade load-type enum. The domain object must be a
 * ShadeFixture, because the as-cast leaves the field null otherwise and every getter then throws.
 */
using System;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class ShadeFixtureData: FixtureData
    {
        private ShadeFixture shadeFixture;
        public ShadeFixtureData(IDomainObject domainObject) : base(domainObject)
        {
            shadeFixture = domainObject as ShadeFixture;
        }
        
        public Int64 JogTypeDistance
        {
            // This getter checks the load-type enum, not the properties object: an RS485 shade
            // sends its jog type distance, and every other type sends 0.
            get { return (uint)(((Fixture)shadeFixture).CurrentLoadTypePropertiesType == LoadTypePropertiesType.RS485Shade ? ((Fixture)shadeFixture).JogTypeDistance : 0); }
        }

        public Int64 ShadeType
        {
            // The uint cast keeps the result between 0 and 4294967295 before it widens to Int64,
            // and the same holds for every getter here that casts to uint.
            get { return (uint)shadeFixture.ShadeType; }
        }

        public Int64 FabricType
        {
            get { return (int)shadeFixture.Fabric; }
        }

        public Int64 TubeRadius
        {
            // Example: if a fixture's current load-type properties are not QS shade properties,
            // the tube radius is sent as 0, whatever radius is stored.
            get { return (uint)(((Fixture)shadeFixture).CurrentLoadTypeProperties is QSShadeLoadTypeProperties ? ((ShadeFixture)shadeFixture).TubeRadius : 0 ); }

        }

        public Int64 FabricThickness
        {
            get { return (uint)(((Fixture)shadeFixture).CurrentLoadTypeProperties is QSShadeLoadTypeProperties ? ((ShadeFixture)shadeFixture).FabricThickness : 0); }
        }

        public Int64 DefaultSpeed
        {
            get { return (uint)(((Fixture)shadeFixture).CurrentLoadTypeProperties is QSShadeLoadTypeProperties ? ((ShadeFixture)shadeFixture).DefaultSpeed : 0); }
        }

        public Int64 CurrentSpeed
        {
            get { return (uint)(((Fixture)shadeFixture).CurrentLoadTypeProperties is QSShadeLoadTypeProperties ? ((ShadeFixture)shadeFixture).CurrentSpeed : 0); }
        }

        public Int64 Size
        {
            get { return (uint)(((Fixture)shadeFixture).CurrentLoadTypeProperties is QSShadeLoadTypeProperties ? ((ShadeFixture)shadeFixture).ShadeSize : 0); }
        }

        public Int64 ShadeJogTime
        {
            get { return (uint)(((Fixture)shadeFixture).CurrentLoadTypeProperties is QSShadeLoadTypeProperties ? ((ShadeFixture)shadeFixture).ShadeJogTime : 0); }
        }

        public Int64 JogDistance
        {
            get { return (uint)(((Fixture)shadeFixture).CurrentLoadTypeProperties is QSShadeLoadTypeProperties ? ((ShadeFixture)shadeFixture).ShadeJogDistance : 0); }
        }

        public Int64 ShadeCommunicationType
        {
            get { return (uint)(((Fixture)shadeFixture).CurrentLoadTypeProperties is QSShadeLoadTypeProperties ? ((ShadeFixture)shadeFixture).ShadeCommunicationType : 0); }
        }

        public Int64 WindowHeightProcessor
        {
            // If the stored height is fractional, the explicit long cast drops the fraction, so
            // 48.9 would be sent as 48; the width below works the same way.
            get { return ((Fixture)shadeFixture).CurrentLoadTypeProperties is QSShadeLoadTypeProperties ? (long)((ShadeFixture)shadeFixture).WindowHeight : 0; }
        }

        public Int64 WindowWidthProcessor
        {
            get { return ((Fixture)shadeFixture).CurrentLoadTypeProperties is QSShadeLoadTypeProperties ? (long)((ShadeFixture)shadeFixture).WindowWidth : 0; }
        }

        public Int64 DriveTypeProcessor
        {
            get { return ((Fixture)shadeFixture).CurrentLoadTypeProperties is QSShadeLoadTypeProperties ? (int)((ShadeFixture)shadeFixture).DriveType : 0; }
        }

        public string MountType
        {
            // Text fields fall back to string.Empty, not null, when the load type is not a QS
            // shade.
            get { return ((Fixture)shadeFixture).CurrentLoadTypeProperties is QSShadeLoadTypeProperties ? ((ShadeFixture)shadeFixture).MountType : string.Empty; }
        }

        public Int64 WindowCountProcessor
        {
            get { return ((Fixture)shadeFixture).CurrentLoadTypeProperties is QSShadeLoadTypeProperties ? ((ShadeFixture)shadeFixture).WindowCount : 0; }
        }

        public string OtherShadeDetails
        {
            get { return ((Fixture)shadeFixture).CurrentLoadTypeProperties is QSShadeLoadTypeProperties ? ((ShadeFixture)shadeFixture).OtherShadeDetails : string.Empty; }
        }

        public Int64 TopTreatmentProcessor
        {
            get { return ((Fixture)shadeFixture).CurrentLoadTypeProperties is QSShadeLoadTypeProperties ? (int)((ShadeFixture)shadeFixture).TopTreatment : 0; }
        }

        public Int64 SideChannelsProcessor
        {
            // SideChannels is cast to int inside the branch, and then the whole conditional result
            // is cast to uint.
            get { return (uint)(((Fixture)shadeFixture).CurrentLoadTypeProperties is QSShadeLoadTypeProperties ? (int)((ShadeFixture)shadeFixture).SideChannels : 0); }
        }

        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    shadeFixture = null;
                }
                base.Dispose(disposing);
            }
        }
    }
}

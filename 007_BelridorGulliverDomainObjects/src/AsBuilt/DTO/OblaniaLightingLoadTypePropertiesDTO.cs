/*
 * Records three enumerated appearance settings of a Oblania lighting load (fixture type, trim and
 * lens style), with the load-type kind inherited from the base class. Every property keeps its
 * enum default until set.
 */
namespace AsBuilt.DTO
{
    /// <summary>
    /// As-built properties of a Oblania lighting load type
    /// </summary>
    public class OblaniaLightingLoadTypePropertiesDTO : LoadTypePropertiesBaseDTO
    {
        public Belridor.Gulliver.Infrastructure.DomainObjectFramework.SmartLampFixtureType FixtureType { get; set; }

        public Belridor.Gulliver.Infrastructure.DomainObjectFramework.OblaniaLightBarTrim Trim { get; set; }

        public Belridor.Gulliver.Infrastructure.DomainObjectFramework.OblaniaLightBarLensStyle LensStyle { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="OblaniaLightingLoadTypePropertiesDTO"/> class.
        /// </summary>
        public OblaniaLightingLoadTypePropertiesDTO()
        {
        }
    }
}

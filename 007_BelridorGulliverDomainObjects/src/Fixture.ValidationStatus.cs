/*
 * Written here from the callers (Fixture.Dimensions.cs raises and passes on its change): the fixture's validation status is
 * that of its product configuration information; a fixture without one has none.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public partial class Fixture
    {
        /// <summary>
        /// The validation status of the fixture's configuration information, or null where it has none.
        /// </summary>
        public ConfigurationValidationStatus? ValidationStatus => ConfigurationInformation?.ValidationStatus;
    }
}

/*
 * Written here from the callers: the names of the fixture properties under which the business
 * rules are registered and matched (each equals the property name that SetProperty and the rules use).
 */
namespace Belridor.Gulliver.DomainObjects
{
    public partial class Fixture
    {
        /// <summary>The fixture assigned to a fixture assignment.</summary>
        public const string AssignedFixturePropertyName = "AssignedFixture";

        public const string FixtureProductTypePropertyName = "FixtureProductType";

        public const string LoadTypePropertyName = "LoadType";

        public const string FixtureControllerPropertyName = "FixtureController";

        public const string FixtureControllerModelInfoPropertyName = "FixtureControllerModelInfo";

        public const string NumberOfFixturesPropertyName = "NumberOfFixtures";
    }
}

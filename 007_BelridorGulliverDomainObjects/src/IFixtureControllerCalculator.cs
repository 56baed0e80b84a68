/*
 * Looks up fixture controllers and how they fit zones. It returns all controllers or those of one
 * FixtureControllerType, compatible models for given zone parameters, the info for a model, the
 * fixture type a controller maps to, and a fixture's zone parameters. GetFixtureControllers uses
 * FixtureControllerType.None when called without an argument.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.DomainObjects
{
    public interface IFixtureControllerCalculator
    {
        void Reset();

        // all fixture controller infos as ReadOnlyCollection.
        ReadOnlyCollection<FixtureControllerInfo> GetFixtureControllers(
            FixtureControllerType fixtureControllerType = FixtureControllerType.None);

        // models(act as key) and corresponding dependencies names.
        Dictionary<ModelInfo, string> GetCompatibleFixtureControllers(ZoneParameters zoneParameters,
            FixtureControllerType controllerType);

        // retrievs fixture controller information for given modelInfo
        FixtureControllerInfo GetFixtureControllerInfo(ModelInfo modelInfo);

        // retrievs fixture type for given fixture controller
        ObjectType GetFixtureTypeForFixtureController(FixtureControllerInfo fixtureControllerInfo);

        // returns zone paramters of fixture
        ZoneParameters GetZoneParameters(Fixture fixture);
    }
}

/*
 * Singleton factory that returns a newly built as-built resolver for the requested resolve type.
 * Both providers are passed through unchanged. Each call creates a new instance, so any state
 * shared between resolvers must live outside them, as in AreaResolver's cache.
 */
using System;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.AsBuilt;

namespace Belridor.Gulliver.DomainObjects
{
    public class AsBuiltObjectResolverProvider : Singleton<AsBuiltObjectResolverProvider>
    {
        /// <summary>
        /// Private, so callers obtain the instance through the Singleton base rather than
        /// constructing their own.
        /// </summary>
        private AsBuiltObjectResolverProvider()
        {
        }
        /// <summary>
        /// Providers are not checked here. AreaResolver, for example, casts them in its
        /// constructor, so providers of the wrong type fail when the resolver is created.
        /// </summary>
        public IResolver GetResolver(IDomainObjectProvider sourceProvider, IDomainObjectProvider targetProvider, AsBuiltResolveType resolveType)
        {
            switch (resolveType)
            {
                case AsBuiltResolveType.Floor:
                    return new FloorResolver(sourceProvider, targetProvider);
                case AsBuiltResolveType.Area:
                    return new AreaResolver(sourceProvider, targetProvider);
                case AsBuiltResolveType.ShadeFixture:
                    return new ShadeFixtureResolver(sourceProvider, targetProvider);
                case AsBuiltResolveType.ShadeSwitchleg:
                    return new ShadeResolver(sourceProvider, targetProvider);
                case AsBuiltResolveType.DeviceTemplate:
                    return new DeviceTemplateResolver(sourceProvider, targetProvider);
                case AsBuiltResolveType.Enclosure:
                    return new EnclosureResolver(sourceProvider, targetProvider);
                case AsBuiltResolveType.ControlStation:
                    return new ControlStationResolver(sourceProvider, targetProvider);
                case AsBuiltResolveType.Sensors:
                    return new SensorResolver(sourceProvider, targetProvider);
                case AsBuiltResolveType.Receptacle:
                    return new ReceptacleResolver(sourceProvider, targetProvider);
                case AsBuiltResolveType.SwitchLeg:
                    return new SwitchLegResolver(sourceProvider, targetProvider);
                case AsBuiltResolveType.Connections:
                    return new ConnectionResolver(sourceProvider, targetProvider);
                case AsBuiltResolveType.Project:
                    return new AsBuilt.ProjectResolver(sourceProvider, targetProvider);
                case AsBuiltResolveType.Scene:
                    return new SceneResolver(sourceProvider, targetProvider);
                // Any resolve type without a case here, including an undefined cast value, throws
                // NotImplementedException naming that value.
                default:
                    throw new NotImplementedException(string.Format("GetResolver is not implemented for {0}", resolveType.ToString()));
            }
        }
    }
}

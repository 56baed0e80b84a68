/*
 * Written here: names that the files use for a lower part's type under another name, as global using aliases (013's
 * and 072's projects declare the first one so).
 * - TorlanorConfiguration: 029's GulliverConfiguration (the Torlanor twin of the Gulliver name).
 * - TorlanorCoreConfiguration: 040's GulliverCoreConfiguration, the same twin for the core settings.
 * - DeviceClassType: 029's DeviceClass enum, which the devices' DeviceClassType property returns; the files compare
 *   the property with its members as DeviceClassType.X, also inside the devices, where the property and the type
 *   share the name.
 */
global using TorlanorConfiguration = Belridor.Gulliver.Infrastructure.Configuration.GulliverConfiguration;
global using TorlanorCoreConfiguration = Belridor.Gulliver.CoreInfrastructure.Configuration.GulliverCoreConfiguration;
global using DeviceClassType = Belridor.Gulliver.Infrastructure.DomainObjectFramework.DeviceClass;

/*
 * Written here: two more names under which 007's files compare a device's DeviceClassType with the members of 029's
 * DeviceClass enum (HybridKeypadDefaultProgrammingCreator, PowerSupplyOutput), as global using aliases beside those of
 * GlobalAliases.cs.
 */
global using ControlStationDeviceClassType = Belridor.Gulliver.Infrastructure.DomainObjectFramework.DeviceClass;
global using BelridorNetworkDeviceClassType = Belridor.Gulliver.Infrastructure.DomainObjectFramework.DeviceClass;

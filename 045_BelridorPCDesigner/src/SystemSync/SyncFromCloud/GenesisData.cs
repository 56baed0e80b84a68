/*
 * Bundles an area source and a device source into one read-only object, assembled through a fluent
 * Builder. The builder needs a set call order: AddMatcher and
 * AddPolarisProductTranslatorApiService must come before AddDevices. AddDevices builds the
 * DeviceDataSource at once with those two, which runs all device matching and translation at that
 * moment. Build hands back null unless both AddAreas and AddDevices were called.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.SystemSyncUtils;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.TelsaTra.Dto;
using Microsoft.Extensions.Logging;

namespace Belridor.PCDesigner.SystemSync.SyncFromCloud
{
    [BelridorLogging]
    public sealed class GenesisData
    {
        /// <summary>
        /// Private, so instances come only from Builder.Build.
        /// </summary>
        private GenesisData(
            AreaDataSource areaSrc,
            DeviceDataSource deviceSrc)
        {
            Area = areaSrc;
            Device = deviceSrc;
        }

        public static Builder GetBuilder()
        {
            return new Builder();
        }

        public AreaDataSource Area { get; }

        public DeviceDataSource Device { get; }

        private static ILogger<GenesisData> Log => BelridorLogging<GenesisData>.Log;

        public override string ToString()
        {
            // Embeds each source's ToString, so the text carries their counts.
            return $"GenesisData {{ #Areas = {Area} | #Devices = {Device} }}";
        }

        public class Builder
        {
            private AreaDataSource? areaSource;
            private DeviceDataSource? deviceSource;
            private IModelInfoMatcher? matcher;
            private IPolarisProductTranslatorApiService? polarisProductTranslatorApiService;

            public GenesisData Build()
            {
                if (areaSource == null || deviceSource == null)
                {
                    return null;
                }

                var instance = new GenesisData(areaSource, deviceSource);
                Log.LogInformation("Successfully built instance of {GenesisData}", instance);
                return instance;
            }

            public Builder AddAreas(List<NdtAreaDto>? areas)
            {
                // A null list becomes an empty AreaDataSource, so AddAreas(null) still satisfies
                // Build.
                areaSource = new AreaDataSource(areas ?? []);
                return this;
            }

            public Builder AddMatcher(IModelInfoMatcher m)
            {
                matcher = m;
                return this;
            }

            public Builder AddPolarisProductTranslatorApiService(IPolarisProductTranslatorApiService apiService)
            {
                polarisProductTranslatorApiService = apiService;
                return this;
            }

            public Builder AddDevices(Dictionary<string, List<NdtLogicalDeviceDto>> areaDevicesMap)
            {
                // Throws ArgumentException whose message is the field name, before any device
                // source is built; an earlier device source stays in place.
                if (matcher == null)
                {
                    throw new ArgumentException(nameof(matcher));
                }
                if (polarisProductTranslatorApiService == null)
                {
                    throw new ArgumentException(nameof(polarisProductTranslatorApiService));
                }
                // Calling AddDevices again replaces the previous source and repeats all matching
                // and translation.
                deviceSource = new DeviceDataSource(areaDevicesMap, matcher, polarisProductTranslatorApiService);
                return this;
            }
        }
    }
}

/*
 * Settings for a light bar with a lens style in addition to trim. A change to the lens style calls
 * both the manufacturer-model callback and the wattage callback. The lens style also selects a
 * wattage per inch from a lookup map that is loaded once per instance.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.CyteMex;
using Newtonsoft.Json;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;

namespace Belridor.Gulliver.DomainObjects
{
    [BelridorLogging]
    class OblaniaLightBarFixtureProperties : OblaniaFixtureProperties
    {
        private OblaniaLightBarLensStyle lensStyle = OblaniaLightBarLensStyle.CoolWhite;
        /// <summary>
        /// Stays null until GetWattagePerInchForLensStyle first runs.
        /// </summary>
        private Dictionary<OblaniaLightBarLensStyle, float> lensStyleToWattageMap;
        private readonly Action updateWattageAction;

        private static Microsoft.Extensions.Logging.ILogger<OblaniaLightBarFixtureProperties> Log => BelridorLogging<OblaniaLightBarFixtureProperties>.Log;

        public OblaniaLightBarFixtureProperties(Action updateManufacturerModelAction, Action updateWattageAction) : base(updateManufacturerModelAction)
        {
            this.updateWattageAction = updateWattageAction;
        }

        [JsonProperty]
        public OblaniaLightBarLensStyle LensStyle
        {
            get => lensStyle;
            set
            {
                if (lensStyle == value)
                {
                    return;
                }

                lensStyle = value;
                PropertyHasChanged(nameof(LensStyle));
                updateManufacturerModelAction?.DynamicInvoke();
                updateWattageAction?.DynamicInvoke();
            }
        }

        internal override void InitializeFromDatabase(string configurableFixtureProperties)
        {
            if (string.IsNullOrEmpty(configurableFixtureProperties))
            {
                return;
            }

            // Fields are assigned directly, with no notifications. A JSON null gives a null
            // result, so reading its properties fails and the failure is reported as the load
            // exception.
            try
            {
                var properties = JsonConvert.DeserializeObject<OblaniaLightBarFixtureProperties>(configurableFixtureProperties);
                trim = properties.Trim;
                lensStyle = properties.LensStyle;
            }
            catch (Exception e)
            {
                Log.LogError(e);
                throw new BelridorException("Unable to load Oblania Light Bar fixture.");
            }
        }

        internal override void InitializeFromCSVFile(Dictionary<string, string> propertiesMap)
        {
            // The lens style is set before the base reads trim; a value that does not parse leaves
            // lensStyle unchanged.
            if (propertiesMap.TryGetValue("OblaniaLightBarLensStyle", out var csvLensStyleText) &&
                Enum.TryParse(csvLensStyleText, out OblaniaLightBarLensStyle csvLensStyle))
            {
                LensStyle = csvLensStyle;
            }
            base.InitializeFromCSVFile(propertiesMap);
        }

        internal float GetWattagePerInchForLensStyle()
        {
            if (lensStyleToWattageMap == null)
            {
                // Loaded once, for the LightBarSlim fixture type.
                lensStyleToWattageMap = SmartLampDataProvider.GetLensStyleToWattageMap(SmartLampFixtureType.LightBarSlim);
            }
            // The indexer throws KeyNotFoundException when the map has no entry for the current
            // lens style.
            return lensStyleToWattageMap[LensStyle];
        }

        internal override void CopyProperties(OblaniaFixtureProperties sourceObject)
        {
            if (sourceObject == null)
            {
                return;
            }

            // The lens style is copied first, then the base copies trim. Each setter that changes
            // a value fires its own callbacks.
            LensStyle = ((OblaniaLightBarFixtureProperties)sourceObject).LensStyle;
            base.CopyProperties(sourceObject);
        }

        public override bool Equals(object obj)
        {
            var fixtureProperties = obj as OblaniaLightBarFixtureProperties;
            return base.Equals(obj) && fixtureProperties?.LensStyle == LensStyle;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode() ^ LensStyle.GetHashCode();
        }
    }
}

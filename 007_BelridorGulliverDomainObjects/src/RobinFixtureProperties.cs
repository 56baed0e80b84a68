/*
 * Settings for a lamp whose form factor can be chosen, added to the inherited trim. The form
 * factor behaves like Trim: it is serialized to JSON, raises a notification on change, is restored
 * from the database, and takes part in copying and equality.
 */
using System;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Newtonsoft.Json;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;

namespace Belridor.Gulliver.DomainObjects
{
    [BelridorLogging]
    class RobinFixtureProperties : OblaniaFixtureProperties
    {
        private SmartLampFormFactor formFactor = SmartLampFormFactor.Round;

        private static Microsoft.Extensions.Logging.ILogger<RobinFixtureProperties> Log => BelridorLogging<RobinFixtureProperties>.Log;

        public RobinFixtureProperties(Action updateManufacturerModelAction) : base(updateManufacturerModelAction)
        {

        }

        [JsonProperty]
        public SmartLampFormFactor FormFactor
        {
            get => formFactor;
            set
            {
                if (formFactor == value)
                {
                    return;
                }

                formFactor = value;
                PropertyHasChanged("FormFactor");
                updateManufacturerModelAction?.DynamicInvoke();
            }
        }

        internal override void InitializeFromDatabase(string configurableFixtureProperties)
        {
            // A null or empty column keeps the defaults of Round and NoTrim.
            if (string.IsNullOrEmpty(configurableFixtureProperties))
            {
                return;
            }

            try
            {
                var properties = JsonConvert.DeserializeObject<RobinFixtureProperties>(configurableFixtureProperties);
                // Fields are assigned directly, so loading raises no PropertyChanged and runs no
                // callbacks. A JSON null gives a null result, which falls back to the defaults.
                trim = properties?.Trim ?? OblaniaLightBarTrim.NoTrim;
                formFactor = properties?.FormFactor ?? SmartLampFormFactor.Round;
            }
            catch (Exception e)
            {
                Log.LogError(e);
                throw new BelridorException("Unable to load Lumaris Downlight fixture.");
            }
        }

        internal override void CopyProperties(OblaniaFixtureProperties sourceObject)
        {
            if (sourceObject == null)
            {
                return;
            }

            // The cast throws InvalidCastException when the source is a different fixture type.
            FormFactor = ((RobinFixtureProperties)sourceObject).FormFactor;

            base.CopyProperties(sourceObject);
        }

        public override bool Equals(object obj)
        {
            var fixtureProperties = obj as RobinFixtureProperties;
            return base.Equals(obj) && fixtureProperties?.FormFactor == FormFactor;
        }

        public override int GetHashCode()
        {
            // XORs the base trim hash with the form factor hash, which matches the fields Equals
            // compares.
            return base.GetHashCode() ^ FormFactor.GetHashCode();
        }
    }
}

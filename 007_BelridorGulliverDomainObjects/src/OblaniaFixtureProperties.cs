/*
 * Base for smart-fixture settings that are stored as one JSON column and raise PropertyChanged
 * when edited. Setters change the value, notify listeners and then call the owner's
 * manufacturer-model callback. Subclasses add their own fields, their JSON loading and their
 * copying, and extend Equals and GetHashCode.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Newtonsoft.Json;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using System.ComponentModel;

namespace Belridor.Gulliver.DomainObjects
{
    [BelridorLogging]
    abstract class OblaniaFixtureProperties : INotifyPropertyChanged
    {
        protected OblaniaLightBarTrim trim = OblaniaLightBarTrim.NoTrim;
        protected readonly Action updateManufacturerModelAction;

        public event PropertyChangedEventHandler PropertyChanged;

        private static Microsoft.Extensions.Logging.ILogger<OblaniaFixtureProperties> Log => BelridorLogging<OblaniaFixtureProperties>.Log;

        internal abstract void InitializeFromDatabase(string configurableFixtureProperties);

        protected OblaniaFixtureProperties(Action updateManufacturerModelAction)
        {
            this.updateManufacturerModelAction = updateManufacturerModelAction;
        }

        [JsonProperty]
        public OblaniaLightBarTrim Trim
        {
            get => trim;
            set
            {
                // Setting the same value does nothing, so listeners and the callback run only on a
                // real change.
                if (trim == value)
                {
                    return;
                }

                trim = value;
                PropertyHasChanged(nameof(Trim));
                updateManufacturerModelAction?.DynamicInvoke();
            }
        }

        public void PropertyHasChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        internal void WriteProperties(IWriter writer)
        {
            try
            {
                // Serializes the entire object, including subclass fields, as JSON.
                writer.Write("ConfigurableFixtureProperties", JsonConvert.SerializeObject(this));
            }
            catch (Exception e)
            {
                Log.LogError(e);
                // The original exception is logged and is not passed on as an inner exception.
                throw new BelridorException($"Unable to save {GetType()}");
            }
        }

        internal virtual void InitializeFromCSVFile(Dictionary<string, string> propertiesMap)
        {
            // Note: CSV file will have the column header labeled OblaniaLightBarTrim.
            if (Enum.TryParse(propertiesMap["OblaniaLightBarTrim"], out OblaniaLightBarTrim csvTrim))
            {
                Trim = csvTrim;
            }
        }

        internal virtual void CopyProperties(OblaniaFixtureProperties sourceObject)
        {
            if (sourceObject == null)
            {
                return;
            }

            // Copies through the setter, so a changed value raises events and calls the callback.
            Trim = sourceObject.Trim;
        }

        public override bool Equals(object obj)
        {
            var keyDeviceProperties = obj as OblaniaFixtureProperties;
            // When obj is null or not a OblaniaFixtureProperties, null is compared with Trim, which
            // gives false.
            return keyDeviceProperties?.Trim == Trim;
        }

        public override int GetHashCode()
        {
            return Trim.GetHashCode();
        }
    }
}

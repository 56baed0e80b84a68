/*
 * Carries one color swatch's name, chromaticity, color temperature and vibrancy settings between a
 * file and a ColorSwatchTemplate, and copies its own values into a template by property name.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
using System.ComponentModel;

namespace Belridor.Gulliver.DomainObjects.Serialization
{
    [Description("ColorSwatches")]
    [BelridorLogging]
    public class ColorSwatchSerializableDTO : ISerializableDTOForDomainObject
    {
        public string Name { get; set; }
        public double CIE1931X { get; set; }
        public double CIE1931Y { get; set; }
        public int CCTColor { get; set; }
        public int Vibrancy { get; set; }
        public bool IsAutoVibrancyOn { get; set; }

        /// <summary>
        /// Until a deserializer or initializer sets them, these three hold int.MinValue, so the two
        /// doubles start at -2147483648.
        /// </summary>
        public ColorSwatchSerializableDTO()
        {
            CCTColor = int.MinValue;
            CIE1931X = int.MinValue;
            CIE1931Y = int.MinValue;
        }

        /// <summary>
        /// Sends every public property through SetProperty under its own name. A rejection for a
        /// swatch name that already exists is logged but still counts as success, while any other
        /// PreValidationException makes the result false. A target that is not a
        /// ColorSwatchTemplate receives nothing, and the method returns true.
        /// </summary>
        public bool ImportTo(IDomainObject targetDomainObject)
        {
            bool allPropertiesCopied = true;
            if (targetDomainObject is ColorSwatchTemplate colorSwatchTemplate)
            {
                // Each property is tried separately, so one rejected value does not stop the later
                // ones from being copied.
                GetType().GetProperties().ForEach(pi =>
                {
                    try
                    {
                        colorSwatchTemplate.SetProperty(pi.Name, pi.GetValue(this));
                    }
                    catch (PreValidationException preValidationException)
                    {
                        Log.LogError(preValidationException);
                        if (preValidationException.BusinessRulesErrorCodeEnum != BusinessRulesErrorCode.SwatchNameAlreadyExists)
                            allPropertiesCopied = false;
                    }
                });
            }

            return allPropertiesCopied;
        }
        private static ILogger<ColorSwatchSerializableDTO> Log => BelridorLogging<ColorSwatchSerializableDTO>.Log;
    }
}

/*
 * Converts between ColorSwatchTemplate domain objects and ColorSwatchSerializableDTO, producing
 * one DTO per template for export and reading a list of DTOs from a file for import.
 */
using System.Collections;
using System.Linq.Expressions;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.Serialization
{
    public class ColorSwatchSerializableDtoProvider
    {
        /// <summary>
        /// Returns null for anything that is not a ColorSwatchTemplate, and the caller adds that
        /// null to its list as it stands.
        /// </summary>
        public static ColorSwatchSerializableDTO GetSerializableDTO(IDomainObject domainObject)
        {
            ColorSwatchTemplate colorSwatchTemplate = domainObject as ColorSwatchTemplate;
            ColorSwatchSerializableDTO dto = null;

            if (colorSwatchTemplate != null)
            {
                dto = new ColorSwatchSerializableDTO
                {
                    Name = colorSwatchTemplate.Name,
                    CIE1931X = colorSwatchTemplate.CIE1931X,
                    CIE1931Y = colorSwatchTemplate.CIE1931Y,
                    CCTColor = colorSwatchTemplate.CCTColor,
                    Vibrancy = colorSwatchTemplate.Vibrancy,
                    IsAutoVibrancyOn = colorSwatchTemplate.IsAutoVibrancyOn
                };
            }

            return dto;
        }

        internal static async Task<IEnumerable<ISerializableDTOForDomainObject>> GetDeSerializableDTOFromFile(string sourceFileName, IDomainObjectDeSerializer domainObjectDeSerializer)
        {
            // The anonymous object gives the deserializer the expected shape, a ColorSwatches
            // list. Because the result is dynamic, the ColorSwatches member is only resolved at
            // run time, and a result without it throws.
            dynamic dtoObject = await domainObjectDeSerializer.DeSerializerFromFile(sourceFileName, new { ColorSwatches = new List<ColorSwatchSerializableDTO>() });
            return dtoObject.ColorSwatches;
        }
    }
}

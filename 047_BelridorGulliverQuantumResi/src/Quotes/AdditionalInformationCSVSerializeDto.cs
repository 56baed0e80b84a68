/*
 * Describes one row of the exported list of quote line-item errors. Each property's Exportable
 * attribute supplies its column header, so renaming a column means changing the attribute text,
 * not the property.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System.Diagnostics.CodeAnalysis;

namespace Belridor.Gulliver.QuantumResi.Quotes
{
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses", Justification = "This class is instantiated through reflection.")]    
    public class AdditionalInformationCSVSerializeDto
    {
        [Exportable("Sr. No.")]
        public int Index { get; set; }

        [Exportable("Line Item Identifier")]
        public string LineItemIdentifier { get; set; }

        /// <summary>
        /// Nullable, so a row can carry no quantity at all.
        /// </summary>
        [Exportable("Quantity")]
        public int? Quantity { get; set; }

        [Exportable("Error Details")]
        public string ErrorDetails { get; set; }

        [Exportable("Url")]
        public string Url { get; set; }
    }
}

/*
 * Holds one CSV row of a keypad engraving order. Property declaration order sets the column order,
 * and an Exportable attribute replaces the property name in the header. Columns whose values are
 * null in every row are dropped only if they are marked ExportIfNotNull, so unset properties
 * otherwise export as empty values.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.Serialization
{
    public class EngravedCSVSerializableDTO : ISerializableDTOForDomainObject
    {
        public string Area { get; set; }
        public string Name { get; set; }
        public int Quantity { get; set; }
        [Exportable("Product Type", 0)]
        public string ProdType { get; set; }
        public string Product { get; set; }
        public string Description { get; set; }
        public string Components { get; set; }
        [Exportable("Button Text / Icons", 0)]
        public string ButtonTextIcons { get; set; }
        [Exportable("Personalization ID", 0)]
        public string PersonalizationID { get; set; }
        [Exportable("Button Configuration", 0)]
        public string ButtonConfiguration { get; set; }
        public string Finish { get; set; }
        public string Color { get; set; }

        [Exportable("Button Finish", 0)]
        public string ButtonFinish { get; set; }
        [Exportable("Button Color", 0)]
        public string ButtonColor { get; set; }
        [Exportable("Keypad Type", 0)]
        public string KeypadType { get; set; }
        [Exportable("Columns", 0)]
        public string Columns { get; set; }
        /// <summary>
        /// This type is export-only, and importing into a domain object always reports failure.
        /// </summary>
        public bool ImportTo(IDomainObject targetDomainObject)
        {
            return false;
        }
    }
}

/*
 * Holds, as settable strings, the bill-of-materials, engraving and engraving-order paths for
 * standard and non-standard variants, plus the XML and CSV engraving-order file names.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class EngravingOrderDetail
    {
        public string NonStandardBomPath { get; set; }
        public string NonStandardEngravingPath { get; set; }
        public string StandardBomPath { get; set; }
        public string StandardEngravingPath { get; set; }
        public string EngravingOrderXMLFileName { get; set; }
        public string EngravingOrderCSVFileName { get; set; }
        public string StandardEngravingOrderPath { get; set; }
        public string NonStandardEngravingOrderPath { get; set; }
    }
}

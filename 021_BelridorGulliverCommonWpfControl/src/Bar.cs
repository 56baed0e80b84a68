/*
 * Pairs a DataRow with the name of the field that holds the bar's value.
 */
using System.Data;

namespace Belridor.Gulliver.CommonWpfControls
{
    public class Bar
    {
        public Bar(DataRow row, string valueField)
        {
            ValueField = valueField;
            BarRow = row;
        }

        public DataRow BarRow { get; set; }

        public string ValueField { get; set; }

    }
}

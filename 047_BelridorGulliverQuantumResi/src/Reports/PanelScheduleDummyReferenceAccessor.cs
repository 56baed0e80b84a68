/*
 * Adds a zero-width, centred column that shows the row's ReferenceText and is left out of CSV
 * export. On QS DIN-rail panels, DALI and Eco rows span several columns, and one more when their
 * phase description equals the Eco feed type.
 */
using System;
using System.Data;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System.Globalization;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class PanelScheduleDummyReferenceAccessor : PowerPanelColumnAccessor
    {
        private int numberOfColumnsToSpan;

        public PanelScheduleDummyReferenceAccessor(int numberOfColumnsToSpan)
        {
            // Width 0 gives the column no space of its own; the text appears through the column
            // span.
            PowerPanelColumnWidth = 0;
            this.numberOfColumnsToSpan = numberOfColumnsToSpan;
        }

        public override System.Windows.TextAlignment GetTextAlignment()
        {
            return System.Windows.TextAlignment.Center;
        }

        public override object GetValue(object parameter)
        {
            DataRow dataRow = parameter as DataRow;
            string referenceText = null;
            if (dataRow != null)
            {
                referenceText = dataRow["ReferenceText"].ToString();
            }

            return referenceText;
        }

        //  returns the number of columns to merge
        public override int GetColumnSpan(object parameter)
        {
            DataRow dataRow = parameter as DataRow;

            // Module names are compared exactly and case-sensitively with "DALI" and "Eco".
            if (dataRow != null 
                && EnclosureTypeExtensionMethods.IsQSDinRailPanel((EnclosureType)Convert.ToInt32(dataRow["EnclosureType"], CultureInfo.InvariantCulture)))
            {
                if (Convert.ToString(dataRow["ModuleType"], CultureInfo.InvariantCulture) == Convert.ToString("DALI", CultureInfo.InvariantCulture)
                    || Convert.ToString(dataRow["ModuleType"], CultureInfo.InvariantCulture) == Convert.ToString("Eco", CultureInfo.InvariantCulture))
                {
                    // PhaseDescription is read as a number and compared with
                    // PowerPanelFeedType.Eco. When they match, a span of 3 becomes 4.
                    if (Convert.ToInt32(dataRow["PhaseDescription"], CultureInfo.InvariantCulture) == Convert.ToInt32(PowerPanelFeedType.Eco, CultureInfo.InvariantCulture))
                    {
                        return numberOfColumnsToSpan + 1;
                    }
                    else
                    {
                        return numberOfColumnsToSpan;
                    }
                }
            }

            // All other rows use the base span.
            return base.GetColumnSpan(parameter);
        }

        public override bool HideColumnInCsv
        {
            get
            {
                return true;
            }
        }
    }
}

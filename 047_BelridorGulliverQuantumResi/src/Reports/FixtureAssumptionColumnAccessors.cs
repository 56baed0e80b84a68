/*
 * The fixture assumptions report's columns (FixtureAssumptionsReportDocument names each class): each column shows one cell of
 * each row of 007's fixture assumptions table, under the header key of the column's name, sharing the width left on the
 * page equally with the report's other columns. The report asks for the id, description and quantity columns with their
 * destination; each column is the same for every destination.
 */
using System.Data;
using System.Windows;
using Belridor.Gulliver.Infrastructure.I18N;
using static Belridor.Gulliver.DomainObjects.Reports.ReportUtilities;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public abstract class FixtureAssumptionColumnAccessor : ReportColumnAccessor
    {
        private readonly string column;
        private readonly I18NStringKey header;

        protected FixtureAssumptionColumnAccessor(string column, I18NStringKey header)
        {
            this.column = column;
            this.header = header;
        }

        public override string Name
        {
            get
            {
                return VisualIdManager.GetManager().GetString(header, ReportCultureInfo);
            }
        }

        public override object GetValue(object parameter)
        {
            DataRow dataRow = parameter as DataRow;
            if (dataRow != null)
            {
                return dataRow[column];
            }
            return null;
        }

        public override GridLength GetColumnWidth(object parameter)
        {
            return new GridLength(1.0, GridUnitType.Star);
        }
    }

    /// <summary>The id column.</summary>
    public class FixtureAssumptionFixtureIdAccessor : FixtureAssumptionColumnAccessor
    {
        public FixtureAssumptionFixtureIdAccessor(WriteTo writeTo) : base("FixtureID", I18NStringKey.FixtureID) { }
    }

    /// <summary>The description column.</summary>
    public class FixtureAssumptionFixtureDescriptionAccessor : FixtureAssumptionColumnAccessor
    {
        public FixtureAssumptionFixtureDescriptionAccessor(WriteTo writeTo) : base("FixtureDescription", I18NStringKey.FixtureDescription) { }
    }

    /// <summary>The quantity column.</summary>
    public class FixtureAssumptionFixtureQuantityAccessor : FixtureAssumptionColumnAccessor
    {
        public FixtureAssumptionFixtureQuantityAccessor(WriteTo writeTo) : base("FixtureQuantity", I18NStringKey.FixtureQuantity) { }
    }

    /// <summary>The notes column.</summary>
    public class FixtureAssumptionFixtureNotesAccessor : FixtureAssumptionColumnAccessor
    {
        public FixtureAssumptionFixtureNotesAccessor() : base("FixtureNotes", I18NStringKey.FixtureNotes) { }
    }

    /// <summary>The model number column.</summary>
    public class FixtureAssumptionModelNumber : FixtureAssumptionColumnAccessor
    {
        public FixtureAssumptionModelNumber() : base("FixtureModelNumber", I18NStringKey.FixtureModelNumber) { }
    }

    /// <summary>The type column.</summary>
    public class FixtureAssumptionFixtureTypeAccessor : FixtureAssumptionColumnAccessor
    {
        public FixtureAssumptionFixtureTypeAccessor() : base("FixtureType", I18NStringKey.FixtureType) { }
    }

    /// <summary>The load type column.</summary>
    public class FixtureAssumptionFixtureLoadTypeAccessor : FixtureAssumptionColumnAccessor
    {
        public FixtureAssumptionFixtureLoadTypeAccessor() : base("FixtureLoadType", I18NStringKey.FixtureLoadType) { }
    }

    /// <summary>The length column.</summary>
    public class FixtureAssumptionFixtureLengthAccessor : FixtureAssumptionColumnAccessor
    {
        public FixtureAssumptionFixtureLengthAccessor() : base("FixtureLength", I18NStringKey.FixtureLength) { }
    }

    /// <summary>The interface column.</summary>
    public class FixtureAssumptionFixtureInterfaceAccessor : FixtureAssumptionColumnAccessor
    {
        public FixtureAssumptionFixtureInterfaceAccessor() : base("FixtureInterface", I18NStringKey.FixtureInterface) { }
    }

    /// <summary>The integrated control column.</summary>
    public class FixtureAssumptionIntegeratedFixtureAccessor : FixtureAssumptionColumnAccessor
    {
        public FixtureAssumptionIntegeratedFixtureAccessor() : base("FixtureIntegerated", I18NStringKey.FixtureIntegerated) { }
    }

    /// <summary>The total wattage column.</summary>
    public class FixtureAssumptionFixtureTotalWattageAccessor : FixtureAssumptionColumnAccessor
    {
        public FixtureAssumptionFixtureTotalWattageAccessor() : base("FixtureTotalWattage", I18NStringKey.FixtureTotalWattage) { }
    }

    /// <summary>The voltage column.</summary>
    public class FixtureAssumptionFixtureVoltageAccessor : FixtureAssumptionColumnAccessor
    {
        public FixtureAssumptionFixtureVoltageAccessor() : base("FixtureVoltage", I18NStringKey.FixtureVoltage) { }
    }
}

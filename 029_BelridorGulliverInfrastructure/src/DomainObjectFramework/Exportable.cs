/*
 * Attribute marking a property for export, with an optional name, sort order and reporting option;
 * at most one per property.
 */
using System;

namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public sealed class Exportable : Attribute
    {
        /// <summary>
        /// Defaults when a constructor does not set them: empty name, sort order -1 and
        /// ExportableReportingOptions.Any. The name-only constructor keeps -1.
        /// </summary>
        private string name = string.Empty;
        private int sortOrder = -1;
        private ExportableReportingOptions exportableReportingOption = ExportableReportingOptions.Any;

        public string Name
        {
            get { return name; }
        }

        public int SortOrder
        {
            get { return sortOrder; }
        }

        public ExportableReportingOptions ExportableReportingOption
        {
            get { return exportableReportingOption; }
        }

        public Exportable()
        {
        }

        /// <summary>
        /// Values are fixed at construction, since the properties have no setters.
        /// </summary>
        public Exportable(string name, int sortOrder)
        {
            this.name = name;
            this.sortOrder = sortOrder;
        }

        public Exportable(string name)
        {
            this.name = name;
        }

        public Exportable(string name, int sortOrder, ExportableReportingOptions exportableReportingOption)
            : this(name, sortOrder)
        {
            this.exportableReportingOption = exportableReportingOption;
        }
    }
}

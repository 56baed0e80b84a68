/*
 * Internal XML round-trip contracts. Every type can write itself out, while reading splits into a
 * single-object form and a list form.
 */
using System.Collections.Generic;

namespace Belridor.Gulliver.DomainObjects.ImportExportXml
{
    /// <summary>
    /// Writes an object to the export xml.
    /// </summary>
    internal interface IXml
    {
        void WriteToXml(ExportXmlContent writer);
    }

    /// <summary>
    /// Reads a single domain object from the import xml.
    /// </summary>
    internal interface IXmlDomainObject : IXml
    {
        /// <summary>
        /// Reads one object, and its bool return reports the outcome.
        /// </summary>
        bool ReadFromXml(ImportXmlContent reader);
    }

    /// <summary>
    /// Reads a list of domain objects from the import xml.
    /// </summary>
    internal interface IXmlDomainObjectList : IXml
    {
        /// <summary>
        /// The list form returns a nullable bool, so a caller must handle null as a third outcome
        /// beside true and false.
        /// </summary>
        bool? ReadFromXml(List<ImportXmlContent> importXmlContents);
    }
}

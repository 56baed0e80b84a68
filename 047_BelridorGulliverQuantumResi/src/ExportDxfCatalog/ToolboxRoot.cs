/*
 * Builds the top level of a toolbox export from device lists grouped by category, making one
 * ToolboxSection per category. Its text is the sections joined by newlines, WriteToStream writes
 * that text, and GetRowCount adds up the sections' counts.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.ExportDxfCatalog
{
    class ToolboxRoot : IToolboxExportItem
    {
        public List<ToolboxSection> ToolboxSections { get; private set; }

        public ToolboxRoot(ObservableDictionary<string, ObservableCollection<IDeviceModel>> categorizedDeviceList)
        {
            ToolboxSections = new List<ToolboxSection>();
            foreach (var category in categorizedDeviceList.Keys)
            {
                var toolboxSection = new ToolboxSection(category, categorizedDeviceList[category]);
                // Categories with no qualifying devices leave no empty section in the output or in
                // the row count.
                if (toolboxSection.ToolboxIcons.Count > 0)
                {
                    ToolboxSections.Add(toolboxSection);

                }
            }
        }

        public override string ToString()
        {
            return string.Join("\n", ToolboxSections);
        }

        public void WriteToStream(StreamWriter sw)
        {
            sw.Write(this);
        }

        public int GetRowCount()
        {
            return ToolboxSections.Sum(section => section.GetRowCount());
        }
    }
}

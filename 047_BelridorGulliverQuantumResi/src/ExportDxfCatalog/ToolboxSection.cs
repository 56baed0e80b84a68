/*
 * Turns one category's devices into a named section of ToolboxIcon entries, keeping only devices
 * whose IsFiltered flag is set. Its text is the name followed by one line per icon.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.ExportDxfCatalog
{
    class ToolboxSection : IToolboxExportItem
    {
        public string Name { get; private set; }
        public List<ToolboxIcon> ToolboxIcons { get; private set; }

        public ToolboxSection(string name, ObservableCollection<IDeviceModel> icons) 
        {
            Name = name;
            ToolboxIcons = new List<ToolboxIcon>();
            foreach (var icon in icons)
            {

                // Every device is handled as a FamilyCategoryInfoModelView, and its description
                // and model infos feed the icon.
                var item = icon as FamilyCategoryInfoModelView;
                if (item.IsFiltered)
                {

                    
                    ToolboxIcons.Add(new ToolboxIcon(item.Description, item.ModelInfos));
                }
            }
        }
        public override string ToString()
        {
            return Name + "\n" + string.Join("\n", ToolboxIcons);
        }

        public void WriteToStream(StreamWriter sw)
        {
            sw.Write(this);
        }

        public int GetRowCount()
        {
            // 2 is added to the icons' total, so icons reporting 1, 1 and 2 rows give 6.
            return 2 + ToolboxIcons.Sum(icon => icon.GetRowCount());
        }
    } 
}

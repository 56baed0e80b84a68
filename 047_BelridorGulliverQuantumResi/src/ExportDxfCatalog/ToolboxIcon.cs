/*
 * Wraps a named icon as a list of catalogue rows, building one row per model info from its
 * schematic image name, base model number and description. Its text is those rows joined by
 * newlines, with none after the last, and its row count equals the number of model infos.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.QuantumResi.ExportDxfCatalog;


internal class ToolboxIcon : IToolboxExportItem
{
    public string Name { get; private set; }
    public List<ToolboxModel> ToolboxModels { get; private set; }
    
    public ToolboxIcon(string name, IList<ModelInfo> modelInfos)
    {
        Name = name;
        ToolboxModels = new List<ToolboxModel>();
        foreach (ModelInfo modelInfo in modelInfos)
        {
            string imageName = modelInfo.GetImageName(ImageType.Schematic);
            ToolboxModels.Add(new ToolboxModel(imageName, modelInfo.BelridorModelNumberBase, modelInfo.Description));
        }
    }

    public override string ToString()
    {
        return string.Join("\n", ToolboxModels);
    }

    public void WriteToStream(StreamWriter sw)
    {
        sw.Write(this);
    }

    public int GetRowCount()
    {
        return ToolboxModels.Sum(model => model.GetRowCount());
    }
}

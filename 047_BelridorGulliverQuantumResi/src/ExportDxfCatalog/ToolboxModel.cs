/*
 * One catalogue row: block name, model number and description. Its text starts with two spaces,
 * right-aligns block name and model number in 20-character fields without cutting longer values,
 * and separates fields with "  -  "; block "AB" gets 18 pad spaces. It always counts as one row.
 */
using System.IO;

namespace Belridor.Gulliver.QuantumResi.ExportDxfCatalog;

internal class ToolboxModel : IToolboxExportItem
{
    public string BlockName { get; private set; }
    public string ModelNumber { get; private set; }
    public string Description { get; private set; }


    public ToolboxModel(string blockName, string modelNumber, string description)
    {
        BlockName = blockName;
        ModelNumber = modelNumber;
        Description = description;
    }

    public override string ToString()
    {
        return "  " + string.Format("{0,20}",BlockName) + "  " + "-"+ "  " + string.Format("{0,20}",ModelNumber) + "  " + "-" + "  " + Description;
    }

    public void WriteToStream(StreamWriter sw)
    {
        sw.Write(this);
    }

    public int GetRowCount()
    {
        return 1;
    }
}

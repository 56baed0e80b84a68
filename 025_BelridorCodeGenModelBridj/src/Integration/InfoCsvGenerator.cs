/*
 * Writes the context's record ID assignments into CSV files in the root resource's source folder,
 * one file per assignment kind, then a file holding each object table's highest ID.
 */
using System;
using System.IO;
using System.Linq;

namespace Belridor.CodeGen.ModelBridj.Integration;

public class InfoCsvGenerator
{
    public InfoCsvGenerator(
        InfoDataContext context)
    {
        Context = context;
    }

    public InfoDataContext Context { get; }

    private TextWriter OpenCsv(string csvName)
    {
        var csvPath = Path.Combine(Context.RootResource.SourcePath, csvName);
        // StreamWriter creates the file or overwrites an existing one, so each run replaces
        // earlier output.
        return new StreamWriter(csvPath);
    }
    private void WriteCsvLine(TextWriter writer, IdAssignment assignment)
    {
        // Fields are TypeName, IdValue, Key, Prefix and AssignmentType; only Key is wrapped in
        // double quotes.
        writer.WriteLine($"{assignment.TypeName},{assignment.IdValue},\"{assignment.Key}\",{assignment.Prefix},{assignment.AssignmentType}");

    }
    private void WriteRecordAssignments()
    {
        // All three files are opened before the loop, so each is recreated even when it gets no
        // lines; assignments of any other type go to none of them.
        using var autoWriter = OpenCsv("_ids_auto.ids.csv");
        using var userWriter = OpenCsv("_ids_specified.ids.csv");
        using var refWriter = OpenCsv("_ids_ref.ids.csv");
        foreach (var assignment in Context.RecordAssignments) {
            switch (assignment.AssignmentType) {
            case IdAssignmentType.Auto:
                WriteCsvLine(autoWriter, assignment);
                break;
            case IdAssignmentType.Specified:
                WriteCsvLine(userWriter, assignment);
                break;
            case IdAssignmentType.Ref:
                // Ref assignments whose prefix ends in ".unknown." are left out of the ref file.
                if (!assignment.Prefix.EndsWith(".unknown.")) {
                    WriteCsvLine(refWriter, assignment);
                }
                break;
            }

        }
    }

    
    private void WriteMaxAssignments()
    {
        using var maxWriter = OpenCsv("_ids_max.ids.csv");
        // Only object tables with a positive MaxIdValue are written, sorted by record type name,
        // each as a Max assignment keyed "#max".
        foreach (var objectTable in Context.ObjectTables.Values.OfType<InfoObjectTable>().Where(t => t.MaxIdValue > 0).OrderBy(t => t.RecordTypeName)) {
            var maxAssignment = new IdAssignment(Prefix: "/#.unknown.", objectTable.RecordTypeName, Key: "#max", objectTable.MaxIdValue, IdAssignmentType.Max);
            WriteCsvLine(maxWriter, maxAssignment);
        }
    }
    public void WriteCsv()
    {
        WriteRecordAssignments();
        WriteMaxAssignments();
    }
}

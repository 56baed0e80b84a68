/*
 * Drives one full load. LoadContext reports the paths, loads the resource definitions, reads
 * cached ids and manual scripts, then builds the resource and returns the shared context. Ids come
 * from every *.ids.csv file under the data path, where each row names a type, id, key and prefix,
 * and they are stored as cached assignments on the matching object table.
 */
using Belridor.CodeGen.ModelBridj.Bridj;
using Microsoft.VisualBasic.FileIO;
using System.Linq;
using System.Runtime.CompilerServices;
using System;
using Belridor.CodeGen.ModelBridj.Sql;

namespace Belridor.CodeGen.ModelBridj.Integration;

/// <summary>
/// Information we read and howe it is organized
/// </summary>
public class InfoDataLoader(string? dataPath = null, string? outputPath = null)
{
    /// <summary>
    /// Context
    /// </summary>
    public InfoDataContext Context { get; } = new InfoDataContext(dataPath, outputPath);

    public IBridjOutput Output => Context.Output;

    /// <summary>
    /// Data path
    /// </summary>
    public string DataPath => Context.DataPath;

    /// <summary>
    /// The output path
    /// </summary>
    public string OutputPath => Context.OutputPath;

    public InfoDataContext LoadContext()
    {
        Output.ReportDiagnosticInfo($"DataPath = {DataPath}");
        Output.ReportDiagnosticInfo($"OutputPath = {OutputPath}");

        // Prep - load information / assert types

        Context.LoadBridjResource();

        // Must follow LoadBridjResource, because each CSV row is matched against the object tables
        // the table directives registered. It must also come before the build so that references
        // can resolve to these ids.
        LoadIdValues();

        Context.BuildBridjResource();
        return Context;
    }

    /// <summary>
    /// Load id values
    /// </summary>
    private void LoadIdValues()
    {
        LoadCsvDir(new DirectoryInfo(DataPath));

        DataScriptProcessor processor = new(Context);
        processor.LoadManualScripts();
    }

    /// <summary>
    /// Load CSV directory
    /// </summary>
    /// <param name="csvDir"></param>
    private void LoadCsvDir(DirectoryInfo csvDir)
    {
        // Files in a folder are read before its subfolders, and the recursion goes to any depth.
        foreach (FileInfo file in csvDir.GetFiles("*.ids.csv"))
        {
            LoadCsvFile(file);
        }
        foreach (DirectoryInfo dir in csvDir.GetDirectories())
        {
            LoadCsvDir(dir);
        }
    }

    /// <summary>
    /// Load the id assignments from a CSV file
    /// </summary>
    /// <param name="csvFile"></param>
    private void LoadCsvFile(FileInfo csvFile)
    {
        using StreamReader streamReader = new(csvFile.FullName);
        using TextFieldParser parser = new(streamReader)
        {
            TextFieldType = FieldType.Delimited,
            Delimiters = [","],
            HasFieldsEnclosedInQuotes = true,
        };
        // ReadFields returns null at end of input, which ends the loop.
        while (parser.ReadFields() is { } fieldArray)
        {
            List<string>? fields = fieldArray?.ToList();
            if (fields == null) return;
            if (fields.Count < 3)
            {
                Output.ReportWarning("Not enough fields in " + string.Join(",", fields) + " in " + csvFile.Name);
                continue;
            }

            // Rows are typename, id, key, prefix. A missing fourth field becomes empty and is then
            // skipped by the prefix check, so in practice four fields are required.
            if (fields.Count < 4)
            {
                fields.Add(""); // null or empty is prefix
            }
            string typename = fields[0];
            // A non-numeric id throws FormatException, which stops reading this file and
            // propagates out of LoadContext.
            long id = long.Parse(fields[1]);
            string key = fields[2];

            string prefix = fields[3];
            if (string.IsNullOrEmpty(prefix))
            {
                Output.ReportWarning("no prefix given on " + string.Join(",", fields) + " in " + csvFile.Name);
                continue;
            }

            // Prefixes are normalised to start with / and, unless they are just /, to end with a
            // dot. So core becomes /core., and /core. is left unchanged.
            if (!prefix.StartsWith('/')) prefix = '/' + prefix;

            if (prefix != "/" && !prefix.EndsWith('.')) prefix += ".";

            if (!Context.ObjectTables.TryGetValue(typename, out InfoObjectTableBase? table))
            {
                // Unknown types starting with _ are skipped without a warning.
                if (!typename.StartsWith('_')) Output.ReportWarning("Could not find " + typename);
                continue;
            }

            // Only InfoObjectTable accepts ids, so a table with neither an id block nor a single
            // integer key field produces a warning instead.
            if (table is InfoObjectTable objectTable)
            {
                objectTable.SetIdValue(prefix, key, id, IdAssignmentType.Cached);
            }
            else
            {
                Output.ReportWarning("Cannot set id on unqualified type " + typename);
            }
        }
    }

}

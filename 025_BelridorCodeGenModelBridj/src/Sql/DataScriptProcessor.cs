/*
 * Keeps SQL data scripts in line with record ID assignments by reading each script line by line,
 * tracking `-- #mb:record Type --` … `-- #mb:end Type --` blocks and the IDs inside them. Loading
 * registers every ID found in a block with the context: annotated ones under their resource ident
 * as cached, the rest as used under a per-file, per-line key. Updating rewrites each script
 * through a temporary file, correcting the ident after each `#mb:` annotation to the one now
 * assigned. It also inserts annotation lines for newly added or generated IDs just above the block
 * end. Both passes share ProcessScriptFile and ParseScriptLine, which enforce block nesting and
 * annotation syntax and throw fatal errors on violations.
 */
using System.Text;
using System.Text.RegularExpressions;
using Belridor.CodeGen.ModelBridj.Bridj;
using Belridor.CodeGen.ModelBridj.Integration;

namespace Belridor.CodeGen.ModelBridj.Sql;

public partial class DataScriptProcessor : SqlProcessorBase
{
    public DataScriptProcessor(InfoDataContext context)
        : base(context)
    {
    }

    public void LoadManualScripts()
    {
        LoadManualScripts(InfoDatabase.ModelInfo, InfoDatabase.ReferenceInfo);
    }

    public void LoadManualScripts(params InfoDatabase[] databases)
    {
        foreach (var db in databases)
        {
            // Directory.GetFiles with a pattern only searches the top directory, so scripts in
            // subfolders are ignored.
            var dir = GetDataScriptsDirectoryPath(db);
            var files = Directory.GetFiles(dir, "*.sql");
            
            foreach (var fileName in files)
            {
                LoadManualScript(fileName);
            }
        }
    }
    
    private void LoadManualScript(string fileName)
    {
        ProcessScriptFile(
            fileName,
            lineInfo =>
                {
                    // Only lines inside a block with an ID register anything; the ID comes from a
                    // VALUES tuple, from an annotation, or both when they agree.
                    if (lineInfo.RecordType != null && 
                        lineInfo.IdValue.HasValue)
                    {
                        // Both parts are set only when the annotation ident starts with '/' and
                        // contains `.Type.`, so the ID is cached under that resource ident.
                        if (lineInfo.ResourcePrefix != null && lineInfo.RecordKey != null)
                        {
                            Context.SetRecordId(
                                lineInfo.ResourcePrefix,
                                lineInfo.RecordType,
                                lineInfo.RecordKey,
                                lineInfo.IdValue.Value,
                                IdAssignmentType.Cached);
                        }
                        else
                        {
                            // Without a usable ident the ID is still reserved as used, under a
                            // synthetic key per file and line such as `Line12`, so it cannot be
                            // handed out again.
                            Context.SetRecordId(
                                $"/#datascripts.{Path.GetFileName(fileName)}.",
                                lineInfo.RecordType,
                                $"Line{lineInfo.LineNumber}",
                                lineInfo.IdValue.Value,
                                IdAssignmentType.Used);
                        }
                    }
                });
    }

    

    public void UpdateManualScripts()
    {
        UpdateManualScripts(InfoDatabase.ModelInfo, InfoDatabase.ReferenceInfo);
    }

    public void UpdateManualScripts(params InfoDatabase[] databases)
    {
        foreach (var db in databases)
        {
            var dir = GetDataScriptsDirectoryPath(db);
            var files = Directory.GetFiles(dir, "*.sql");
            
            foreach (var fileName in files)
            {
                UpdateManualScript(fileName);
            }
        }
    }

    private void UpdateManualScript(string fileName)
    {
        var tempFileName = fileName + ".tmp";
        try
        {
            var hasChanged = false;
            // Highest ID seen so far in the current block; raw tuple IDs count too, so new lines
            // are only added for IDs above every ID already present.
            var highestId = 0L;
            
            using var tempFile = new StreamWriter(tempFileName, false, Encoding.UTF8);
            
            ProcessScriptFile(
                fileName,
                lineInfo =>
                {
                    var line = lineInfo.Line;
                    
                    if (lineInfo.IdValue != null)
                    {
                        if (lineInfo.IdValue > highestId) highestId = lineInfo.IdValue.Value;
                        
                        // Only annotated lines are rewritten; lines with just a raw tuple ID are
                        // copied unchanged.
                        if (lineInfo.TokenType == TokenType.RecordId)
                        {
                            // Compare the ident of this line with what it should be.
                            // If they are different, replace the ident
                            var originalIdent = lineInfo.Ident ?? "(unused)";
                            // Both sides fall back to "(unused)", so an annotation reading `#mb:42
                            // (unused)` stays as is while ID 42 has no assignment of this type.
                            var assignedIdent = 
                                AssignmentsById.TryGetValue((lineInfo.RecordType, lineInfo.IdValue.Value), out var assignment) 
                                    ? assignment.Ident 
                                    : "(unused)";
                            if (assignedIdent != originalIdent)
                            {
                                hasChanged = true;
                                // Rebuilt from PreToken so the SQL text and its `--` are kept, and
                                // everything after `#mb:` becomes the ID, a tab and the assigned
                                // ident.
                                line = $"{lineInfo.PreToken}#mb:{lineInfo.IdValue}\t{assignedIdent}";
                            }
                        }
                    }
                    
                    if (lineInfo.TokenType == TokenType.BlockEnd)
                    {
                        // Example: a block holding IDs 10, 11 and 12, with generated assignments
                        // 13 and 15 of the same type, gets two lines written in ascending order. A
                        // blank line follows them, all ahead of the end line.
                        var newKeys = 
                            Context.RecordAssignments
                                .Where(a => a.TypeName == lineInfo.RecordType &&
                                            a.AssignmentType is IdAssignmentType.Auto or IdAssignmentType.Specified &&
                                            a.IdValue > highestId)
                                .OrderBy(a => a.IdValue)
                                .ToList();
                        
                        if (newKeys.Count > 0)
                        {
                            hasChanged = true;
                            
                            // Generate lines for the new IDs
                            foreach (var newKey in newKeys)
                            {
                                // The prefix is taken from the end line, so inserted annotations
                                // copy its indentation and `--`.
                                tempFile.WriteLine($"{lineInfo.PreToken}#mb:{newKey.IdValue}\t{newKey.Ident}");
                            }
                            
                            tempFile.WriteLine();
                        }

                        // Reset so a later block, even of the same type, only compares against its
                        // own IDs.
                        highestId = 0;
                    }
                    
                    // Written after any inserted lines, which therefore always land above the end
                    // marker.
                    tempFile.WriteLine(line);
                });
            
            // Closing flushes and releases the temporary file before it is moved over the
            // original.
            tempFile.Close();
            
            // Unchanged scripts are left untouched on disk.
            if (hasChanged) File.Move(tempFileName, fileName, overwrite: true);
        }
        finally
        {
            // Removes the temporary file when nothing changed or when processing threw; after a
            // move it no longer exists.
            if (File.Exists(tempFileName)) File.Delete(tempFileName);
        }
    }

    private enum TokenType
    {
        None,
        BlockStart,
        BlockEnd,
        RecordId
    }
    
    /// <summary>
    /// RecordType is the open block's type, or the new type on a start line, and null outside any
    /// block.
    /// </summary>
    private record ScriptLineInfo(
        string FileName, 
        int LineNumber, 
        string Line, 
        string RecordType, 
        TokenType TokenType = TokenType.None,
        int? TokenIndex = null,
        long? IdValue = null,
        string? ResourcePrefix = null,
        string? RecordKey = null)
    {
        /// <summary>
        /// Text before `#mb:`, or the whole line when there is no token, because `^0` slices to the
        /// end.
        /// </summary>
        public string PreToken => Line[..(TokenIndex ?? ^0)];
        public string? Ident => RecordKey == null ? null : ResourcePrefix + RecordType + "." + RecordKey;
    }
    
    /// <summary>
    /// Matches only a line that is nothing but a comment such as `-- #mb:record Color --`,
    /// including the closing `--`.
    /// </summary>
    [GeneratedRegex(@"^\s*--\s*#mb:(record|end)\s+(\w+)\s*--")]
    private static partial Regex BlockRegex();
    
    /// <summary>
    /// Captures the first number of a tuple row such as `(42,` or `, (42,`.
    /// </summary>
    [GeneratedRegex(@"^\s*(?:,\s*)?\((\d+)\s*,")]
    private static partial Regex RawIdRegex();
    
    /// <summary>
    /// Captures the ID and takes the rest of the line as the ident.
    /// </summary>
    [GeneratedRegex(@"--\s*#mb:(\d+)\s+(.*)$")]
    private static partial Regex NamedIdRegex();

    /// <summary>
    /// Returns the exception so callers can throw it, with the message prefixed by file and line.
    /// </summary>
    private BridjException ReportFatalError(ScriptLineInfo lineInfo, string message)
    {
        return Context.Output.ReportFatalError($"{lineInfo.FileName}:{lineInfo.LineNumber}: {message}");
    }
    
    private void ReportWarning(ScriptLineInfo lineInfo, string message)
    {
        Context.Output.ReportWarning($"{lineInfo.FileName}:{lineInfo.LineNumber}: {message}");
    }
    
    /// <summary>
    /// processLine sees each line before the block state changes, so a start line is handled as
    /// outside a block and an end line as still inside.
    /// </summary>
    private void ProcessScriptFile(string fileName, Action<ScriptLineInfo> processLine)
    {
        var lineNumber = 0;
        ScriptLineInfo? recordStartLineInfo = null;
        foreach (var originalLine in File.ReadLines(fileName))
        {
            lineNumber++;
            var lineInfo = ParseScriptLine(fileName, lineNumber, originalLine, recordStartLineInfo);
                
            processLine(lineInfo);
                
            if (lineInfo.TokenType == TokenType.BlockStart)
            {
                recordStartLineInfo = lineInfo;
            }
            if (lineInfo.TokenType == TokenType.BlockEnd)
            {
                recordStartLineInfo = null;
            }
        }

        if (recordStartLineInfo != null)
        {
            // Raised only after every line has been processed; during an update the partial
            // temporary file is then removed by the caller's finally block.
            throw ReportFatalError(recordStartLineInfo, $"#mb:record {recordStartLineInfo.RecordType} is never closed");
        }
    }

    private ScriptLineInfo ParseScriptLine(
        string fileName,
        int lineNumber,
        string line,
        ScriptLineInfo? recordStartLineInfo)
    {
        var recordType = recordStartLineInfo?.RecordType;
        var lineInfo = new ScriptLineInfo(fileName, lineNumber, line, recordType);
        
        // Raw tuple IDs are read only inside a block.
        if (recordType != null) 
        {
            var rawIdMatch = RawIdRegex().Match(line);
            if (rawIdMatch.Success && long.TryParse(rawIdMatch.Groups[1].Value, out var rawId))
            {
                lineInfo = lineInfo with { IdValue = rawId };
            }
        }

        var tokenIndex = line.IndexOf("#mb:", StringComparison.Ordinal);
        // A line without a token returns with TokenType None, possibly carrying a raw ID.
        if (tokenIndex < 0) return lineInfo;

        lineInfo = lineInfo with { TokenIndex = tokenIndex };
        
        // For example, `(5, 'x'), -- #mb:5 /r.Color.Red` passes because the text before the token
        // ends with `--`.
        if (!lineInfo.PreToken.Trim().EndsWith("--"))
            throw ReportFatalError(lineInfo, "'#mb:' must be preceded by '--'");

        var blockMatch = BlockRegex().Match(line);
        if (blockMatch.Success)
        {   
            var blockRecordType = blockMatch.Groups[2].Value;
            var blockType = blockMatch.Groups[1].Value;
            if (blockType == "record")
            {
                if (recordType != null)
                {
                    // Blocks cannot nest.
                    throw ReportFatalError(lineInfo, $"#mb:record {blockRecordType} encountered while #mb:record {recordType} from line {recordStartLineInfo!.LineNumber} is still open");
                }
                return lineInfo with { TokenType = TokenType.BlockStart, RecordType = blockRecordType };
            }
            else if (blockType == "end")
            {
                // end command                
                if (recordType == null)
                {
                        throw ReportFatalError(lineInfo, $"#mb:end {blockRecordType} without corresponding #mb:record start line");
                }
                if (blockRecordType != recordType)
                {
                    throw ReportFatalError(lineInfo, $"#mb:end {blockRecordType} does not match #mb:record {recordType} from line {recordStartLineInfo!.LineNumber}");
                }
                
                return lineInfo with { TokenType = TokenType.BlockEnd };
            }
            else throw new InvalidOperationException();
        }
        
        var idMatch = NamedIdRegex().Match(line);
        if (idMatch.Success && long.TryParse(idMatch.Groups[1].Value, out var idValue))
        {
            // An annotation outside a block is fatal, and so is `(5,` on a line annotated `#mb:6`.
            if (recordType == null) throw ReportFatalError(lineInfo, $"ID annotation #mb:{idValue} found without a containing #mb:record block");
            if (lineInfo.IdValue != null && lineInfo.IdValue != idValue) 
                throw ReportFatalError(lineInfo, $"ID annotation #mb:{idValue} does not match id {lineInfo.IdValue} in the SQL data");

            lineInfo = lineInfo with { TokenType = TokenType.RecordId, IdValue = idValue };
            
            var ident = idMatch.Groups[2].Value;
            if (ident.StartsWith('/'))
            {
                // Example: ident `/x/y.Color.Red` with type Color finds `.Color.` at index 4. That
                // gives ResourcePrefix `/x/y.` and RecordKey `Red`, from which Ident rebuilds the
                // original text.
                var typeIndex = ident.IndexOf("." + recordType + ".", StringComparison.Ordinal);
                if (typeIndex >= 0)
                {
                    lineInfo = lineInfo with 
                    {
                        ResourcePrefix = ident.Substring(0, typeIndex + 1),
                        RecordKey = ident[(typeIndex + recordType.Length + 2)..]
                    };
                }
                else
                {
                    ReportWarning(lineInfo, $"Ident for #mb:{idValue} does not contain .{recordType}. - {ident}");
                }
            }
            else if (ident != "(unused)")
            {
                ReportWarning(lineInfo, $"Ident for #mb:{idValue} does not start with / - {ident}");
            }

            return lineInfo;
        }
        
        // `#mb:` was present but matched neither a block marker nor an ID annotation.
        throw ReportFatalError(lineInfo, $"Invalid #mb: token");
    }
}

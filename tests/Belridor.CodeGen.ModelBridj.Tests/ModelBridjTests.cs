/*
 * Runs the model bridge end to end on a throwaway copy of the example tree. CopyExample copies the
 * example folder next to the test binaries into a new temp folder, Edit patches one file in that
 * copy, and Run calls Program.Main with the data folder and the root. Tests then either load an
 * InfoDataContext to inspect id assignments, or run the whole program and read the SQL scripts,
 * project file, manual scripts and id CSV files it writes. Every test starts from its own copy
 * because each run rewrites files in the tree. Error tests expect a BridjException and match the
 * start or the end of its message.
 */
using Belridor.CodeGen.ModelBridj;
using Belridor.CodeGen.ModelBridj.Bridj;
using Belridor.CodeGen.ModelBridj.Integration;
using Xunit;

namespace Belridor.CodeGen.ModelBridj.Tests;

public class ModelBridjTests
{
    /// <summary>A fresh copy of the README's example tree, since every run rewrites it.</summary>
    internal static string CopyExample()
    {
        string source = Path.Combine(AppContext.BaseDirectory, "example");
        // The "N" format gives 32 hex digits with no hyphens, so each call gets a root folder of
        // its own and parallel tests never share files.
        string root = Path.Combine(Path.GetTempPath(), "modelbridj-" + Guid.NewGuid().ToString("N"));
        foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
        {
            // GetRelativePath keeps the subfolder layout, so
            // example/InfoObjectsData/Data/colors.jsonc lands at
            // root/InfoObjectsData/Data/colors.jsonc.
            string target = Path.Combine(root, Path.GetRelativePath(source, file));
            // CreateDirectory does nothing when the folder already exists, so later files in the
            // same folder reuse it.
            Directory.CreateDirectory(Path.GetDirectoryName(target)!);
            File.Copy(file, target);
        }
        return root;
    }

    /// <summary>
    /// This folder holds the .jsonc data and the .ids.csv files. It is the first argument both to
    /// Program.Main and to InfoDataLoader.
    /// </summary>
    internal static string DataPath(string root) => Path.Combine(root, "InfoObjectsData", "Data");

    /// <summary>
    /// The arguments come in the same order InfoDataLoader takes them: the data folder, then the
    /// root that holds the database projects.
    /// </summary>
    internal static void Run(string root) => Program.Main([DataPath(root), root]);

    private static void Edit(string root, string relativePath, string oldText, string newText)
    {
        string path = Path.Combine(root, relativePath);
        string text = File.ReadAllText(path);
        // Asserting first makes a pattern that no longer occurs fail the test here, instead of
        // leaving the file unchanged. Replace rewrites every occurrence, not just the first.
        Assert.Contains(oldText, text);
        File.WriteAllText(path, text.Replace(oldText, newText));
    }

    [Fact]
    public void LoadContext_ResolvesRecordsMacrosAndIds()
    {
        string root = CopyExample();
        InfoDataContext context = new InfoDataLoader(DataPath(root), root).LoadContext();

        // Each assignment is flattened to "Ident=IdValue AssignmentType", such as
        // "/colors.Colors.cool=3 Specified", so each check below is one string lookup.
        string[] ids = context.RecordAssignments.Select(a => $"{a.Ident}={a.IdValue} {a.AssignmentType}").ToArray();
        Assert.Contains("/colors.Colors.cool=3 Specified", ids);   // #id in the data
        Assert.Contains("/colors.Colors.warm=7 Auto", ids);        // cached in seed.ids.csv
        Assert.Contains("/colors.Colors.amber=8 Auto", ids);       // next above the highest
        Assert.Contains("/fixtures.Fixtures.service=100 Auto", ids); // cached in a manual script
        Assert.Contains("/fixtures.@pendants.hall.Fixtures.lamp=2 Auto", ids); // built by the macro
        Assert.Contains("/_Vendors.acme=5 Ref", ids);              // external record
    }

    [Fact]
    public void ProcessDataScripts_WritesMergeScriptsAndProjectItems()
    {
        string root = CopyExample();
        string generated = Path.Combine(root, "ModelInfoSQLDatabase", "DataScripts", "Generated");
        // A stale script is planted in Generated so the test can show that the run removes files
        // it did not produce (checked below).
        Directory.CreateDirectory(generated);
        File.WriteAllText(Path.Combine(generated, "data_Stale.sql"), "-- old");

        Run(root);

        // Macro parameter, alias reference, defaults and the external id all land in the row.
        string fixtures = File.ReadAllText(Path.Combine(generated, "data_Fixture.sql"));
        // In this row, 8 is amber's Auto id and 5 is acme's Ref id, both from the load test. The
        // "#mb:" annotation and the record's ident follow after a tab.
        Assert.Contains("(2, 'Hall pendant', 8, 40, 5)\t-- #mb:2\t/fixtures.@pendants.hall.Fixtures.lamp", fixtures);
        Assert.Contains("(100, 'Service lamp', 3, 10, 5)", fixtures);
        string tags = File.ReadAllText(Path.Combine(generated, "data_FixtureTag.sql"));
        Assert.Contains("(100, 1, 'dimmable')", tags);
        // The populate script calls each generated data procedure through EXEC.
        Assert.Contains("EXEC [dbo].[data_FixtureTag]", File.ReadAllText(Path.Combine(generated, "_PopulateBridjData.sql")));
        Assert.False(File.Exists(Path.Combine(generated, "data_Stale.sql")));

        string project = File.ReadAllText(Path.Combine(root, "ModelInfoSQLDatabase", "ModelInfoSQLDatabase.sqlproj"));
        // Data scripts are Build items and the populate script is a None item, so only the data
        // scripts are compiled into the database project.
        Assert.Contains(@"<Build Include=""DataScripts\Generated\data_Fixture.sql"" />", project);
        Assert.Contains(@"<None Include=""DataScripts\Generated\_PopulateBridjData.sql"" />", project);
    }

    [Fact]
    public void UpdateManualScripts_RewritesIdentsAndAddsNewIds()
    {
        string root = CopyExample();
        Run(root);

        string fixtures = File.ReadAllText(Path.Combine(root, "ModelInfoSQLDatabase", "DataScripts", "Manual.sql"));
        // The text after the tab is the ident that holds the id, or "(unused)" when no record has
        // it, as with 101 here.
        Assert.Contains("(101, 'Spare lamp') -- #mb:101\t(unused)", fixtures);
        Assert.Contains("-- #mb:100\t/fixtures.Fixtures.service", fixtures);

        string[] colors = File.ReadAllLines(Path.Combine(root, "ReferenceInfoSQLDatabase", "DataScripts", "Manual.sql"));
        // Slicing end-4..end takes the four lines before the end marker: the Colors annotations in
        // id order, then a blank line. The marker itself is excluded.
        int end = Array.IndexOf(colors, "-- #mb:end Colors --");
        Assert.Equal(["-- #mb:3\t/colors.Colors.cool", "-- #mb:7\t/colors.Colors.warm", "-- #mb:8\t/colors.Colors.amber", ""], colors[(end - 4)..end]);
    }

    [Fact]
    public void WriteCsv_KeepsIdsFromRunToRun()
    {
        string root = CopyExample();
        Run(root);
        string data = DataPath(root);
        // The CSV columns are record type, id, quoted key, path prefix and assignment type. The
        // max file keeps, per record type, the highest id under the key "#max".
        Assert.Contains("Colors,3,\"cool\",/colors.,Specified", File.ReadAllLines(Path.Combine(data, "_ids_specified.ids.csv")));
        Assert.Contains("_Vendors,5,\"acme\",/,Ref", File.ReadAllLines(Path.Combine(data, "_ids_ref.ids.csv")));
        Assert.Contains("Colors,8,\"#max\",/#.unknown.,Max", File.ReadAllLines(Path.Combine(data, "_ids_max.ids.csv")));

        // The next run reads the written ids back: a new color goes above the stored maximum.
        File.Delete(Path.Combine(data, "seed.ids.csv"));
        // Without seed.ids.csv, the second run must rely on the .ids.csv files the first run
        // wrote. Red is inserted before amber, yet amber keeps 8 and red gets 9, so ids follow the
        // stored values rather than the order in the file.
        Edit(root, "InfoObjectsData/Data/colors.jsonc", "\"amber\":", "\"red\": { \"name\": \"Red\" },\n    \"amber\":");
        Run(root);
        string[] auto = File.ReadAllLines(Path.Combine(data, "_ids_auto.ids.csv"));
        Assert.Contains("Colors,7,\"warm\",/colors.,Auto", auto);
        Assert.Contains("Colors,8,\"amber\",/colors.,Auto", auto);
        Assert.Contains("Colors,9,\"red\",/colors.,Auto", auto);
    }

    [Fact]
    public void CachedIdGivesWayToSpecifiedId()
    {
        string root = CopyExample();
        Edit(root, "InfoObjectsData/Data/colors.jsonc", "\"warm\": {", "\"warm\": { \"#id\": 20,");
        InfoDataContext context = new InfoDataLoader(DataPath(root), root).LoadContext();
        Assert.True(context.TryGetRecordAssignment("/colors.", "Colors", "warm", out IdAssignment? warm));
        Assert.Equal((20L, IdAssignmentType.Specified), (warm.IdValue, warm.AssignmentType));
        // The specified 20 replaces warm's cached 7. Amber has no cached id, so it goes one above
        // the new highest: 20 + 1 = 21.
        Assert.Equal(21L, context.GetRecordId("/colors.", "Colors", "amber"));
    }

    /// <summary>
    /// Each row gives the data file, the text to replace, its replacement and the expected start of
    /// the message. The fourth row deletes the $plural line outright.
    /// </summary>
    [Theory]
    [InlineData("colors.jsonc", "\"cool\": { \"#id\": 3,", "\"cool\": { \"#id\": 3, \"#ref\": 4,", "/colors.Colors.cool: can't specify both #id and #ref")]
    [InlineData("fixtures.jsonc", "\"$color.warm\"", "\"$color.purple\"", "Could not resolve $color.purple in /colors.Colors")]
    [InlineData("colors.jsonc", "\"#alias.color\": \"/colors.Colors\"", "\"#alias.color\": [\"/colors.Colors\", \"/Fixtures\"]", "All targets for color must refer to the same record type")]
    [InlineData("fixtures.jsonc", "\"$plural\": \"@pendants\",", "", "Required property $plural missing")]
    public void DataMistakesStopTheRun(string file, string oldText, string newText, string message)
    {
        string root = CopyExample();
        Edit(root, Path.Combine("InfoObjectsData", "Data", file), oldText, newText);
        BridjException error = Assert.Throws<BridjException>(() => Run(root));
        // Data errors are matched at the start of the message, and manual-script errors at the end
        // (below).
        Assert.StartsWith(message, error.Message);
    }

    /// <summary>
    /// The three rows cover a record block with no end marker, an annotation without "--", and an
    /// annotation whose id differs from the row's id.
    /// </summary>
    [Theory]
    [InlineData("-- #mb:end Fixtures --", "", "#mb:record Fixtures is never closed")]
    [InlineData("'Spare lamp') -- #mb:101", "'Spare lamp') #mb:101", "'#mb:' must be preceded by '--'")]
    [InlineData("(101, 'Spare lamp') -- #mb:101", "(102, 'Spare lamp') -- #mb:101", "ID annotation #mb:101 does not match id 102 in the SQL data")]
    public void ManualScriptMistakesStopTheRun(string oldText, string newText, string message)
    {
        string root = CopyExample();
        Edit(root, Path.Combine("ModelInfoSQLDatabase", "DataScripts", "Manual.sql"), oldText, newText);
        BridjException error = Assert.Throws<BridjException>(() => Run(root));
        Assert.EndsWith(message, error.Message);
    }
}

using System.Globalization;
using Belridor.CodeGen.ModelBridj;
using Xunit;

namespace Belridor.CodeGen.ModelBridj.Tests;

/// <summary>
/// Issue 118: the generated scripts write fractional numbers with a point whatever the machine's culture.
/// </summary>
public class Issue118MendsTests_h4
{
    [Fact]
    public void AFractionalValueIsWrittenWithAPointUnderACommaCulture()
    {
        string root = Path.Combine(Path.GetTempPath(), "modelbridj-" + Guid.NewGuid().ToString("N"));
        string source = Path.Combine(AppContext.BaseDirectory, "example");
        foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
        {
            string target = Path.Combine(root, Path.GetRelativePath(source, file));
            Directory.CreateDirectory(Path.GetDirectoryName(target)!);
            File.Copy(file, target);
        }
        string fixtures = Path.Combine(root, "InfoObjectsData", "Data", "fixtures.jsonc");
        File.WriteAllText(fixtures, File.ReadAllText(fixtures).Replace("\"watts\": 40", "\"watts\": 7.5"));

        CultureInfo before = CultureInfo.CurrentCulture;
        try
        {
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            Program.Main([Path.Combine(root, "InfoObjectsData", "Data"), root]);
        }
        finally
        {
            CultureInfo.CurrentCulture = before;
        }

        Assert.Contains("(2, 'Hall pendant', 8, 7.5, 5)", File.ReadAllText(Path.Combine(root, "ModelInfoSQLDatabase", "DataScripts", "Generated", "data_Fixture.sql")));
    }
}

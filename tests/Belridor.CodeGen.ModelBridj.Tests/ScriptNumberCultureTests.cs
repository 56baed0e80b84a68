/*
 * Runs the bridge on a copy of the example with watts set to 7.5 while the culture is de-DE, whose
 * decimal separator is a comma, and checks that the generated row still reads 7.5.
 */
using System.Globalization;
using Xunit;

namespace Belridor.CodeGen.ModelBridj.Tests;

/// <summary>
/// The generated scripts write fractional numbers with a point whatever the machine's culture.
/// </summary>
public class ScriptNumberCultureTests
{
    [Fact]
    public void AFractionalValueIsWrittenWithAPointUnderACommaCulture()
    {
        string root = ModelBridjTests.CopyExample();
        string fixtures = Path.Combine(ModelBridjTests.DataPath(root), "fixtures.jsonc");
        File.WriteAllText(fixtures, File.ReadAllText(fixtures).Replace("\"watts\": 40", "\"watts\": 7.5"));

        CultureInfo before = CultureInfo.CurrentCulture;
        try
        {
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            ModelBridjTests.Run(root);
        }
        finally
        {
            // Restoring the culture in finally keeps de-DE from leaking into later tests on this
            // thread, even when Run throws.
            CultureInfo.CurrentCulture = before;
        }

        Assert.Contains("(2, 'Hall pendant', 8, 7.5, 5)", File.ReadAllText(Path.Combine(root, "ModelInfoSQLDatabase", "DataScripts", "Generated", "data_Fixture.sql")));
    }
}

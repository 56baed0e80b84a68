/*
 * Supplies the natural-show preset templates for the configured product type, cached in a static
 * list. On first access, or when the configured product type differs from the one the cache was
 * built for, the loader makes sure the JSON file exists in the app data directory, copying it from
 * the embedded resource under a per-path named mutex if not. It then deserializes the file, keeps
 * the valid templates for that product and puts built-in entries in front of them. Any load
 * failure is logged and still yields the built-in entries, so the returned list is never empty.
 */
using System.IO;
using System.Reflection;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace Belridor.Gulliver.DomainObjects;

/// <summary>
/// This class reads the lighting natural shows templates JSON file and
/// updates the config Templates collection.
/// </summary>
[BelridorLogging]
public static partial class NaturalShowTemplateProvider
{
    private class LogT { }
    private const string NaturalShowTemplatesFilename = "natural-show-templates.json";
    private static void CopyTemplateFile(string filename)
    {
        var filePath = Path.Combine(GulliverCoreConfiguration.Instance.AppDataDirectory, filename);
        FileInfo templateFile = new FileInfo(filePath);
        System.Threading.Mutex? fileMutex = null;
        try
        {
            // A named mutex derived from the full path serializes copies of the same file across
            // processes as well as threads.
            fileMutex = GetMutexForFile(templateFile.FullName);
            fileMutex.WaitOne();
            // A missing resource logs an error and returns before any file is created, so the
            // later read in GetNaturalShowTemplateInformation throws.
            using var templateFileStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Belridor.Gulliver.DomainObjects.NaturalShow." + filename);
            if (templateFileStream == null)
            {
                Log.LogError("Embedded template resource {Filename} was not found", filename);
                return;
            }
            // FileMode.Create truncates any file already at the path, so a copy replaces the old
            // contents rather than appending to them.
            using var fileStream = new FileStream(templateFile.FullName, FileMode.Create);

            // Copies one byte per iteration, running for the resource stream's full Length.
            for (var i = 0; i < templateFileStream.Length; ++i)
            {
                fileStream.WriteByte((Byte)templateFileStream.ReadByte());
            }
        }
        catch (Exception ex)
        {
            // Failures are logged, not rethrown; the caller only finds out when reading the file
            // fails.
            Log.LogError(ex);
        }
        finally
        {
            // If creating the mutex threw, fileMutex is still null and nothing is released.
            fileMutex?.ReleaseMutex();
            fileMutex?.Dispose();
        }
    }
    static System.Threading.Mutex GetMutexForFile(string filePath)
    {
        // Forward slashes are the only allowed separators in mutex names,
        // so replace all back slashes with forward slashes.
        string mutexName = filePath.Replace('\\', '/');
        // initiallyOwned is false, so ownership comes only from the WaitOne call in
        // CopyTemplateFile.
        return new System.Threading.Mutex(false, mutexName);
    }
    /// <summary>
    /// Product type the cached list was built for; NaturalShowTemplates compares it with the
    /// configuration on every read to detect a product change.
    /// </summary>
    private static ProductType templateProductType = GulliverConfiguration.Instance.ProductType;

    public static BasicNaturalShowTemplate GetNaturalShowTemplate(uint? templateID)
    {
        // uint? equality is lifted, so a null templateID matches only a template whose TemplateID
        // is also null.
        BasicNaturalShowTemplate? naturalShowTemplate = NaturalShowTemplates.Find(x => x.TemplateID == templateID);

        if (naturalShowTemplate == null)
        {
            // Unknown IDs fall back to index 0, which the loader always fills with the Default
            // Show entry.
            return NaturalShowTemplates.First();
        }
        return naturalShowTemplate;
    }

    /// <summary>
    /// Null until first access and replaced wholesale on reload, so a caller holding the old list
    /// keeps its old contents.
    /// </summary>
    private static List<BasicNaturalShowTemplate>? basicNaturalShowTemplates;
    /// <summary>
    /// The collection of available preset templates ready to be displayed.
    /// </summary>
    public static List<BasicNaturalShowTemplate> NaturalShowTemplates
    {
        get
        {
            //Reload the templates if there aren't any in the collection or if the product Type is being changed.
            if(basicNaturalShowTemplates == null || GulliverConfiguration.Instance.ProductType != templateProductType)
            {
                // A product change triggers a full reload from disk, not a filter of the cached
                // list.
                basicNaturalShowTemplates = LoadNaturalShowTemplatesFromFile();
            }
            return basicNaturalShowTemplates;
        }
    }

    private static List<BasicNaturalShowTemplate> LoadNaturalShowTemplatesFromFile()
    {
        // Keyed by TemplateID, so when two templates share an ID the one read last is kept.
        Dictionary<uint, BasicNaturalShowTemplate> dictionaryTemplates = new Dictionary<uint, BasicNaturalShowTemplate>();

        List<BasicNaturalShowTemplate> naturalShowTemplates;
        try
        {
            using(new TempDirectory())
            {
                var naturalShowTemplatesDirectory = new DirectoryInfo(GulliverCoreConfiguration.Instance.AppDataDirectory);

                // Ensures we have a file locally to read from
                if(!naturalShowTemplatesDirectory.EnumerateFiles(NaturalShowTemplatesFilename).Any())
                {
                    // Copies only when the file is absent; a file already in the directory is read
                    // as it is.
                    CopyTemplateFile(NaturalShowTemplatesFilename);
                }

                // Throws when the file is missing or deserializes to null; the catch below then
                // leaves only the built-in entries.
                var templateInformation = GetNaturalShowTemplateInformation(naturalShowTemplatesDirectory, NaturalShowTemplatesFilename);

                //Get the base templates to copy
                templateProductType = GulliverConfiguration.Instance.ProductType;
                // If the read above throws, templateProductType is not updated here, so the next
                // read of NaturalShowTemplates after a product change tries the load again.
                if (templateInformation.Templates.TryGetValue(templateProductType, out var basicNaturalShowTemplate))
                {
                    var templates = basicNaturalShowTemplate.BasicShows.Where(t => t.IsValidTemplate()).ToList();

                    //Add each template
                    foreach (BasicNaturalShowTemplate template in templates)
                    {
                        // Templates without an ID are skipped, since the dictionary key needs one.
                        if (template.TemplateID != null)
                        {
                            dictionaryTemplates[template.TemplateID!.Value] = template;
                        }
                    }
                }
            }

        }
        catch(Exception e)
        {
            Log.LogError(e, "Exception in NaturalShowTemplateProvider: {AppDataDirectory}", GulliverCoreConfiguration.Instance.AppDataDirectory);
        }

        //Convert the dictionary of templates to a list
        naturalShowTemplates = dictionaryTemplates.Values.ToList();
        //Natural Shows template with empty step
        naturalShowTemplates.Insert(0, new BasicNaturalShowTemplate());
        // Index 0 is always this empty Default Show, which GetNaturalShowTemplate falls back to.
        naturalShowTemplates[0].LocalizedNameStringKey = I18NStringKey.DefaultShowName;
        naturalShowTemplates[0].LocalizedDescriptionStringKey = I18NStringKey.NSEmptyDescription;
        naturalShowTemplates[0].Name = "Default Show";

        // Checked against the current configuration; for product types that pass, three Day/Night
        // Mode variants take indexes 1 to 3, ahead of the file templates, and all three share one
        // name key and display name.
        if(GulliverConfiguration.Instance.ProductType.IsRadioRa3Product())
        {
            naturalShowTemplates.Insert(1, new BasicSoftWhiteDayNightModeTemplate());
            naturalShowTemplates[1].LocalizedNameStringKey = I18NStringKey.DayNightModeNSTemplateName;
            naturalShowTemplates[1].Name = "Day/Night Mode";

            naturalShowTemplates.Insert(2, new BasicDaylightDayNightModeTemplate());
            naturalShowTemplates[2].LocalizedNameStringKey = I18NStringKey.DayNightModeNSTemplateName;
            naturalShowTemplates[2].Name = "Day/Night Mode";

            naturalShowTemplates.Insert(3, new BasicMultiChannelDayNightModeTemplate());
            naturalShowTemplates[3].LocalizedNameStringKey = I18NStringKey.DayNightModeNSTemplateName;
            naturalShowTemplates[3].Name = "Day/Night Mode";
        }
        return naturalShowTemplates;
    }

    private static NaturalShowTemplateInformation GetNaturalShowTemplateInformation(DirectoryInfo naturalShowTemplatesDirectory, string filename)
    {
        FileInfo? file = null;
        // A null directory is treated like a missing file.
        if(naturalShowTemplatesDirectory != null)
        {
            file = naturalShowTemplatesDirectory.EnumerateFiles(filename).FirstOrDefault();
        }
        if(file != null)
        {
            using var stream = new StreamReader(file.FullName);
            // A null deserialization result raises the same BadPresetTemplateFile exception as a
            // missing file.
            return JsonConvert.DeserializeObject<NaturalShowTemplateInformation>(stream.ReadToEnd()) ?? throw new BelridorException(I18NStringKey.BadPresetTemplateFile);
        }
        Log.LogInformation("Natural Show Templates file: {TemplateFilePath} not found in filesystem", filename);
        throw new BelridorException(I18NStringKey.BadPresetTemplateFile);
    }

    private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
}

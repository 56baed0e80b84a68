/*
 * Supplies the list of shade-position templates for the current product type, read from a JSON
 * file in the app data directory and cached in a static list. On first access, or when the
 * configured product type differs from the one the cache was built for, the loader does several
 * steps: it copies the file out of an embedded resource if it is missing, deserialises it, keeps
 * the valid templates of that product type and puts a fixed customize entry at index 0. File
 * copying is serialised across processes by a named mutex built from the target path. Read or copy
 * failures are logged rather than thrown to readers of the list.
 */
using System.IO;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Newtonsoft.Json;
using System.Reflection;

namespace Belridor.Gulliver.DomainObjects;

[BelridorLogging]
public static class NaturalLightOptimizerTemplateProvider
{
    private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
    private class LogT { }
    private const string NaturalLightOptimizerTemplatesFilename = "natural-light-optimizer-templates.json";
    private static List<NaturalLightOptimizerTemplate>? naturalLightOptimizerTemplates;
    /// <summary>
    /// Product type the cached list was built for; the list getter compares it with the live
    /// configuration to decide whether to reload.
    /// </summary>
    private static ProductType templateProductType = GulliverConfiguration.Instance.ProductType;

    private static string TemplateJsonFilePath => Path.Combine(GulliverCoreConfiguration.Instance.AppDataDirectory, NaturalLightOptimizerTemplatesFilename);

    /// <summary>
    /// Falls back to the first entry, which the loader always inserts, so an unmatched ID yields
    /// the customize entry and First never throws on an empty list.
    /// </summary>
    public static NaturalLightOptimizerTemplate GetNaturalLightOptimizerTemplate(uint? templateID)
    {
        var nloTemplate = NaturalLightOptimizerTemplates.Find(x => x.TemplateID == templateID);
        return nloTemplate ?? NaturalLightOptimizerTemplates.First();
    }

    public static List<NaturalLightOptimizerTemplate> NaturalLightOptimizerTemplates
    {
        get
        {
            //// Reload show templates for PSOC/HWQS products to pick up custom changes
            //// while a project is open without restarting the app
            if (naturalLightOptimizerTemplates == null
                || GulliverConfiguration.Instance.ProductType != templateProductType)
            {
                naturalLightOptimizerTemplates = LoadNaturalLightOptimizerTemplatesFromFile();
            }

            return naturalLightOptimizerTemplates;
        }
    }
    private static List<NaturalLightOptimizerTemplate> LoadNaturalLightOptimizerTemplatesFromFile()
    {
        // Keyed by template ID, so when the file holds two valid templates with one ID the later
        // one replaces the earlier.
        var naturalLightOptimizerTemplateSet = new Dictionary<uint, NaturalLightOptimizerTemplate>();

        try
        {
            if (!File.Exists(TemplateJsonFilePath)) // check in the file, else copy from the embedded resource
            {
                CopyTemplateFile(NaturalLightOptimizerTemplatesFilename);
            }
            
            var naturalLightOptimizerTemplateInformation = GetNaturalLightOptimizerShowTemplateInformation();

            // Updated only after the file was read; if reading throws, the old value stays, so a
            // changed product type keeps forcing a reload on each access until a read succeeds.
            templateProductType = GulliverConfiguration.Instance.ProductType;
            // A product type missing from the file leaves the set empty, and the list then holds
            // only the customize entry.
            if (naturalLightOptimizerTemplateInformation.Templates.ContainsKey(templateProductType))
            {
                foreach (NaturalLightOptimizerTemplate template in naturalLightOptimizerTemplateInformation.Templates[templateProductType].Shows
                    .Where(t => t.IsTemplateValid()).ToList())
                {
                    if (template.TemplateID != null)
                    {
                        naturalLightOptimizerTemplateSet[template.TemplateID.Value] = template;
                    }
                }
            }
        }
        catch (Exception ex)
        {
            // Any failure, including the exceptions thrown for a missing file or one that
            // deserialises to null, is logged and swallowed, so callers still get a list holding
            // the customize entry.
            Log.LogError(ex, "Exception in NaturalLightOptimizerTemplateProvider: {AppDataDirectory}", GulliverCoreConfiguration.Instance.AppDataDirectory);
        }

        var naturalLightOptimizerTemplate = naturalLightOptimizerTemplateSet.Values.ToList<NaturalLightOptimizerTemplate>();
        // Inserted after the loaded templates are collected so it always sits at index 0, whatever
        // the file held.
        naturalLightOptimizerTemplate.Insert(0, new NaturalLightOptimizerTemplate());

        //// The custom Light Optimization option would be at the very top of the list of NLO templates
        //// that can be selected on the AreaTemplateDetailsForm
        naturalLightOptimizerTemplate[0].LocalizedNameStringKey = I18NStringKey.NaturalLightOptimizerTemplateCustomizeSummaryNameStringKey;
        naturalLightOptimizerTemplate[0].LocalizedDescriptionStringKey = I18NStringKey.NaturalLightOptimizerTemplateCustomizeShowDescriptionStringKey;
        naturalLightOptimizerTemplate[0].Name = "Light Optimization";

        return naturalLightOptimizerTemplate;
    }

    public static NaturalLightOptimizerTemplateInformation GetNaturalLightOptimizerShowTemplateInformation()
    {
        NaturalLightOptimizerTemplateInformation? templateInformation;

        if (File.Exists(TemplateJsonFilePath))
        {
            using StreamReader streamReader = new(TemplateJsonFilePath);
            // A file whose JSON content deserialises to null is treated the same as a missing
            // file.
            templateInformation = JsonConvert.DeserializeObject<NaturalLightOptimizerTemplateInformation>(streamReader.ReadToEnd())
                ?? throw new BelridorException(I18NStringKey.NaturalLightOptimizerTemplateUnknownExceptionStringKey);
        }
        else
        {
            Log.LogInformation("Natural Light Optimizer Show Templates file: {TemplateFilePath} not found in filesystem", TemplateJsonFilePath);
            throw new BelridorException(I18NStringKey.NaturalLightOptimizerTemplateUnknownExceptionStringKey);
        }
        return templateInformation;
    }

    private static void CopyTemplateFile(string filename) // copy special case natural light optimizer template files to appData directory
    {
        var target = new FileInfo(Path.Combine(GulliverCoreConfiguration.Instance.AppDataDirectory, filename));
        Mutex? templateMutex = null;

        try
        {
            // Named after the target path, so every process copying the same file waits on the
            // same system mutex.
            templateMutex = GetMutexForFile(target.FullName);
            // Blocks until no other holder is copying; the existence check that follows repeats
            // the caller's check because another process may have created the file in between.
            templateMutex.WaitOne();

            //// If file already exists, don't copy new one over top nor return original
            if (File.Exists(target.FullName))
            {
                return;
            }

            // Built from the namespace parts, the NaturalLightOptimizerShow folder and the file
            // name; it must match the logical name of the embedded resource exactly.
            string manifestResourceFilename = $"{nameof(Belridor)}.{nameof(Gulliver)}.{nameof(DomainObjects)}.NaturalLightOptimizerShow.{filename}";
            using Stream? templateResouce = Assembly.GetExecutingAssembly().GetManifestResourceStream(manifestResourceFilename);
            if (templateResouce == null)
            {
                Log.LogError("Embedded template resource {Filename} was not found", filename);
                return;
            }
            using FileStream targetStream = new(target.FullName, FileMode.Create);
            templateResouce.CopyTo(targetStream);
        }
        catch (Exception exception)
        {
            Log.LogError(exception);
        }             
        finally
        {
            // Runs on every path, including the early returns; the null check covers a failure
            // while opening the mutex.
            templateMutex?.ReleaseMutex();
            templateMutex?.Dispose();
        }
    }
        
    private static Mutex GetMutexForFile(string filePath)
    {
        // Backslashes are replaced because Windows reads a backslash in a mutex name as a
        // namespace separator, which would make a plain Windows path invalid as a name.
        string normalizedPath = filePath.Replace("\\", "/");
        Mutex templateMutex = new(false, normalizedPath);
        return templateMutex;
    }
}

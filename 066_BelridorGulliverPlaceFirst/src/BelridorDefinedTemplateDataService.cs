/*
 * Loads the built-in skeleton template list from SkeletonTemplates.json in the
 * myRoomXCSkeletonTemplates folder under the configured sample-projects directory. The list is
 * read once on first access and cached, and each entry's TemplatePath is set to that folder joined
 * with its TemplateName. A missing file, empty content, a null deserialization result or an
 * exception all give an empty list rather than null, and that empty list is cached like any other
 * result.
 */
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace Belridor.Gulliver.PlaceFirst
{
    [BelridorLogging]
    public class BelridorDefinedTemplateDataService
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        private const string skeletonTemplateJsonFileName = "SkeletonTemplates.json";
        private const string skeletonTemplateFolderName = "myRoomXCSkeletonTemplates";
        /// <summary>
        /// Stays null when no sample-projects directory is configured; File.Exists then returns
        /// false and the fetch gives an empty list.
        /// </summary>
        private readonly string skeletonTemplateJsonFilePath;
        private List<BelridorDefinedTemplateData>? belridorDefinedTemplatesDataList;

        public BelridorDefinedTemplateDataService()
        {
            if (GulliverCoreConfiguration.Instance.SampleProjectsFileDirectory is not null)
            {
                skeletonTemplateJsonFilePath = Path.Combine(GulliverCoreConfiguration.Instance.SampleProjectsFileDirectory, skeletonTemplateFolderName, skeletonTemplateJsonFileName);
            }
        }
        public List<BelridorDefinedTemplateData>? BelridorDefinedTemplatesDataList
        {
            get
            {
                // Only the first read touches the file; later reads return the same list even if
                // the file changes.
                belridorDefinedTemplatesDataList ??= FetchAllBelridorDefinedTemplates();
                return belridorDefinedTemplatesDataList;
            }
        }

        private List<BelridorDefinedTemplateData> FetchAllBelridorDefinedTemplates()
        {
            List<BelridorDefinedTemplateData> belridorDefinedTemplateDataList = new();
            if (!File.Exists(skeletonTemplateJsonFilePath))
            {
                return belridorDefinedTemplateDataList;
            }
            try
            {
                string jsonContent = File.ReadAllText(skeletonTemplateJsonFilePath);
                // The parent of the JSON file is the template folder that every TemplatePath is
                // built from.
                string? skeletonTemplateFolderPath = Directory.GetParent(skeletonTemplateJsonFilePath)?.FullName;
                if (string.IsNullOrEmpty(jsonContent) || string.IsNullOrEmpty(skeletonTemplateFolderPath))
                {
                    return belridorDefinedTemplateDataList;
                }

                List<BelridorDefinedTemplateData>? templateDataList = JsonConvert.DeserializeObject<List<BelridorDefinedTemplateData>>(jsonContent);

                if (templateDataList == null)
                {
                    return belridorDefinedTemplateDataList;
                }

                foreach (BelridorDefinedTemplateData belridorDefinedTemplateData in templateDataList.ToList())
                {
                    //Set Templatepath property
                    belridorDefinedTemplateData.TemplatePath = Path.Combine(skeletonTemplateFolderPath, belridorDefinedTemplateData.TemplateName);
                    belridorDefinedTemplateDataList.Add(belridorDefinedTemplateData);
                }
            }
            catch (Exception ex)
            {
                // If an entry fails part way through the loop, the entries added before it are
                // still returned and cached.
                Log.LogError(ex);
            }
            return belridorDefinedTemplateDataList;
        }
    }
}

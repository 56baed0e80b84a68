/*
 * Builds the list of default programming templates offered for the current project. It parses the
 * JSON table embedded in the assembly and picks the template list for the project's type, falling
 * back to another type's entry when that type has none. Each template's display name and
 * description are then filled in from the entry for the application culture. Any failure while
 * reading yields an empty list instead of an exception. A localized "no template" entry is always
 * put first, and the result is exposed as a read-only collection.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Belridor.Gulliver.DomainObjects.SmartProgrammingDefaults
{
    #region SmartProgrammingDefaultTemplateProvider

    [BelridorLogging]
    public class SmartProgrammingDefaultTemplateProvider : Singleton<SmartProgrammingDefaultTemplateProvider>
    {
        #region Properties

        private const string SmartDefaultTemplatesFileName = "smart-default-templates.json";

        /// <summary>
        /// Embedded resource names are built from the default namespace, the folder path and the
        /// file name, so moving or renaming the JSON file changes this name and
        /// GetManifestResourceStream returns null.
        /// </summary>
        private const string ManifestResourceName = "Belridor.Gulliver.DomainObjects.SmartProgrammingDefaults.smart-default-templates.json";
        private static ILogger<SmartProgrammingDefaultTemplateProvider> Log => BelridorLogging<SmartProgrammingDefaultTemplateProvider>.Log;

        private SmartProgrammingDefaultTemplateInformation smartProgrammingDefaultTemplateInformation;

        /// <summary>
        /// Assigned only at the end of UpdateSmartProgrammingDefaultTemplateInformationFromFile, so
        /// it stays null if building the "no template" entry throws, because Initialize swallows
        /// that exception.
        /// </summary>
        private ReadOnlyCollection<SmartProgrammingDefaultTemplate> smartProgrammingDefaultTemplates;

        public ReadOnlyCollection<SmartProgrammingDefaultTemplate> SmartProgrammingDefaultTemplates
        {
            get
            {
                return this.smartProgrammingDefaultTemplates;
            }
        }

        /// <summary>
        /// The flag is read on every access, but the templates are loaded in the constructor
        /// whether or not it is on.
        /// </summary>
        public bool SmartProgrammingDefaultTemplatesEnabled => Belridor.Gulliver.FeatureFlagServiceProvider.FeatureFlagTypeExtentionMethods.IsFeatureFlagEnabled(FeatureFlagType.SmartProgrammingDefaultTemplates);
        #endregion

        /// <summary>
        /// Loading happens only here and nothing in this class reloads it, so the list reflects the
        /// project type and culture current when the instance is created.
        /// </summary>
        private SmartProgrammingDefaultTemplateProvider()
        {
            this.Initialize();
        }

        #region Methods

        /// <summary>
        /// Catches errors raised while building the "no template" entry, which sits outside the
        /// reader's own try block, so construction never throws.
        /// </summary>
        private void Initialize()
        {
            try
            {
                this.UpdateSmartProgrammingDefaultTemplateInformation();
            }
            catch (Exception e)
            {
                Log.LogError(e);
            }
        }

        private void UpdateSmartProgrammingDefaultTemplateInformation()
        {

            this.UpdateSmartProgrammingDefaultTemplateInformationFromFile();
        }
        private void UpdateSmartProgrammingDefaultTemplateInformationFromFile()
        {
            List<SmartProgrammingDefaultTemplate> templatesForProjectType;

            try
            {
                // If the resource is missing, the stream is null and the StreamReader constructor
                // throws; that lands in the catch below and leaves only the "no template" choice.
                using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(ManifestResourceName))
                using (var streamReader = new StreamReader(stream))
                {
                    this.smartProgrammingDefaultTemplateInformation = JsonConvert.DeserializeObject<SmartProgrammingDefaultTemplateInformation>(streamReader.ReadToEnd());
                    bool projectTypeExists = true;
                    // The fallback is used only when the project's own type has no entry:
                    // Residential for the product types the check names, RadioRA2 for all
                    // others.
                    if (!this.smartProgrammingDefaultTemplateInformation.Templates.TryGetValue(Project.Fetch().ProjectType, out templatesForProjectType))
                    {
                        //Templates are not defined for radio RA3 or quantum Resi
                        if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
                        {
                            projectTypeExists = this.smartProgrammingDefaultTemplateInformation.Templates.TryGetValue(Belridor.Gulliver.InfoObjects.ModelInfo.ProjectType.Residential, out templatesForProjectType);
                        }
                        else
                        {
                            projectTypeExists = this.smartProgrammingDefaultTemplateInformation.Templates.TryGetValue(Belridor.Gulliver.InfoObjects.ModelInfo.ProjectType.RadioRA2, out templatesForProjectType);
                        }
                    }
                    // projectTypeExists stays true when the first lookup succeeds, so this throws
                    // only when the fallback entry is missing as well.
                    if (!projectTypeExists)
                    {
                        //template file not valid
                        throw new BelridorException("SmartProgrammingDefaults template not loaded successfully");
                    }
                    foreach (var template in templatesForProjectType)
                    {
                        SmartProgrammingDefaultStrings smartProgrammingDefaultStrings;
                        // Every template must carry strings for the current culture; a single
                        // missing language discards the whole list through the catch, not just
                        // that template.
                        if (!template.Languages.TryGetValue(GulliverCoreConfiguration.Instance.ApplicationCulture, out smartProgrammingDefaultStrings))
                        {
                            throw new BelridorException("Project language not in template file");
                        }
                        template.DisplayName = smartProgrammingDefaultStrings.Name;
                        template.DisplayDescription = smartProgrammingDefaultStrings.Description;
                    }
                }

            }
            catch (Exception e)
            {
                Log.LogError(e, "Belridor.Gulliver.DomainObjects.SmartProgrammingDefaults - error reading from file");
                // Replacing the list also drops templates whose names were filled before the
                // failure, so a partly filled list is never shown.
                templatesForProjectType = new List<SmartProgrammingDefaultTemplate>();
            }

            //Always have option to choose no template
            SmartProgrammingDefaultTemplate none = new SmartProgrammingDefaultTemplate();
            none.DisplayName = VisualIdManager.GetManager().GetString(I18NStringKey.NoDefaultTemplateUsed);
            none.DisplayDescription = VisualIdManager.GetManager().GetString(I18NStringKey.NoDefaultTemplateDescription);

            // The entry gets exactly one version, whose GUID is set explicitly to Guid.Empty.
            none.Versions = new List<SmartProgrammingDefaultTemplateVersion>();
            none.Versions.Add(new SmartProgrammingDefaultTemplateVersion());
            none.Versions.First().VersionGUID = Guid.Empty;

            // Index 0 keeps the "no template" option at the head of the list, even when loading
            // failed and it is the only entry.
            templatesForProjectType.Insert(0, none);

            // The read-only wrapper stops consumers from adding or removing entries; the template
            // objects inside can still be changed.
            this.smartProgrammingDefaultTemplates = new ReadOnlyCollection<SmartProgrammingDefaultTemplate>(templatesForProjectType);
        }
        #endregion
    }
    #endregion
}

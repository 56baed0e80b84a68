/*
 * Keeps a project's device templates. Fetch loads the project's child template rows through
 * DeviceTemplateFactory and skips rows for which it returns null. AddNew appends a template, and a
 * custom controllable template that is not user defined is first renamed to the lowest free number
 * between 1 and MaxCustumDeviceTemplateNameNumber.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects
{
    public class DeviceTemplateList : DomainObjectListBase<DeviceTemplateReadOnly, Project>
    {
        /// <summary>
        /// Upper end of the numeric names; when every number from 1 to 99 is in use, the next name
        /// falls back to "99", matching an existing one.
        /// </summary>
        public const int MaxCustumDeviceTemplateNameNumber = 99;

        public DeviceTemplateList(Project parent, string listName) : base(parent, listName)
        {
            DefaultItemBaseName = "Temp Name";
        }

        public override void Fetch()
        {
            var projectId = OwnerOfTheList.Id;
            var projectFromCache = Project.Fetch(projectId);
            FetchTemplates(projectId);
            OwnerOfTheList = projectFromCache;
        }

        private void FetchTemplates(uint projectId)
        {
            // A project flagged IsNew has no rows to read, so nothing is queried.
            if (OwnerOfTheList.IsNew) return;

            using (var provider = DataAccessManager.NewProjectProvider("sel_ChildTemplatesOfProject"))
            {
                provider.Add("@InpProjectId", projectId);
                var reader = provider.ExecuteReader();
                OwnerOfTheList.SuppressListChangedEvent = true;
                while(reader.Read())
                {
                    var childTemplate = DeviceTemplateFactory.Instance.CreateNewTemplateIfNotInCacheElseReturnCachedVersion(reader);
                    // Rows for which the factory returns null are not added.
                    if (childTemplate is null)
                        continue;

                    Add(childTemplate);
                }
                OwnerOfTheList.SuppressListChangedEvent = false;
            }
        }
        internal DeviceTemplateReadOnly AddNew(DeviceTemplateReadOnly template)
        {
            // Only templates that are not user defined and are of type CustomControllableDevice
            // get a numeric name; all others keep their name.
            if (!template.IsUserDefined && template.GetParameters().TemplateType == TemplateType.CustomControlTemplate)
            {
                // Collects the numbers already used as names by non-user-defined custom templates,
                // for example names "1", "2", "Lobby" and "4" give 1, 2 and 4.
                IEnumerable<int> existingCustomTemplateWithNameAsNumber = this.OfType<CustomControlDeviceTemplate>().Where(customTemplate => customTemplate.IsUserDefined == false).Select(item => new { success = Int32.TryParse(item.Name, out var output), output }).Where(x => x.success).Select(x => x.output);
                template.Name = GetNextCustomTemplateName(existingCustomTemplateWithNameAsNumber.ToArray());
            }

            // Inserting at Count puts the template at the end of the list.
            Insert(Count, template);
            return template;
        }

        private string GetNextCustomTemplateName(int[] customTemplateNameInUse)
        {
            Array.Sort(customTemplateNameInUse);
            // With 1, 2 and 4 in use the free numbers are 3, 5, 6 and onwards, so the name becomes
            // "3".
            var freeNamesArray = Enumerable.Range(1, MaxCustumDeviceTemplateNameNumber).Except(customTemplateNameInUse.AsEnumerable());
           return (freeNamesArray.Count() > 0 ? freeNamesArray.ElementAt(0) : MaxCustumDeviceTemplateNameNumber).ToString();
        }
    }
}

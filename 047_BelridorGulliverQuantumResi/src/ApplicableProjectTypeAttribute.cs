/*
 * Marks commands that should be hidden in template projects, and reads that mark back for a given
 * member. IsValidForCurrentProjectType returns false only when the application is a templated
 * product, the member carries the attribute, and the open database is a project template or
 * templated system whose flag is set on it. In every other case it returns true, including a null
 * member or one without the attribute.
 */
using System;
using System.Reflection;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.TemplateProjectFramework;

namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    /// Make this attribute over property or methods if required to hide commands in ProjectTemplate 
    /// or in Templated System
    /// HiddenInProjectTemplate = true, then command is hidden in Project Template
    /// HiddenInTemplatedSystem = true, then command is hidden in Templated System
    /// </summary>
    public class ApplicableProjectTypeAttribute : Attribute
    {
        public bool HiddenInProjectTemplate { get; private set; }

        public bool HiddenInTemplatedSystem { get; private set; }

        public ApplicableProjectTypeAttribute(bool hiddenInProjectTemplate, bool hiddenInTemplatedSystem)
        {
            this.HiddenInProjectTemplate = hiddenInProjectTemplate;
            this.HiddenInTemplatedSystem = hiddenInTemplatedSystem;
        }

        /// <summary>
        /// Used to hide the isEnabled property of command
        /// </summary>
        public static bool IsValidForCurrentProjectType(MemberInfo member)
        {
            bool isValid = true;
            if (ApplicationViewModel.Instance.MyRoomXCTemplateType.IsTemplatedProduct() && member != null)
            {
                var attr = Attribute.GetCustomAttribute(member, typeof(ApplicableProjectTypeAttribute))
                    as ApplicableProjectTypeAttribute;
                if (attr != null)
                {
                    // Both database checks run only for attributed members in templated products.
                    bool isTemplateDB = TemplatedProjectServicesContainer.GetProjectTemplateDBService().IsTemplateDB;
                    bool isTemplatedSystemDB = TemplatedProjectServicesContainer.GetTemplatedSystemDBService().IsTemplatedSystemDB;
                    // With both flags set, either kind of database hides the member. Example:
                    // flags (true, false) with a templated-system database skip the first two
                    // branches, fail the last one and stay valid.
                    if (attr.HiddenInProjectTemplate && attr.HiddenInTemplatedSystem)
                    {
                        if (isTemplateDB || isTemplatedSystemDB)
                        {
                            isValid = false;
                        }
                    }
                    else if (isTemplateDB && attr.HiddenInProjectTemplate)
                    {
                        isValid = false;
                    }
                    else if (isTemplatedSystemDB && attr.HiddenInTemplatedSystem)
                    {
                        isValid = false;
                    }
                }
            }
            return isValid;
        }
    }
}

using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
    /// <summary>
    /// Report group by details
    /// </summary>
    public enum ReportGroupBy
    {
        /// <summary>
        /// Specifies invalid type
        /// </summary>
        Unknown,

        /// <summary>
        /// Indicates project
        /// </summary>
        [I18NInformation(23050)]
        [Sorting(1)]
        Project,

        /// <summary>
        /// Indicates parent area
        /// </summary>
        [I18NInformation(16371)]
        [Sorting(2)]
        ParentArea,

        /// <summary>
        /// Indicates child area
        /// </summary>
        [I18NInformation(7050)]
        [Sorting(4)]
        ChildArea,

        /// <summary>
        /// Indicates sheet
        /// </summary>
        [I18NInformation(26458)]
        [Sorting(3)]
        Sheet,
        // members named by 007, written here; numbers not in the first commit
        Category,
        Floor,
        Area,
        SubArea,
        Model,
        ControlType,
        // named by 033 (ModelViews), written here; numbers not in the first commit
        ByFamily = 11,
        // named by 047 (the bill of materials and the CPQ quote), written here; numbers not in the first commit
        SpecificationType = 12,
        ByVendorPartNumber = 13
    }
}

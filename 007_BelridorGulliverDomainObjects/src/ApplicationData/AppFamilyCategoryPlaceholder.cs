/*
 * Plain data for one product-category placeholder inside a bucket: its name, family category id,
 * selected model id, an optional alternate model id and an auto flag. The public parameterless
 * constructor and settable properties let it round-trip through XmlSerializer within the toolbox
 * XML.
 */
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;

namespace Belridor.Gulliver.DomainObjects.ApplicationData
{
    public class AppFamilyCategoryPlaceholder : IFamilyCategoryPlaceholder
    {
        /// <summary>
        /// Chains to the parameterless constructor, then sets every property except the alternate
        /// model id.
        /// </summary>
        public AppFamilyCategoryPlaceholder(string name, uint familyCategoryInfoId, uint selectedModelInfoId, bool isAuto) : this()
        {
            Name = name;
            FamilyCategoryInfoId = familyCategoryInfoId;
            SelectedModelInfoId = selectedModelInfoId;
            IsAuto = isAuto;
        }

        public AppFamilyCategoryPlaceholder()
        {
        }

        public uint SelectedModelInfoId { get; set; }

        /// <summary>
        /// The four-argument constructor never sets this, so placeholders copied from a project
        /// keep it null.
        /// </summary>
        public uint? AlternateSelectedModelInfoId { get; set; }

        public uint FamilyCategoryInfoId { get; set; }

        public bool IsAuto { get; set; }

        public string Name { get; set; }
    }
}

/*
 * Describes a family category placeholder: selected model id, an optional alternate model id, an
 * IsAuto flag and a name.
 */
namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    public interface IFamilyCategoryPlaceholder
    {
        uint SelectedModelInfoId { get; }
        uint? AlternateSelectedModelInfoId { get; }
        uint FamilyCategoryInfoId { get; }
        bool IsAuto { get; }
        string Name { get; }
    }
}

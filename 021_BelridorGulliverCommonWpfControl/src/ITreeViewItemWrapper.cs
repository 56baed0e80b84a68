namespace Belridor.Gulliver.CommonWpfControls
{
    /// <summary>
    /// A node of a CheckBoxTreeGrid: its step-by-step search matches the display name, and the
    /// tree converters indent and border a row by its depth from the root.
    /// </summary>
    public interface ITreeViewItemWrapper
    {
        string DisplayName { get; }

        int HierarchyLevel { get; }
    }
}

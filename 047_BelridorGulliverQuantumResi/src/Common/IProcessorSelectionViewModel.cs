/*
 * View-model contract that pairs the selected domain object with the processor controlling it. It
 * also exposes an area processor CollectionView and flags for whether selection is allowed and
 * whether unassigned devices exist.
 */
using System.Windows.Data;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Common
{
    public interface IProcessorSelectionViewModel
    {
        DomainObjectModelViewBase SelectedDOModelView { get; set; }

        ProcessorModelView ProcessorControllingSelectedDOModelView { get; set; }
        CollectionView AreaProcessorCollectionView { get; }

        bool IsProcessorSelectionAllowed { get; }

        bool IsAnyUnassignedDevicePresentUnderArea { get; }
    }
}

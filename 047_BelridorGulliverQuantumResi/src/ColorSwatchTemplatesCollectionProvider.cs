/*
 * Keeps an ObservableCollection of list-item view models in step with the project's
 * ObservableColorSwatchTemplates and exposes it as a name-sorted ListCollectionView, optionally
 * filtered by colour temperature. Both collections are built lazily on first read, and building
 * the source subscribes to the project collection; CleanUp drops both and unsubscribes. Add,
 * remove and move changes on the project are mirrored into the source, each followed by a view
 * refresh. The AddNewSwatch overloads and DuplicateColorSwatch create templates in the project,
 * whose change events then produce the list items.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Data;

namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    /// Provides a collection of <see cref="ColorSwatchListItemViewModel"/>, that can be used to populate the project's saved
    /// color swatches on a display control.
    /// </summary>
    public class ColorSwatchTemplatesCollectionProvider
    {
        private ObservableCollectionView savedColorSwatches;
        private ObservableCollection<ColorSwatchListItemViewModel> savedColorSwatchesSource;
        /// <summary>
        /// The parameterless constructor leaves this at its default value. Whenever it is not
        /// LoadType.All, SavedColorSwatches applies the colour-temperature filter.
        /// </summary>
        private readonly LoadType loadType;

        public ColorSwatchTemplatesCollectionProvider() { }

        public ColorSwatchTemplatesCollectionProvider(LoadType loadType)
        {
            this.loadType = loadType;
        }

        /// <summary>
        /// The sort is set once when the view is created, but the filter is reassigned on every
        /// read while loadType is not All. The filter hides entries that are not list items and
        /// those whose CCTColor fails loadType.IsCCTColorValid.
        /// </summary>
        public ListCollectionView SavedColorSwatches
        {
            get
            {
                if (savedColorSwatches == null)
                {
                    savedColorSwatches = new ObservableCollectionView(SavedColorSwatchesSource);
                    savedColorSwatches.CustomSort = new ColorSwatchListItemViewModelComparer();
                }
                if(loadType != LoadType.All)
                {
                    savedColorSwatches.View.Filter = (item) =>
                    {
                        ColorSwatchListItemViewModel vm = item as ColorSwatchListItemViewModel;
                        if (vm == null) return false;
                        return loadType.IsCCTColorValid(vm.ColorModel.CCTColor);
                    };
                }
                return savedColorSwatches.View;
            }
        }

        internal ObservableCollection<ColorSwatchListItemViewModel> SavedColorSwatchesSource
        {
            get
            {
                // The first read wraps and initialises one list item per existing template and
                // subscribes to project changes. Later reads return the same collection until
                // CleanUp clears it, after which a read rebuilds it and subscribes again.
                if (savedColorSwatchesSource == null)
                {
                    var colorSwatchViewmodels = Project.Fetch().ObservableColorSwatchTemplates
                        .Select(colorswatchDO =>
                        {
                            var vm = new ColorSwatchListItemViewModel(colorswatchDO);
                            vm.Initialize();
                            return vm;
                        });

                    savedColorSwatchesSource = new ObservableCollection<ColorSwatchListItemViewModel>(colorSwatchViewmodels);

                    Project.Fetch().ObservableColorSwatchTemplates.CollectionChanged += ObservableColorSwatchTemplates_CollectionChanged;
                }
                return savedColorSwatchesSource;
            }
        }

        /// <summary>
        /// Only the first entry of NewItems or OldItems is used, so each change is taken to carry a
        /// single template. A removed template's item is found by reference, removed, then
        /// disposed, and First throws if no item wraps it. Move applies the project's indices to
        /// the source, which relies on both collections keeping the same order.
        /// </summary>
        private void ObservableColorSwatchTemplates_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add && e.NewItems != null)
            {
                var viewModel = new ColorSwatchListItemViewModel(e.NewItems[0] as ColorSwatchTemplate);
                viewModel.Initialize();
                savedColorSwatchesSource.Add(viewModel);
                SavedColorSwatches.Refresh();
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                var removedColorSwatchTemplate = e.OldItems[0] as ColorSwatchTemplate;
                var viewModel = savedColorSwatchesSource.First(viewModel => viewModel.ColorSwatchTemplate == removedColorSwatchTemplate);
                savedColorSwatchesSource.Remove(viewModel);
                viewModel.Dispose();
                SavedColorSwatches.Refresh();
            }
            else if (e.Action == NotifyCollectionChangedAction.Move)
            {
                savedColorSwatchesSource.Move(e.OldStartingIndex, e.NewStartingIndex);
                SavedColorSwatches.Refresh();
            }
        }

        /// <summary>
        /// Unpacks the colour model's CCT and CIE 1931 x and y values into the project's add call.
        /// </summary>
        public ColorSwatchTemplate AddNewSwatch(string colorSwatchName, ColorModel colorModel, int vibrancy, bool isAutoVibrancyOn)
        {
            return Project.Fetch().AddNewColorSwatchTemplate(colorSwatchName, colorModel.CCTColor, colorModel.CIE1931Color.CIE1931X, colorModel.CIE1931Color.CIE1931Y, vibrancy, isAutoVibrancyOn);
        }

        public ColorSwatchTemplate AddNewSwatch(string colorSwatchName, int cctColor, double cie1931x, double cie1931y, int vibrancy, bool isAutoVibrancyOn)
        {
            return Project.Fetch().AddNewColorSwatchTemplate(colorSwatchName, cctColor, cie1931x, cie1931y, vibrancy, isAutoVibrancyOn);
        }

        /// <summary>
        /// Creates a template from CCT and vibrancy alone; this is the overload the Add command
        /// uses.
        /// </summary>
        public ColorSwatchTemplate AddNewSwatch(int cct, int vibrancy, bool isAutoVibrancyOn)
        {
            return Project.Fetch().AddNewColorSwatchTemplate(cct, vibrancy, isAutoVibrancyOn);
        }

        public ColorSwatchTemplate DuplicateColorSwatch(string colorSwatchName, ColorSwatchTemplate colorSwatchTemplate)
        {
            // Asks DuplicateObjects for one copy under the original's parent, then renames the
            // first ColorSwatchTemplate returned. First throws if none comes back.
            var duplicatedColorSwatchTemplate = colorSwatchTemplate.DuplicateObjects(colorSwatchTemplate.BelridorParent, 1).OfType<ColorSwatchTemplate>().First() as ColorSwatchTemplate;
            duplicatedColorSwatchTemplate.Name = colorSwatchName;
            return duplicatedColorSwatchTemplate;
        }

        public ColorSwatchListItemViewModel GetColorSwatchListItemFromColorSwatch(ColorSwatchTemplate colorSwatchTemplate)
        {
            // Matches by template Id and returns null when the source holds no such item.
            return SavedColorSwatchesSource.FirstOrDefault(savedColorSwatch => savedColorSwatch.ColorSwatchTemplate.Id == colorSwatchTemplate.Id);
        }

        /// <summary>
        /// Unsubscribing matters because the project collection would otherwise keep referencing
        /// this provider and go on feeding it changes after its collections are dropped.
        /// </summary>
        public void CleanUp()
        {
            savedColorSwatches = null;
            savedColorSwatchesSource = null;
            Project.Fetch().ObservableColorSwatchTemplates.CollectionChanged -= ObservableColorSwatchTemplates_CollectionChanged;
        }
    }
}

/*
 * Drives the saved colour preset screen. Commands created in ConfigureCommands call into a
 * ColorSwatchTemplatesCollectionProvider, which wraps the project's ObservableColorSwatchTemplates
 * as a sorted view of list-item view models. The selection lives in SelectedColorSwatch and is set
 * when an item is added, opened for view or edit, or named by an EditColorSwatchTemplate UI event.
 * Initialize must run before SavedColorSwatches or SavedColorSwatchesSource is read, because it
 * creates the provider, and OnDispose releases it. Export and import run as tasks through
 * DomainObjectSerializationManager and report their outcome on the UI thread through Dispatcher,
 * while two comparers order list items by template name.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using System;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects.Serialization;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Collections.Specialized;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.QuantumResi
{
    public class ColorSwatchesViewModel : ViewModelBase
    {
        /// <summary>
        /// Only assigned through SelectedColorSwatch, except in OnDispose, so bindings get notified
        /// of every real selection change.
        /// </summary>
        private ColorSwatchListItemViewModel selectedColorSwatch;
        private ColorSwatchTemplatesCollectionProvider colorSwatchTemplatesCollectionProvider;
        private const string ImportExportFileFilter = "Belridor Color Files|*.lutcolor";
        private const string BelridorColorFileExtension = ".lutcolor";
        public const string defaultColorSwatchesFilename = "Belridor Color Swatches";

        /// <summary>
        /// A null or omitted configuration falls back to the shared GulliverConfiguration.Instance,
        /// and the get-only property keeps that choice for the object's lifetime.
        /// </summary>
        public ColorSwatchesViewModel(
            IGulliverConfiguration configuration = null
        )
        {
            GulliverConfiguration = configuration ?? Belridor.Gulliver.Infrastructure.Configuration.GulliverConfiguration.Instance;
        }

        public ICommand AddNewColorSwatchCommand { get; private set; }

        public ICommand DeleteColorSwatchCommand { get; private set; }

        public ICommand ToggleAutoVibrancyCommand { get; private set; }

        public ICommand SetColorSwatchViewModeCommand { get; private set; }

        public ICommand SetColorSwatchEditModeCommand { get; private set; }

        public ICommand ImportColorSwatchesCommand { get; private set; }

        public ICommand ExportColorSwatchesCommand { get; private set; }

        /// <summary>
        /// Every command takes an object parameter. Delete, view mode and edit mode act only when
        /// it is a ColorSwatchListItemViewModel. Add, toggle, import and export ignore it, and
        /// toggle works on SelectedColorSwatch instead.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            AddNewColorSwatchCommand = new DelegateCommand<object>(AddNewColorSwatch);
            DeleteColorSwatchCommand = new DelegateCommand<object>(DeleteColorSwatch);
            ToggleAutoVibrancyCommand = new DelegateCommand<object>(ToggleAutoVibrancy);
            SetColorSwatchViewModeCommand = new DelegateCommand<object>(
                SetColorSwatchViewMode);
            SetColorSwatchEditModeCommand = new DelegateCommand<object>(
                SetColorSwatchEditMode);
            ExportColorSwatchesCommand = new DelegateCommand<object>(ExportColorSwatch);
            ImportColorSwatchesCommand = new DelegateCommand<object>(OpenImportSettingsPage);
        }

        /// <summary>
        /// Pass-through to the provider's sorted, possibly filtered view, so it is only usable
        /// after Initialize has created the provider.
        /// </summary>
        public ListCollectionView SavedColorSwatches
        {
            get
            {
                return colorSwatchTemplatesCollectionProvider.SavedColorSwatches;
            }
        }

        internal ObservableCollection<ColorSwatchListItemViewModel> SavedColorSwatchesSource
        {
            get
            {
                return colorSwatchTemplatesCollectionProvider.SavedColorSwatchesSource;
            }
        }

        /// <summary>
        /// Raises change notification only when the reference differs, so reassigning the same item
        /// is silent.
        /// </summary>
        public ColorSwatchListItemViewModel SelectedColorSwatch
        {
            get { return selectedColorSwatch; }
            set
            {
                if (selectedColorSwatch != value)
                {
                    selectedColorSwatch = value;
                    OnPropertyChanged(nameof(SelectedColorSwatch));
                }
            }
        }

        /// <summary>
        /// Per-project cap exposed for binding as the fixed value 200.
        /// </summary>
        public short MaximumNumberOfColorSwatchesInProject
        {
            get
            {
                return 200;
            }
        }

        public IGulliverConfiguration GulliverConfiguration { get; }

        /// <summary>
        /// True for every configured product type except those matched by IsRadioRa3Product.
        /// </summary>
        public bool SupportsVibrancyProgramming
        {
            get
            {
                return !GulliverConfiguration.ProductType.IsRadioRa3Product();
            }
        }

        /// <summary>
        /// Order matters here. The provider must exist before SavedColorSwatchesSource is read, and
        /// that first read builds the list items and hooks the provider's own listener on the
        /// project collection. The first item becomes the selection, or null on an empty project,
        /// and only then is this class's listener attached.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            colorSwatchTemplatesCollectionProvider = new ColorSwatchTemplatesCollectionProvider();
            SelectedColorSwatch = SavedColorSwatchesSource.FirstOrDefault();
            AddCollectionChangeListener(Project.Fetch().ObservableColorSwatchTemplates,
                ObservableColorSwatchTemplates_CollectionChanged);
        }

        /// <summary>
        /// The filter passes only events whose Data is a ColorSwatchListItemViewModel, which is
        /// what lets OnEditColorSwatchTemplate use the cast result without a null check.
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnEditColorSwatchTemplate,
                (UICommunicationType)QuantumResiUICommunicationType.EditColorSwatchTemplate,
                args => args.Data is ColorSwatchListItemViewModel);
        }

        /// <summary>
        /// CleanUp unhooks the provider from the project collection, and the null-conditional call
        /// covers disposal when Initialize never ran.
        /// </summary>
        protected override void OnDispose()
        {
            colorSwatchTemplatesCollectionProvider?.CleanUp();
            colorSwatchTemplatesCollectionProvider = null;
            selectedColorSwatch = null;
            base.OnDispose();
        }

        /// <summary>
        /// Selects an added template only while nothing is selected, for example the first preset
        /// added to an empty list. The lookup goes through the provider, so it finds the item only
        /// if the provider's own Add handler has already wrapped the new template.
        /// </summary>
        void ObservableColorSwatchTemplates_CollectionChanged(CollectionChangeEventArgs e)
        {
            if (e.Value.Action == NotifyCollectionChangedAction.Add &&
                e.Value.NewItems != null && SelectedColorSwatch == null)
            {
                SelectedColorSwatch = colorSwatchTemplatesCollectionProvider
                    .GetColorSwatchListItemFromColorSwatch(
                        e.Value.NewItems[0] as ColorSwatchTemplate);
            }
        }

        /// <summary>
        /// This view model's listener is detached for the add so that it does not choose the
        /// selection itself, and the finally block reattaches it whether or not the add throws. Any
        /// exception during the add is shown as an error dialog instead of propagating.
        /// </summary>
        private void AddNewColorSwatch(object param)
        {
            try
            {
                RemoveCollectionChangeListener(Project.Fetch().ObservableColorSwatchTemplates, ObservableColorSwatchTemplates_CollectionChanged);

                ColorSwatchTemplate newColorSwatchTemplate
                    = colorSwatchTemplatesCollectionProvider.AddNewSwatch(ColorModel.DefaultCCTValue, ColorModel.VibrancyValueForDefaultColor, true);

                // Picks the list item the provider created for the new template, and the next line
                // relies on that item having been found.
                SelectedColorSwatch = colorSwatchTemplatesCollectionProvider.GetColorSwatchListItemFromColorSwatch(newColorSwatchTemplate);

                // Desired behavior is to present the edit control for the newly created item.
                SelectedColorSwatch.CurrentMode = ModelViewModes.Edit;
            }
            catch (Exception ex)
            {
                MessageDialogService.ShowError(ex.Message);
            }
            finally
            {
                AddCollectionChangeListener(Project.Fetch().ObservableColorSwatchTemplates, ObservableColorSwatchTemplates_CollectionChanged);
            }
        }

        /// <summary>
        /// Deletes only after the user answers Delete in the confirmation dialog. The list item is
        /// not removed here; the provider removes and disposes it when the project collection
        /// reports the Remove. Only PreValidationException is caught and shown.
        /// </summary>
        private void DeleteColorSwatch(object param)
        {
            var colorSwatchItem = param as ColorSwatchListItemViewModel;

            if (colorSwatchItem != null)
            {
                var prompt = languageManager.GetString(I18NStringKey.PRODUCT_SETTINGS_COLORSWATCH_DELETEMESSAGE);
                var result = MessageDialogService.ShowDeleteCancel(prompt, CustomDialogProminentButton.Cancel);

                if (result == CustomDialogResults.Delete)
                {
                    try
                    {
                        colorSwatchItem.ColorSwatchTemplate.Delete();
                    }
                    catch (PreValidationException ex)
                    {
                        MessageDialogService.ShowError(ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Flips the flag on the selected item's template directly, so a selection must exist when
        /// this command runs.
        /// </summary>
        private void ToggleAutoVibrancy(object param)
        {
            SelectedColorSwatch.ColorSwatchTemplate.IsAutoVibrancyOn = !(SelectedColorSwatch.ColorSwatchTemplate.IsAutoVibrancyOn);
        }

        /// <summary>
        /// Refreshing before switching to view mode re-sorts and re-filters the list, so a name or
        /// colour changed while editing takes effect as the item leaves edit mode. An item already
        /// in view mode only becomes selected.
        /// </summary>
        private void SetColorSwatchViewMode(object param)
        {
            if (param is ColorSwatchListItemViewModel colorSwatch)
            {
                SelectedColorSwatch = colorSwatch;
                if (colorSwatch.CurrentMode != ModelViewModes.View)
                {
                    SavedColorSwatches.Refresh();
                    colorSwatch.CurrentMode = ModelViewModes.View;
                }
            }
        }

        /// <summary>
        /// Unlike view mode, entering edit mode does not refresh, so the list keeps its order while
        /// the user is editing.
        /// </summary>
        private void SetColorSwatchEditMode(object param)
        {
            if (param is ColorSwatchListItemViewModel colorSwatch)
            {
                SelectedColorSwatch = colorSwatch;
                if (colorSwatch.CurrentMode != ModelViewModes.Edit)
                {
                    colorSwatch.CurrentMode = ModelViewModes.Edit;
                }
            }
        }

        /// <summary>
        /// Matches on template Id rather than reference, so an event carrying another view model
        /// for the same template still selects this list's own instance. The result is null when no
        /// saved item has that Id.
        /// </summary>
        private void OnEditColorSwatchTemplate(UIEventArgs<object> e)
        {
            var vm = e.Data as ColorSwatchListItemViewModel;
            SelectedColorSwatch = SavedColorSwatchesSource
                .FirstOrDefault(color => color.ColorSwatchTemplate.Id == vm.ColorSwatchTemplate.Id);
        }

        /// <summary>
        /// Import starts only when the dialog returns true, so cancelling or closing it does
        /// nothing.
        /// </summary>
        private void OpenImportSettingsPage(object parameter)
        {
            var openFileService = ServiceLocator.Instance.GetOpenFileService();
            openFileService.Filter = ImportExportFileFilter;
            if (openFileService.ShowDialog() == true)
            {
                ImportColorSwatches(openFileService.FileName);
            }
        }

        private void ExportColorSwatch(object parameter)
        {
            // A null or blank file name from the save dialog skips the export entirely.
            var fileName = UtilityFunctions.GetFileNameFromFileService(ImportExportFileFilter, defaultColorSwatchesFilename, true, BelridorColorFileExtension);
            if (!string.IsNullOrWhiteSpace(fileName))
            {
                // Serialisation runs as a task whose continuation may run off the UI thread, hence
                // the marshalling through Dispatcher. result.Result being true chooses the
                // completion notice over the error.
                DomainObjectSerializationManager
                    .Serialize<ColorSwatchSerializableDTO>(
                        SerializationFormatType.JSON,
                        ObjectType.ColorSwatchTemplate,
                        fileName)
                    .ContinueWith(result =>
                    {
                        UtilityFunctions.RunOnUIThread(Dispatcher, () =>
                        {
                            if (result.Result)
                            {
                                MessageDialogService.ShowInformation(
                                   languageManager.GetString(I18NStringKey.EXPORT_COMPLETE),
                                   null);
                            }
                            else
                            {
                                MessageDialogService.ShowError(
                                   languageManager.GetString(I18NStringKey.UNABLE_TO_EXPORT));
                            }
                        });
                    });
            }
        }

        /// <summary>
        /// The path must pass both the extension check and the read-access check, or the import is
        /// skipped without any message. Templates are deserialised into the current project.
        /// </summary>
        private void ImportColorSwatches(string selectedFilePath)
        {
            if (UtilityFunctions.ValidateFileName(selectedFilePath, true, BelridorColorFileExtension) && UtilityFunctions.HasReadAccessToFolder(selectedFilePath))
            {
                DomainObjectSerializationManager.DeSerlializerFromFile(
                    SerializationFormatType.JSON,
                    Project.Fetch(),
                    ObjectType.ColorSwatchTemplate,
                    selectedFilePath)
                        .ContinueWith(result =>
                        {
                            UtilityFunctions.RunOnUIThread(Dispatcher, () =>
                            {
                                // The view is refreshed whether or not the import succeeded, so
                                // whatever templates were added are sorted and filtered in. The
                                // result's Message is shown as information when its Result flag is
                                // true and as an error otherwise.
                                SavedColorSwatches.Refresh();
                                if (result.Result.Result)
                                {
                                    MessageDialogService.ShowInformation(result.Result.Message);
                                }
                                else
                                {
                                    MessageDialogService.ShowError(result.Result.Message);
                                }
                            });

                        });
            }
        }
    }

    /// <summary>
    /// A non-generic IComparer, the form ListCollectionView.CustomSort takes. It unwraps both list
    /// items and defers to ColorSwatchTemplateComparer.
    /// </summary>
    public class ColorSwatchListItemViewModelComparer : System.Collections.IComparer
    {
        private readonly IComparer<ColorSwatchTemplate> colorSwatchesComparer;
        public ColorSwatchListItemViewModelComparer()
        {
            colorSwatchesComparer = new ColorSwatchTemplateComparer();
        }

        public int Compare(object itemX, object itemY)
        {
            var x = itemX as ColorSwatchListItemViewModel;
            var y = itemY as ColorSwatchListItemViewModel;
            if (x != null && y != null)
            {
                return colorSwatchesComparer.Compare(x.ColorSwatchTemplate, y.ColorSwatchTemplate);
            }
            // Any pair where either side is not a list item compares equal, leaving such pairs
            // unordered.
            return 0;
        }
    }

    public class ColorSwatchTemplateComparer : IComparer<ColorSwatchTemplate>
    {
        private readonly IComparer<string> alphaNumericStringComparer;

        public ColorSwatchTemplateComparer()
        {
            alphaNumericStringComparer = new Belridor.Gulliver.Infrastructure.Utilities.AlphaNumericStringComparer();
        }

        /// <summary>
        /// Orders by Name with the alphanumeric string comparer, and a null template on either side
        /// compares equal.
        /// </summary>
        public int Compare(ColorSwatchTemplate template1, ColorSwatchTemplate template2)
        {
            if (template1 != null && template2 != null)
                return alphaNumericStringComparer.Compare(template1.Name, template2.Name);
            else
                return 0;
        }
    }
}

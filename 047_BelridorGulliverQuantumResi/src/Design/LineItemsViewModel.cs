/*
 * View model for the design screen's line-item grid. It follows the area picked in the design tree
 * through ObjectSelectedEvent, keeps a selected line item in that area, and offers commands to
 * add, delete, cut and paste items. Cut only places the item on the shared Clipboard singleton.
 * Paste moves that item into the currently selected area and then empties the clipboard. The
 * product list for new items is built lazily from the project's line-item models, filtered by
 * enabled features, and cached until a feature toggle or a relevant project property change clears
 * it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows.Input;
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Microsoft.Extensions.Logging;
using Preferences = Belridor.Gulliver.DomainObjects.Preferences;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Every command's CanExecute reads the selection fields below, so each setter that changes one
    /// must re-raise the matching command's CanExecuteChanged.
    /// </summary>
    [BelridorLogging]
    public class LineItemsViewModel : ViewModelBase
    {
        /// <summary>
        /// Written only through SelectedArea, so that property-change and paste re-evaluation
        /// always follow a change of area.
        /// </summary>
        private AreaModelView selectedArea;
        /// <summary>
        /// The SelectedArea setter also writes this field directly, then raises
        /// SelectedLineItemModelView and refreshes cut and delete. It publishes no edit options,
        /// since an area can be chosen while another design screen is shown.
        /// </summary>
        private LineItemModelView selectedLineItemModelView;
        /// <summary>
        /// A null value means the list must be rebuilt on the next read. OnFeatureSupportToggled
        /// resets it to null.
        /// </summary>
        private IEnumerable<ModelInfo> modelInfoList;
        /// <summary>
        /// The selected model of this placeholder is the product that AddNewLineItem assigns to a
        /// new row.
        /// </summary>
        private FamilyCategoryPlaceholderModelView selectedFamilyCategoryPlaceholder;

        private static ILogger<LineItemsViewModel> Log => BelridorLogging<LineItemsViewModel>.Log;

        public ICommand AddNewLineItemCommand { get; private set; }

        public ICommand DeleteLineItemCommand { get; private set; }

        public ICommand CutLineItemCommand { get; private set; }

        public ICommand PasteLineItemCommand { get; private set; }

        public ICommand ModifyAddLineItem { get; private set; }

        public ProjectModelView Project => ProjectModelView.GetInstance;

        public bool CanPartitionWallBeAddedToSelectedArea => DeviceUtils.CanPartitionWallBeAddedToArea(selectedArea);

        /// <summary>
        /// Returns null whenever no placeholder is selected. It raises no change notification of
        /// its own.
        /// </summary>
        public ModelInfo SelectedModelInfo
        {
            get
            {
                ModelInfo result = null;

                if (SelectedFamilyCategoryPlaceholder != null)
                {
                    result = SelectedFamilyCategoryPlaceholder.SelectedModelInfo;
                }

                return result;
            }
        }

        public FamilyCategoryPlaceholderModelView SelectedFamilyCategoryPlaceholder
        {
            get
            {
                return selectedFamilyCategoryPlaceholder;
            }

            set
            {
                // Assigning the same instance again raises nothing.
                if (!ReferenceEquals(selectedFamilyCategoryPlaceholder, value))
                {
                    // Add depends on the placeholder through SelectedModelInfo, so its
                    // availability is re-evaluated. The null-conditional covers a call made before
                    // ConfigureCommands has created the command.
                    selectedFamilyCategoryPlaceholder = value;
                    ((DelegateCommand<object>)AddNewLineItemCommand)?.RaiseCanExecuteChanged();
                    RaisePropertyChangedEvent(nameof(SelectedFamilyCategoryPlaceholder));
                }
            }
        }

        public AreaModelView SelectedArea
        {
            get
            {
                return selectedArea;
            }

            private set
            {
                if (!ReferenceEquals(selectedArea, value))
                {
                    // A null area is logged together with the current stack trace before it is
                    // stored.
                    if (value == null)
                    {
                        Log.LogError("{ViewModelName} | SelectedArea was null. Stack trace:\r\n{StackTrace}", nameof(LineItemsViewModel), Environment.StackTrace);
                    }

                    selectedArea = value;
                    RaisePropertyChangedEvent(nameof(SelectedArea));
                    // The partition-wall flag is derived from the area, so it is notified along
                    // with it.
                    RaisePropertyChangedEvent(nameof(CanPartitionWallBeAddedToSelectedArea));
                    // Selection jumps to the first item of the new area. It becomes null when the
                    // area has no items or no collection.
                    selectedLineItemModelView = selectedArea.LineItemModelViewCollection?.FirstOrDefault();
                    RaisePropertyChangedEvent(nameof(SelectedLineItemModelView));
                    RaiseCanExecuteChanged<object>(CutLineItemCommand);
                    RaiseCanExecuteChanged<object>(DeleteLineItemCommand);
                }

                // Raised even when the area is unchanged, because CanPasteLineItem compares the
                // clipboard item's parent with this area.
                RaiseCanExecuteChanged<object>(PasteLineItemCommand);
            }
        }

        public LineItemModelView SelectedLineItemModelView
        {
            get
            {
                return selectedLineItemModelView;
            }

            set
            {
                if (!ReferenceEquals(selectedLineItemModelView, value))
                {
                    selectedLineItemModelView = value;
                    RaisePropertyChangedEvent(nameof(SelectedLineItemModelView));
                }

                // Cut, delete and edit options are refreshed on every assignment, including one
                // that repeats the current instance.
                RaiseCanExecuteChanged<object>(CutLineItemCommand);
                RaiseCanExecuteChanged<object>(DeleteLineItemCommand);
                ChangeEditOptionsCommand?.Execute(null);
            }
        }

        public IEnumerable<ModelInfo> ModelInfoList
        {
            get
            {
                // If Project.LineItems is null, the cache stays null and the getter returns null.
                // A later read tries again.
                if (modelInfoList == null)
                {
                    var temp = Project.LineItems;
                    if (temp != null)
                    {
                        // ToList runs the deferred filters once, so enumerating the cache does not
                        // repeat the Project.Fetch lookups.
                        var filteredList = GetFilteredModelList(temp).ToList();
                        filteredList.RemoveAll(m => !m.IsSupportedInLineItems());
                        modelInfoList = filteredList;
                    }
                }

                return modelInfoList;
            }
        }

        public override void Initialize()
        {
            base.Initialize();
            // Project property changes can clear the product cache (see Project_PropertyChanged).
            AddPropertyChangeListener(ProjectModelView.GetInstance, Project_PropertyChanged);
        }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // The filter admits only Design-context events that carry an AreaModelView, so the
            // cast in OnAreaSelected always succeeds.
            SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(OnAreaSelected, args => args.UIContext == UIContext.Design && args.Data is AreaModelView);
            // Cut, paste and clear requests are accepted only when they are tagged with this view
            // model's own UIContext.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(CutLineItem, QuantumResiUICommunicationType.CutObject, args => args.UIContext == UIContext);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(PasteLineItem, QuantumResiUICommunicationType.PasteObject, args => args.UIContext == UIContext);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnClearClipboard, UICommunicationType.ClearClipboard, args => args.UIContext == UIContext);
            // Each of these feature toggles clears the product cache. Vingcard arrives from the
            // application context and the other two from project properties.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnFeatureSupportToggled, QuantumResiUICommunicationType.ToggleVingcardSupport, args => args.UIContext == UIContext.Application);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnFeatureSupportToggled, QuantumResiUICommunicationType.ToggleHWIKeypadsSupport, args => args.UIContext == QuantumResiUIContext.ProjectProperties);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnFeatureSupportToggled, QuantumResiUICommunicationType.ToggleHospitalityDeviceSupport, args => args.UIContext == QuantumResiUIContext.ProjectProperties);
        }

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            // The setters and cut handlers cast these commands to DelegateCommand<object>, so the
            // concrete types created here must stay as they are.
            AddNewLineItemCommand = new DelegateCommand<object>(AddNewLineItem, CanExecuteAddLineItem);
            DeleteLineItemCommand = new DelegateCommand<object>(DeleteLineItem, CanDeleteLineItem);
            CutLineItemCommand = new DelegateCommand<object>(CutLineItem, CanCutLineItem);
            PasteLineItemCommand = new DelegateCommand<object>(PasteLineItem, CanPasteLineItem);
            ModifyAddLineItem = new DelegateCommand<DataGridCellArgs>(OnModifyAddLineItem);
        }

        protected override EditOption GetEditOptions()
        {
            // Example: with an item selected and a pastable clipboard the result is DeleteRow |
            // Paste. With neither, no flag is set.
            EditOption editOption = 0;
            if (SelectedLineItemModelView != null)
            {
                editOption = EditOption.DeleteRow;
            }

            if (PasteLineItemCommand.CanExecute(null))
            {
                editOption |= EditOption.Paste;
            }

            return editOption;
        }

        private bool CanExecuteAddLineItem(object sender)
        {
            // Adding requires an area, a chosen product, and an area that is a leaf.
            if (SelectedArea == null || SelectedModelInfo == null)
            {
                return false;
            }

            return SelectedArea.IsLeaf;
        }

        private void AddNewLineItem(object parameter)
        {
            if (selectedArea != null)
            {
                if (SelectedModelInfo == null)
                {
                    return;
                }

                // The new row is selected first, which refreshes cut and delete, and only then
                // receives the chosen model.
                SelectedLineItemModelView = selectedArea.AddNewLineItemModelView();
                SelectedLineItemModelView.ModelInfo = SelectedModelInfo;
            }
        }

        private bool CanDeleteLineItem(object sender)
        {
            // Depends only on the selection. The sender argument is ignored.
            if (SelectedLineItemModelView != null)
            {
                return true;
            }

            return false;
        }

        private void DeleteLineItem(object lineItem)
        {
            // Acts on the command parameter rather than on the selection. Anything that is not a
            // LineItemModelView, or a dialog answer other than Delete, does nothing.
            if (lineItem is LineItemModelView lineItemModelView && CheckIfLineItemCanBeDeleted(lineItemModelView))
            {
                try
                {
                    lineItemModelView.Delete();
                }
                catch (PreValidationException prEx)
                {
                    // A validation failure during deletion is shown to the user instead of
                    // propagating.
                    MessageDialogService.ShowError(prEx.Message, false);
                }
            }
        }

        private bool CanCutLineItem(object sender)
        {
            // Cut is allowed exactly when delete is.
            return CanDeleteLineItem(sender);
        }

        private void CutLineItem(object lineItem)
        {
            if (lineItem is LineItemModelView lineItemModelView)
            {
                // The item stays in its area. Only a reference is stored, tagged with this
                // context, and the move happens on paste.
                Singleton<Clipboard>.Instance.SetData(lineItemModelView, UIContext);
                ClipboardContext.Instance.Options.Add(Preferences.PasteTypes.IsCutCopy, true);
                ((DelegateCommand<object>)PasteLineItemCommand).RaiseCanExecuteChanged();
                // Edit options are published so that other listeners see that paste may now be
                // available.
                EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(new UIEventArgs(UIContext, GetEditOptions()));
            }
        }

        private bool CanPasteLineItem(object sender)
        {
            // Paste needs a line item cut in this context, a selected area other than the item's
            // current parent, and a leaf area. Example: cut from room A, then select A, gives
            // false. Selecting a leaf room B gives true.
            if (Singleton<Clipboard>.Instance.CurrentUIContext == UIContext &&
                     Singleton<Clipboard>.Instance.CurrentClipboardObject is LineItemModelView)
            {
                LineItemModelView clipboardObject = Singleton<Clipboard>.Instance.CurrentClipboardObject as LineItemModelView;
                if (!ReferenceEquals(SelectedArea, clipboardObject.ParentModelView) && SelectedArea.IsLeaf)
                {
                    return true;
                }
            }

            return false;
        }

        private void PasteLineItem(object parameter)
        {
            try
            {
                // The static flag is set for the duration of the move. The finally block resets it
                // even when validation throws.
                ProjectModelView.PasteCommandInProgress = true;
                if (Singleton<Clipboard>.Instance.CurrentClipboardObject is LineItemModelView clipboardObject)
                {
                    selectedArea.MoveLineItem(clipboardObject);
                    // Runs only after a successful move, so a PreValidationException leaves the
                    // item on the clipboard.
                    Singleton<Clipboard>.Instance.ClearClipboard();
                }
            }
            catch (PreValidationException prEx)
            {
                MessageDialogService.ShowError(prEx.Message, false);
            }
            finally
            {
                ProjectModelView.PasteCommandInProgress = false;
            }
        }

        private void Project_PropertyChanged(PropertyChangeEventArgs eventArgs)
        {
            // Only these two properties invalidate the product cache.
            if (eventArgs.Value.PropertyName.Equals(nameof(ProjectModelView.IsDRPPanelAndModuleFeatureEnabled))
                || eventArgs.Value.PropertyName.Equals(nameof(ProjectModelView.IsDemoProject)))
            {
                OnFeatureSupportToggled(null);
            }
        }

        private void OnModifyAddLineItem(DataGridCellArgs parameter)
        {
            var selectedRow = parameter.DataContext as LineItemModelView;
            var columnName = parameter.ColumnIdentifier;
            // Only edits on the grid's blank row, whose DataContext is not a line item, are
            // handled. Edits to existing rows are ignored here.
            if (selectedRow == null)
            {
                if (parameter.NewValue != null)
                {
                    try
                    {
                        if (!string.IsNullOrEmpty(columnName))
                        {
                            // Values parsed in the first switch are reused by the second one.
                            int quantity = default;
                            double unitPrice = default;
                            switch (columnName)
                            {
                                case "Quantity":
                                    // Must parse as a non-negative int. "abc" or "-2" returns
                                    // without creating a row. "3" creates a row with quantity 3.
                                    if (!int.TryParse(parameter.NewValue.ToString(), out quantity) || quantity < 0)
                                    {
                                        return;
                                    }

                                    break;
                                case "UnitPrice":
                                    // Any parseable double is accepted, including negative values.
                                    // Parsing follows the current culture.
                                    if (!double.TryParse(parameter.NewValue.ToString(), out unitPrice))
                                    {
                                        return;
                                    }

                                    break;
                                case "ModelNumber":
                                case "Color":
                                case "Description":
                                    // Whitespace-only text creates no row.
                                    if (parameter.NewValue.ToString().Trim() == string.Empty)
                                    {
                                        return;
                                    }

                                    break;
                                // Unknown column names pass validation and still create a row with
                                // no field set.
                                default:
                                    break;
                            }

                            // The row is created only after validation has passed.
                            SelectedLineItemModelView = selectedArea.AddNewLineItemModelView();
                            switch (columnName)
                            {
                                case "ModelNumber":
                                    // A NewValue that is not a string yields null here.
                                    SelectedLineItemModelView.ModelNumber = parameter.NewValue as string;
                                    break;
                                case "Color":
                                    SelectedLineItemModelView.Color = parameter.NewValue as string;
                                    break;
                                case "Description":
                                    SelectedLineItemModelView.Description = parameter.NewValue as string;
                                    break;
                                case "Quantity":
                                    SelectedLineItemModelView.Quantity = quantity;
                                    break;
                                case "UnitPrice":
                                    SelectedLineItemModelView.UnitCost = unitPrice;
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                    catch (PreValidationException prEx)
                    {
                        // The row just created, which is now selected, is deleted, so a rejected
                        // value leaves no row behind.
                        SelectedLineItemModelView.Delete();
                        MessageDialogService.ShowError(prEx.Message, false);
                    }
                }
            }
        }

        private void OnAreaSelected(UIEventArgs uiEventArgs)
        {
            SelectedArea = (AreaModelView)uiEventArgs.Data;
        }

        private void OnFamilyCategoryPlaceholderSelected(UIEventArgs uiEventArgs)
        {
            SelectedFamilyCategoryPlaceholder = (FamilyCategoryPlaceholderModelView)uiEventArgs.Data;
        }

        private void OnFamilyCategoryPlaceholderDeSelected(UIEventArgs uiEventArgs)
        {
            SelectedFamilyCategoryPlaceholder = null;
        }

        private void OnClearClipboard(object parameter)
        {
            // Guards against a clear request that arrives before ConfigureCommands has run.
            if (PasteLineItemCommand != null)
            {
                ((DelegateCommand<object>)PasteLineItemCommand).RaiseCanExecuteChanged();
            }
        }

        private void OnFeatureSupportToggled(object parameter)
        {
            // No property change is raised. The list is rebuilt the next time ModelInfoList is
            // read.
            modelInfoList = null;
        }

        private IEnumerable<ModelInfo> GetFilteredModelList(IReadOnlyCollection<ModelInfo> models)
        {
            // The filters are chained lazily. Each one judges a model by the first entry of its
            // FamilyCategoryInfoList, which must therefore exist.
            IEnumerable<ModelInfo> modelsToReturn = models;
            if (!Project.IsHospitalityDevicesFeatureEnabled)
            {
                modelsToReturn = modelsToReturn.Where(model => !model.FamilyCategoryInfoList[0].IsMyRoomDevice());
            }

            if (!Project.IsTransferAsMyRoomEnabled)
            {
                modelsToReturn = modelsToReturn.Where(model => model.FamilyCategoryInfoList[0].FamilyType != FamilyType.MedionaTransfer);
            }

            // Inside the lambda, the excluded DPM models are fetched again for every model tested.
            modelsToReturn = modelsToReturn.Where(m => !DomainObjects.Project.Fetch().GetDPMModelsNotToBeAddedInTheProject().Contains(m));
            if (!Project.IsDRPPanelAndModuleFeatureEnabled)
            {
                // With the DRP feature off, devices hidden behind the RPS device-entry preference
                // are removed.
                modelsToReturn = modelsToReturn.Where(model => !ProjectModelView.GetInstance.IsDeviceHiddenBehindKeystroke(PreferenceInfoType.RPSDeviceEntryPrefEnabled, model));
            }

            return modelsToReturn;
        }

        private bool CheckIfLineItemCanBeDeleted(LineItemModelView lineItemModelView)
        {
            // Cancel is the prominent button. Only an explicit Delete answer returns true.
            return MessageDialogService.ShowDeleteCancel(
                VisualIdManager.GetManager().GetString(CommonI18NStringKeys.Line_Item_delete_confirmation_text, lineItemModelView.ModelNumber),
                CustomDialogProminentButton.Cancel) == CustomDialogResults.Delete;
        }

        /// <summary>
        /// Event overload of cut. Data other than a line item is ignored.
        /// </summary>
        private void CutLineItem(UICommunicationEventArgs eventArgs)
        {
            if (eventArgs.Data is LineItemModelView)
            {
                CutLineItem(eventArgs.Data);
            }
        }

        private void PasteLineItem(UICommunicationEventArgs eventArgs)
        {
            // The event data is passed on, but PasteLineItem ignores its parameter.
            PasteLineItem(eventArgs.Data);
        }
    }
}

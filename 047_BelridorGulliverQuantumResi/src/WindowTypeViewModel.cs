/*
 * Backs the window type editor: it keeps a selected window type and one selected scene template of
 * it, and turns text typed into the preset grid into window heights or shade levels. Choosing a
 * window type publishes deselect and select events, selects its first template and refreshes the
 * preset counts and end-of-day preset numbers. Inch entries pass through IsValidLevelInches and
 * UpdatelevelInchesValue, and percent entries through IsValidPercentageValue and
 * UpdatePercentLevelValue. Templates 0 and 30 set the window's heights, and all others set
 * ShadeLevel. Commands add and delete window types and rename presets, showing
 * PreValidationException messages in an error dialog.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using System.Linq;
using System.Globalization;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.AppAutoUpdater;
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore.Services;


namespace Belridor.Gulliver.QuantumResi
{
    public class WindowTypeViewModel : ViewModelBase
    {
        #region Member Variables
        /// <summary>
        /// Localized label for an unaffected level, read once when the class is first used; typed
        /// text matching it, ignoring case, is taken as UnaffectedLevelValue by both validators.
        /// </summary>
        private static string UnaffectedString = languageManager.GetString(I18NStringKey.UnaffectedScene, null);
        private WindowTypeModelView selectedWindowTypeModelView;
        private HyperionInfoModelView hyperionInfoModelView;
        private SceneTemplateModelView selectedSceneTemplate;
        /// <summary>
        /// Marks a preset that leaves the shade where it is; cast to int it becomes the -1 key in
        /// both level dictionaries.
        /// </summary>
        private const double UnaffectedLevelValue = -1.0;
        /// <summary>
        /// Both level lookups are built on first read and then kept for the life of the view model.
        /// </summary>
        private Dictionary<int, string> levelInchValues;
        private Dictionary<int, string> levelPercentValues;
        private const string PRESETNAMEPROPERTYNAME = "PresetName";
        private const string HEIGHTABOVEFLOORINPROPERTYNAME = "HeightAboveFloorIn";
        private const string HEIGHTABOVEFLOORPERCENTPROPERTYNAME = "HeightAboveFloorPercent";
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the selected window type model view.
        /// </summary>
        /// <value>The selected window type model view.</value>
        public WindowTypeModelView SelectedWindowTypeModelView
        {
            get
            {
                return selectedWindowTypeModelView;
            }
            set
            {
                // The equality check also ends the loop this setter starts: the
                // ObjectSelectedEvent published below reaches OnWindowTypeModelViewSelected, which
                // assigns the same value back and so returns here at once.
                if (selectedWindowTypeModelView != value)
                {
                    if (selectedWindowTypeModelView != null)
                    {
                        // The deselect event is sent before the field changes, so listeners
                        // receive the item being left.
                        var uiEventArgs = new UIEventArgs(UIContext, selectedWindowTypeModelView);
                        EventMessenger.PublishEvent<ObjectDeSelectedEvent, UIEventArgs>(uiEventArgs);
                    }

                    selectedWindowTypeModelView = value;
                    if (selectedWindowTypeModelView != null)
                    {
                        var uiEventArgs = new UIEventArgs(UIContext, selectedWindowTypeModelView);
                        EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(uiEventArgs);
                    }
                    // Raised after the field is set, so their getters read the new window type's
                    // template count.
                    RaisePropertyChangedEvent("MinimumNumberOfPresets");
                    RaisePropertyChangedEvent("NumberOfSceneTemplates");
                    // Each newly chosen window type starts with its first scene template selected;
                    // this indexes the collection and so expects at least one template.
                    if (selectedWindowTypeModelView != null)
                        SelectedSceneTemplateModelView = SelectedWindowTypeModelView.SceneController.SceneTemplateModelViewCollection[0];
                    else
                        SelectedSceneTemplateModelView = null;
                    RaisePropertyChangedEvent("SelectedWindowTypeModelView");
                    RaisePropertyChangedEvent("EndOfDayBlackoutPresetNumber");
                    RaisePropertyChangedEvent("EndOfDaySheerPresetNumber");
                }
            }
        }

        /// <summary>
        /// Gets the hyperion info model view.
        /// </summary>
        /// <value>The hyperion info model view.</value>
        public HyperionInfoModelView HyperionInfoModelView => hyperionInfoModelView;

        /// <summary>
        /// Gets or sets the selected scene template model view.
        /// </summary>
        /// <value>The selected scene template model view.</value>
        public SceneTemplateModelView SelectedSceneTemplateModelView
        {
            get
            {
                return selectedSceneTemplate;
            }
            set
            {
                // Keeps the per-UIContext IsSelected flags in step: the old template is cleared
                // before the new one is marked, so this setter leaves one flagged template at
                // most. No change notice is raised here.
                if (value != selectedSceneTemplate)
                {
                    if (selectedSceneTemplate != null)
                    {
                        selectedSceneTemplate.IsSelected[UIContext] = false;
                    }

                    selectedSceneTemplate = value;

                    if (value != null)
                    {
                        selectedSceneTemplate.IsSelected[UIContext] = true;
                    }
                }
            }

        }

        /// <summary>
        /// Pass-through to the selected window type, so reading or writing it needs a window type
        /// to be selected.
        /// </summary>
        public uint EndOfDaySheerPresetNumber
        {
            get
            {
                return selectedWindowTypeModelView.EndOfDaySheerPresetNumber;
            }
            set
            {
                selectedWindowTypeModelView.EndOfDaySheerPresetNumber = value;
            }
        }

        /// <summary>
        /// Same pass-through as EndOfDaySheerPresetNumber, for the blackout preset number.
        /// </summary>
        public uint EndOfDayBlackoutPresetNumber
        {
            get
            {
                return selectedWindowTypeModelView.EndOfDayBlackoutPresetNumber;
            }
            set
            {
                selectedWindowTypeModelView.EndOfDayBlackoutPresetNumber = value;
            }
        }

        /// <summary>
        /// Gets or sets the NumberOfPresets that are specified by the user.
        /// </summary>
        /// <value>The NumberOfPresets.</value>
        public int NumberOfSceneTemplates
        {
            get
            {
                var numberofpresets = 0;
                if (selectedWindowTypeModelView != null)
                {
                    // The collection holds two entries beyond the user-set presets, so a
                    // collection of 5 reports 3; with no selection the count is 0.
                    numberofpresets = selectedWindowTypeModelView.SceneController.SceneTemplateModelViewCollection.Count - 2;
                }
                return numberofpresets;
            }
            set
            {
                // Nothing changes while no window type is selected.
                if (selectedWindowTypeModelView == null)
                {
                    return;
                }
                var currentCount = NumberOfSceneTemplates;
                if (value != currentCount)
                {
                    // A change is applied only when the new count is above 2 or above the current
                    // count: lowering 5 to 3 removes two templates, while lowering 5 to 2 falls
                    // through and leaves the collection as it is.
                    if ((value > 2) || (value > currentCount))
                    {
                        // The request is capped at MaxNumberOfScenesPerShadeGroup before the
                        // difference is taken; asking for 9 with a cap of 6 and 4 current adds
                        // only 2.
                        if (value > Singleton<DefaultAssignableObjectValues>.Instance.MaxNumberOfScenesPerShadeGroup)
                        {
                            value = Singleton<DefaultAssignableObjectValues>.Instance.MaxNumberOfScenesPerShadeGroup;
                        }
                        var countDifference = value - currentCount;
                        if (countDifference > 0)
                        {
                            //Add scene tempaltes
                            selectedWindowTypeModelView.SceneController.AddSceneTemplates(countDifference);
                        }
                        else
                        {
                            //Remove scene tempaltes
                            countDifference = Math.Abs(countDifference);                        
                            selectedWindowTypeModelView.SceneController.RemoveSceneTemplates(countDifference);
                        }


                        RaisePropertyChangedEvent("NumberOfSceneTemplates");
                    }
                }

                // Runs on every set, even when the count did not change: an end-of-day preset
                // number whose template no longer exists is reset, blackout to 0 and sheer to 30.
                if (SelectedWindowTypeModelView.SceneController.GetChildSceneTemplateByNumber((int)SelectedWindowTypeModelView.EndOfDayBlackoutPresetNumber) == null)
                {
                    SelectedWindowTypeModelView.EndOfDayBlackoutPresetNumber = 0;
                }
                if (SelectedWindowTypeModelView.SceneController.GetChildSceneTemplateByNumber((int)SelectedWindowTypeModelView.EndOfDaySheerPresetNumber) == null)
                {
                    SelectedWindowTypeModelView.EndOfDaySheerPresetNumber = 30;
                }

                // Raised every time so bound controls re-read the preset numbers and the minimum
                // after any reset.
                RaisePropertyChangedEvent("EndOfDayBlackoutPresetNumber");
                RaisePropertyChangedEvent("EndOfDaySheerPresetNumber");
                RaisePropertyChangedEvent("MinimumNumberOfPresets");
            }
        }

        public int MinimumNumberOfPresets
        {
            get
            {
                // Uses the full template collection, extra entries included: 2 templates give 0, 3
                // give 1, 4 give 2, and any other count gives 3. It reads the selected window
                // type, so one must be selected.
                var minnumpresets = 3;
                switch (SelectedWindowTypeModelView.SceneController.SceneTemplateModelViewCollection.Count)
                {
                    case 2:
                        minnumpresets = 0;
                        break;
                    case 3:
                        minnumpresets = 1;
                        break;
                    case 4:
                        minnumpresets = 2;
                        break;
                }
                return minnumpresets;
            }
        }

        public Dictionary<int, string> LevelPercentValues
        {
            get
            {
                // Built once on first read; the keys -1, 100, 75, 50, 25 and 0 are distinct, so
                // the Add calls cannot collide, and each maps to a localized label.
                if (levelPercentValues == null)
                {
                    levelPercentValues = new Dictionary<int, string>();
                    levelPercentValues.Add(((int)UnaffectedLevelValue), languageManager.GetString(I18NStringKey.UnaffectedScene, null));
                    levelPercentValues.Add(100, languageManager.GetString(I18NStringKey.LevelFullyOpen, null));
                    levelPercentValues.Add(75, languageManager.GetString(I18NStringKey.LevelFourFifthClosed, null));
                    levelPercentValues.Add(50, languageManager.GetString(I18NStringKey.LevelHalfClosed, null));
                    levelPercentValues.Add(25, languageManager.GetString(I18NStringKey.LevelOneFifthClosed, null));
                    levelPercentValues.Add(0, languageManager.GetString(I18NStringKey.LevelFullyClosed, null));

                }

                return levelPercentValues;
            }
        }

        public string SelectedLevelInchForOpenClose
        {
            get
            {
               
                // All three level properties return the same ShadeLevel text; they differ only in
                // how their setters parse input and which change notices they raise.
                return SelectedSceneTemplateModelView.ShadeLevel.ToString();

            }
            set
            {
                // Null is ignored. The change notices are raised even when UpdatelevelInchesValue
                // rejects the text, so the bound cell re-reads the stored ShadeLevel and drops
                // what was typed.
                if (value != null)
                {
                    UpdatelevelInchesValue(value);
                    RaisePropertyChangedEvent("SelectedLevelInchForOpenClose");
                    RaisePropertyChangedEvent("SelectedLevelInch");
                }
            }
        }

        public string SelectedLevelInch
        {
            get
            {
                return SelectedSceneTemplateModelView.ShadeLevel.ToString();
            }
            set
            {
                if (value != null)
                {
                    UpdatelevelInchesValue(value);
                    RaisePropertyChangedEvent("SelectedLevelInch");
                    RaisePropertyChangedEvent("SelectedLevelPercent");
                }
            }
        }

        public string SelectedLevelPercent
        {
            get
            {
                return SelectedSceneTemplateModelView.ShadeLevel.ToString();
            }
            set
            {
                if (value != null)
                {
                    // Percent text is stored straight into ShadeLevel, so all three level
                    // properties are refreshed, since they show that same value.
                    UpdatePercentLevelValue(value);
                    RaisePropertyChangedEvent("SelectedLevelPercent");
                    RaisePropertyChangedEvent("SelectedLevelInchForOpenClose");
                    RaisePropertyChangedEvent("SelectedLevelInch");
                }
            }
        }

        /// <summary>
        /// Gets the level inch values.
        /// </summary>
        /// <value>The level inch values.</value>
        public Dictionary<int, string> LevelInchValues
        {
            get
            {
                // Unlike the percent list, this one holds only the unaffected entry, so inch
                // levels are chosen by typing a number.
                if (levelInchValues == null)
                {
                    levelInchValues = new Dictionary<int, string>();
                    levelInchValues.Add(((int)UnaffectedLevelValue), languageManager.GetString(I18NStringKey.UnaffectedScene, null));
                }
                return levelInchValues;
            }
        }
        #endregion

        #region Commands
        /// <summary>
        /// Gets the scene template property modified command.
        /// </summary>
        /// <value>The scene template property modified command.</value>
        public ICommand SceneTemplatePropertyModifiedCommand { get; private set; }

        /// <summary>
        /// Gets the add window type command.
        /// </summary>
        public ICommand AddWindowTypeCommand { get; private set; }

        /// <summary>
        /// Gets the delete window type command.
        /// </summary>
        public ICommand DeleteWindowTypeCommand { get; private set; }

        /// <summary>
        /// Gets the command to show the window type definition dialog.
        /// </summary>
        public ICommand ShowWinodwTypeDefinitionCommand { get; private set; }
        #endregion

        #region Initialize
        public override void Initialize()
        {
            base.Initialize();
         
            // The window type list and AddNewWindowType both come from this cached object.
            hyperionInfoModelView = ProjectModelView.GetInstance.DomainModelView.HyperionInfoModelView;

            if (hyperionInfoModelView.WindowTypeModelViewCollection.Count > 0)
            {
                // Assigns the field, not the property, so no select events are published and no
                // scene template is selected yet; with an empty list nothing is selected.
                selectedWindowTypeModelView = hyperionInfoModelView.WindowTypeModelViewCollection[0];
            }

            
        }
        #endregion

        #region Protected methods
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();

            // The delete command gets a CanExecute predicate; AddWindowType and DeleteWindowType
            // call RaiseCanExecuteChanged so bound buttons re-query it after the count changes.
            SceneTemplatePropertyModifiedCommand = new DelegateCommand<DataGridCellArgs>(SceneTemplatePropertyModified);

            AddWindowTypeCommand = new DelegateCommand<object>(AddWindowType);
            DeleteWindowTypeCommand = new DelegateCommand<object>(DeleteWindowType, CanExecuteDeleteWindowTypeCommand);

            ShowWinodwTypeDefinitionCommand = new DelegateCommand<object>(ShowWinodwTypeDefinition);
 
        }

        protected override void ConfigureEventSubscriptions()
        {
            // The filter keeps only window type selections from this view model's UIContext, so
            // selections made elsewhere or of other objects are not applied here.
            SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(OnWindowTypeModelViewSelected, (args) => args.UIContext == this.UIContext && args.Data is WindowTypeModelView, false);
        }

        #endregion

        #region Private methods
        private void OnWindowTypeModelViewSelected(UIEventArgs args)
        {
            SelectedWindowTypeModelView = (WindowTypeModelView)args.Data;
        }

        private bool IsValidLevelInches(string value, out double inchValue)
        {
            var isValid = false;

            // double.TryParse uses the current culture; a negative number is rejected, and when
            // parsing fails the only other accepted text is the unaffected label, which yields -1.
            if (double.TryParse(value, out inchValue))
            {
                isValid = inchValue >= 0;
            }
            else if (string.Compare(value, UnaffectedString, true, CultureInfo.InvariantCulture) == 0)
            {
                inchValue = UnaffectedLevelValue;
                isValid = true;
            }

            return isValid;
        }

        private bool IsValidPercentageValue(string value, out double level)
        {
            var isValid = false;

            if (double.TryParse(value, out level))
            {
                // Accepts 0 to 100 inclusive, so 100.5 or a typed -1 is rejected, while the
                // unaffected label still maps to -1.
                isValid = level >= 0 && level <= 100;
            }
            else if (string.Compare(UnaffectedString, value, true, CultureInfo.InvariantCulture) == 0)
            {
                isValid = true;
                level = UnaffectedLevelValue;
            }

            return isValid;
        }

        /// <summary>
        /// Updates the levelinches for a shade level value if successful and that level is a default one.
        /// </summary>
        /// <returns><c>true</c>, if the level inch was updated, <c>false</c> otherwise.</returns>
        /// <param name="newValue">The new inch value.</param>
        private bool UpdatelevelInchesValue(string newValue)
        {
            double inchValue;
            // Invalid text ends the method early with the InvalidPresetLevel message, leaving the
            // stored values untouched; every later rejection does the same.
            var isValid = IsValidLevelInches(newValue, out inchValue);
            var returnVal = true;

            if (!isValid)
            {
                MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.InvalidPresetLevel), false);

                return false;
            }
            if (inchValue != UnaffectedLevelValue)
            {
                if (isValid)
                {
                    // Templates 0 and 30 set the window's own heights, so their only bound here is
                    // Int16.MaxValue, 32767.
                    if ((SelectedSceneTemplateModelView.Number == 0 || SelectedSceneTemplateModelView.Number == 30) &&
                                (inchValue > Int16.MaxValue))
                    {
                        MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.InvalidPresetLevel), false);

                        return false;
                    }
                }

                // Any other template must lie between BaseHeight and WindowHeight inclusive; with
                // base 10 and window 60, 5 or 61 is refused.
                if (SelectedSceneTemplateModelView.Number != 0 && SelectedSceneTemplateModelView.Number != 30)
                {
                    if (inchValue < SelectedWindowTypeModelView.BaseHeight || inchValue > SelectedWindowTypeModelView.WindowHeight)
                    {
                        MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.InvalidPresetLevel), false);

                        return false;
                    }
                }
            }

            
            if (SelectedSceneTemplateModelView != null)
            {
                try
                {
                    // Template 0 writes WindowHeight and template 30 writes BaseHeight, both
                    // rounded to two decimals; neither accepts the unaffected value.
                    switch (SelectedSceneTemplateModelView.Number)
                    {
                        case 0:
                            if (inchValue == UnaffectedLevelValue)
                            {
                                MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.InvalidPresetLevel), false);
                                returnVal = false;
                            }
                            else
                            {
                                SelectedWindowTypeModelView.WindowHeight = Math.Round(inchValue,2);
                            }
                            break;
                        case 30:
                            if (inchValue == UnaffectedLevelValue)
                            {
                                MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.InvalidPresetLevel), false);
                                returnVal = false;
                            }
                            else
                            {
                                SelectedWindowTypeModelView.BaseHeight = Math.Round(inchValue,2);
                            }
                            break;
                        default:
                            if (inchValue == UnaffectedLevelValue)
                            {
                                // Unaffected is stored as -1 as it is, without conversion.
                                SelectedSceneTemplateModelView.ShadeLevel = UnaffectedLevelValue;
                            }
                            else
                            {
                                // Other templates store the inch value as a percentage of the span
                                // from BaseHeight to WindowHeight: with base 10, window 60 and
                                // input 35, (35 - 10) / 50 * 100 gives a ShadeLevel of 50.
                                var diff = SelectedWindowTypeModelView.WindowHeight - SelectedWindowTypeModelView.BaseHeight;
                                SelectedSceneTemplateModelView.ShadeLevel = Math.Round((((inchValue - SelectedWindowTypeModelView.BaseHeight) / diff) * 100.0),2);
                            }
                            break;
                    }
                }
                catch (PreValidationException)
                {
                    // A PreValidationException from the model view setters is shown as the same
                    // invalid-level message and reported as false.
                    MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.InvalidPresetLevel), false);
                    returnVal = false;
                }
            }
            return returnVal;
        }

        /// <summary>
        /// Updates the level percent value.
        /// </summary>
        /// <returns><c>true</c>, if level percent value is updated, <c>false</c> otherwise.</returns>
        /// <param name="percentValue">Percent value.</param>
        private bool UpdatePercentLevelValue(string percentValue)
        {
            var isValid = IsValidPercentageValue(percentValue, out var level);
            var returnVal = false;           

            if (!isValid)
            {
                MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.Performance_PercentEntryError), false);
            }
            else
            {
                // Unlike the inch path there is no special case for templates 0 and 30: the parsed
                // value, or -1, goes straight to ShadeLevel.
                SelectedSceneTemplateModelView.ShadeLevel = level;
                returnVal = true;
            }

            return returnVal;
        }

        private void SceneTemplatePropertyModified(DataGridCellArgs sceneTemplatePropertyModifiedArgs)
        {
            // Edits are handled only when a column identifier is present and the new value is
            // text; anything else is ignored.
            if (!string.IsNullOrEmpty(sceneTemplatePropertyModifiedArgs.ColumnIdentifier) && sceneTemplatePropertyModifiedArgs.NewValue is string)
            {
                ModifiedSceneTemplateProperty(sceneTemplatePropertyModifiedArgs.ColumnIdentifier, sceneTemplatePropertyModifiedArgs.NewValue);
            }
        }

        private void ModifiedSceneTemplateProperty(string columnIdentifier, object newValue)
        {
            try
            {
                // Only the preset name column is acted on; the name is trimmed before it is set,
                // and a PreValidationException from the setter is shown with its own message.
                if (columnIdentifier == PRESETNAMEPROPERTYNAME)
                {
                    SelectedSceneTemplateModelView.Name = newValue.ToString().Trim();
                }
            }
            catch (PreValidationException ex)
            {
                MessageDialogService.ShowError(ex.Message, false);
            }
        }

        private void AddWindowType(object parameter)
        {
            try
            {
                // Going through the property publishes the select events and picks the new type's
                // first template; the delete command is then re-queried because the count grew.
                SelectedWindowTypeModelView = hyperionInfoModelView.AddNewWindowType();
                ((DelegateCommand<object>)DeleteWindowTypeCommand).RaiseCanExecuteChanged();
            }
            catch (PreValidationException ex)
            {
                MessageDialogService.ShowError(ex.Message, false);
            }
        }

        private bool CanExecuteDeleteWindowTypeCommand(object parameter)
        {
            var result = true;

            // Delete is unavailable with no selection or when only one window type is left, so
            // this command never removes the last one.
            if (selectedWindowTypeModelView == null || hyperionInfoModelView.WindowTypeModelViewCollection.Count == 1)
            {
                result = false;
            }

            return result;
        }

        private void DeleteWindowType(object parameter)
        {
            // Asks for confirmation using the window type's name; any answer other than Yes leaves
            // everything unchanged.
            if (selectedWindowTypeModelView != null && MessageDialogService.ShowDeleteCancel(languageManager.GetString(I18NStringKey.ConfirmWindowTypeDelete, new object[] { selectedWindowTypeModelView.Name }), CustomDialogProminentButton.Cancel) == CustomDialogResults.Delete)
            {
                try
                {
                    // The position is read before Delete is called, while the item can still be
                    // found in the collection.
                    var deletedIndex = HyperionInfoModelView.WindowTypeModelViewCollection.IndexOf(selectedWindowTypeModelView);
                    selectedWindowTypeModelView.Delete();

                    // Selection moves to the entry before the deleted one: deleting at index 2
                    // selects index 1, and deleting at index 0 selects whatever is now at index 0.
                    if (deletedIndex > 0)
                    {
                        SelectedWindowTypeModelView = HyperionInfoModelView.WindowTypeModelViewCollection[deletedIndex - 1];
                    }
                    else
                    {
                        SelectedWindowTypeModelView = HyperionInfoModelView.WindowTypeModelViewCollection[0];
                    }

                    // These notices follow the new selection so bindings read the updated list and
                    // count.
                    hyperionInfoModelView.OnPropertyChanged("WindowTypeModelViewCollection");

                    RaisePropertyChangedEvent("NumberOfSceneTemplates");
                    ((DelegateCommand<object>)DeleteWindowTypeCommand).RaiseCanExecuteChanged();
                }
                catch (PreValidationException ex)
                {
                    MessageDialogService.ShowError(ex.Message, false);
                }
            }
        }

        private void ShowWinodwTypeDefinition(object parameter)
        {
                  
            // Shown modeless, so the editor stays usable while the dialog is open; its title is
            // the localized ParallexTable string.
            var dialogHandle = PrepareDialog("FacadeCalculationPDFKey");            
            ShowViewAsModelessDialog(dialogHandle, languageManager.GetString(I18NStringKey.ParallexTable));
            
        }
        #endregion
    }
}

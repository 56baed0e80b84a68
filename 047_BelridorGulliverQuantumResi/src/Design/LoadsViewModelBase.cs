/*
 * Supplies the option lists that a load grid binds to, plus the zone clipboard commands, for a
 * view whose selected area is set by derived classes. Each option list is built once on first read
 * and cached in its field. The phase-control list is the exception: it is rebuilt on every read so
 * its filter sees the current zone. Cut and copy put a zone on the shared clipboard, tagged with
 * this view's UIContext, and mark it as cut or copied for that context. Paste reads the zone back,
 * moving a cut zone to the selected area or pasting a copy into it. Commands are created in
 * ConfigureCommands, and the clipboard code here refreshes PasteZoneCommand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using System.Text;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.QuantumResi.Design;
using Belridor.Gulliver.QuantumResi.Common;
using Clipboard = Belridor.Gulliver.UIFramework.WpfCore.Clipboard;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Derived view models must set SelectedAreaModelView, because adding and pasting zones do
    /// nothing while it is null.
    /// </summary>
    public abstract class LoadsViewModelBase : WhereProgrammedAwareViewModelBase
    {
        /// <summary>
        /// Cache for JogTimeValues; stays null until the property is first read.
        /// </summary>
        private IList<float> jogTimeValues;

        /// <summary>
        /// Cache for TimeToOffValues; stays null until the property is first read.
        /// </summary>
        private IList<float> timeToOffValues;
        
        private List<InterlockDelay> interlockDelayValues;

        /// <summary>
        /// Cache keyed by localized display text and filled by GetJogToLatchTimeWithDisplayString.
        /// </summary>
        private SortedList<string, JogToLatchTime> jogToLatchTimeValues;

        private IList<KeyValuePair<bool, string>> voltageCompensationValues;

        private List<KeyValuePair<bool, string>> emergencyModeTypes;

        /// <summary>
        /// Passed as the cell index with BringNewZoneIntoView after a zone is added.
        /// </summary>
        private const int IndexOfCellForFocusOnRowAdded = 1;

        private IList<KeyValuePair<bool, string>> softStartValues;

        private List<Slushing> slushingValues;

        private List<SoftwarePll> softwarePllValues;

        #region "Properties"

        /// <summary>
        /// Target area for adding and pasting zones; only derived classes can set it.
        /// </summary>
        public virtual AreaModelView SelectedAreaModelView { get; protected set; }

        /// <summary>
        /// Fallback zone for cut, copy and delete when the command parameter is not a zone. It is
        /// also the zone whose load type filters PhaseControlsWithDisplayString.
        /// </summary>
        public virtual ZoneModelView SelectedZoneModelView { get; set; }

        /// <summary>
        /// Holds two entries, true then false, each paired with a label localized in the culture
        /// current at first read. The list is cached, so a later culture change does not relabel
        /// it.
        /// </summary>
        [ValidProductTypes(ProductTypes = new ProductType[] { ProductType.QuantumResi })]
        public List<KeyValuePair<bool, string>> EmergencyModeTypes
        {
            get
            {
                if (emergencyModeTypes == null)
                {
                    emergencyModeTypes = new List<KeyValuePair<bool, string>>();
                    emergencyModeTypes.Add(new KeyValuePair<bool, string>(true, languageManager.GetString((I18NStringKey)13973, I18NManager.CurrentUICulture)));
                    emergencyModeTypes.Add(new KeyValuePair<bool, string>(false, languageManager.GetString((I18NStringKey)13974, I18NManager.CurrentUICulture)));
                }
                return emergencyModeTypes;
            }
        }

        public IList<float> JogTimeValues
        {
            get
            {
                if (jogTimeValues == null)
                {
                    jogTimeValues = new List<float>();

                    int value;

                    // Builds 44 values in steps of 0.08: i = 1 gives 80 / 1000f = 0.08, and i = 44
                    // gives 3520 / 1000f = 3.52. Dividing by a float literal keeps the fraction,
                    // where integer division would give 0.
                    for (int i = 1; i <= 44; i++)
                    {
                        value = i * 80;
                        jogTimeValues.Add(value / 1000f);
                    }
                }

                return jogTimeValues;
            }
        }

        /// <summary>
        /// Every InterlockDelay value except ParadiseFanControl, built once and then reused.
        /// </summary>
        public List<InterlockDelay> InterlockDelayValues
        {
            get
            {
                if (interlockDelayValues == null)
                {
                    interlockDelayValues = GetInterlockValue();
                }
                return interlockDelayValues;
            }
        }

        /// <summary>
        /// Maps localized display text to each JogToLatchTime value other than ParadiseFanControl,
        /// ordered by that text.
        /// </summary>
        public SortedList<string, JogToLatchTime> JogToLatchTimeValues
        {
            get
            {
                if (jogToLatchTimeValues == null)
                {
                    jogToLatchTimeValues = GetJogToLatchTimeWithDisplayString();
                }

                return jogToLatchTimeValues;
            }
        }

        #endregion "Properties"

        #region "Commands"

        public ICommand AddNewZoneCommand { get; private set; }

        public ICommand CutZoneCommand { get; private set; }

        public ICommand CopyZoneCommand { get; private set; }

        public ICommand PasteZoneCommand { get; private set; }

        public ICommand DeleteZoneCommand { get; private set; }

        #endregion "Commands"

        #region "Private Methods"

        /// <summary>
        /// Keys are the I18N display strings from GetValueString, ordered by
        /// AlphaNumericStringComparer. If the comparer rates two display strings equal,
        /// SortedList.Add throws ArgumentException.
        /// </summary>
        private static SortedList<string, JogToLatchTime> GetJogToLatchTimeWithDisplayString()
        {
            SortedList<string, JogToLatchTime> jogToLatchTimeWithDisplayString = new SortedList<string, JogToLatchTime>(new AlphaNumericStringComparer());

            foreach (JogToLatchTime jogToLatchTime in Enum.GetValues(typeof(JogToLatchTime)))
            {
                if (jogToLatchTime != JogToLatchTime.ParadiseFanControl)
                {
                    jogToLatchTimeWithDisplayString.Add(jogToLatchTime.GetValueString(typeof(I18NInformationAttribute)), jogToLatchTime);
                }
            }

            return jogToLatchTimeWithDisplayString;
        }

        /// <summary>
        /// Returns the InterlockDelay values in Enum.GetValues order, which is ascending by
        /// underlying value, leaving out ParadiseFanControl.
        /// </summary>
        private static List<InterlockDelay> GetInterlockValue()
        {
            List<InterlockDelay> valueString = new List<InterlockDelay>();

            foreach (InterlockDelay interlockDelay in Enum.GetValues(typeof(InterlockDelay)))
            {
                if(interlockDelay != InterlockDelay.ParadiseFanControl)
                valueString.Add(interlockDelay);
            }

            return valueString;
        }

        #endregion "Private Methods"

        #region "Public Methods"

        /// <summary>
        /// Builds 44 values in steps of 10.24: i = 1 gives 1024 / 100f = 10.24, and i = 44 gives
        /// 45056 / 100f = 450.56.
        /// </summary>
        public IList<float> TimeToOffValues
        {
            get
            {
                if (timeToOffValues == null)
                {
                    timeToOffValues = new List<float>();

                    int value;

                    for (int i = 1; i <= 44; i++)
                    {
                        value = i * 1024;
                        timeToOffValues.Add(value / 100f);
                    }
                }

                return timeToOffValues;
            }
        }

        /// <summary>
        /// True and false paired with localized labels, cached after first read like
        /// EmergencyModeTypes.
        /// </summary>
        public IList<KeyValuePair<bool, string>> VoltageCompensationValues
        {
            get
            {
                if (voltageCompensationValues == null)
                {
                    voltageCompensationValues = new List<KeyValuePair<bool, string>>();
                    voltageCompensationValues.Add(new KeyValuePair<bool, string>(true, languageManager.GetString((I18NStringKey)17848, I18NManager.CurrentUICulture)));
                    voltageCompensationValues.Add(new KeyValuePair<bool, string>(false, languageManager.GetString((I18NStringKey)17849, I18NManager.CurrentUICulture)));
                }
                return voltageCompensationValues;
            }
        }

        /// <summary>
        /// Returns a new FilteredCollection on every read, so FilterPhaseControl runs against
        /// whichever zone is selected at that moment. A binding must read the property again after
        /// the selection changes to get a different set.
        /// </summary>
        public FilteredCollection<KeyValuePair<string, PhaseControl>> PhaseControlsWithDisplayString
        {
            get
            {
                return new FilteredCollection<KeyValuePair<string, PhaseControl>>(FilterPhaseControl, PhaseControlHelper.GetPhaseControlsWithDisplayString());
            }
        }

        /// <summary>
        /// Rejects AutoDetect for a fluorescent zone, and Forward or None for a forward phase-cut
        /// zone; every other pairing passes.
        /// </summary>
        private bool FilterPhaseControl(KeyValuePair<string, PhaseControl> phaseControl)
        {
            var isValid = true;
            // With no selected zone, the null-conditional gives a null load type, both comparisons
            // are false and every option passes.
            if ((SelectedZoneModelView?.LoadType == LoadType.Fluorescent && phaseControl.Value == PhaseControl.AutoDetect)
                || (SelectedZoneModelView?.LoadType == LoadType.PhaseCutForward &&
                   (phaseControl.Value == PhaseControl.Forward || phaseControl.Value == PhaseControl.None)))
            {
                isValid = false;
            }
            return isValid;
        }
        /// <summary>
        /// True and false paired with localized labels, cached after first read.
        /// </summary>
        public IList<KeyValuePair<bool, string>> SoftStartValues
        {
            get
            {
                if (softStartValues == null)
                {
                    softStartValues = new List<KeyValuePair<bool, string>>();
                    softStartValues.Add(new KeyValuePair<bool, string>(true, languageManager.GetString((I18NStringKey)17848, I18NManager.CurrentUICulture)));
                    softStartValues.Add(new KeyValuePair<bool, string>(false, languageManager.GetString((I18NStringKey)17849, I18NManager.CurrentUICulture)));
                }
                return softStartValues;
            }
        }

        /// <summary>
        /// Slushing values ordered by descending underlying value; for example, values 0, 1, 2 come
        /// out as 2, 1, 0.
        /// </summary>
        public List<Slushing> SlushingValues
        {
            get
            {
                if (slushingValues == null)
                {
                    slushingValues = new List<Slushing>();
                    foreach (Slushing slushingValue in Enum.GetValues(typeof(Slushing)).Cast<Slushing>().OrderByDescending(d => d))
                    {
                        slushingValues.Add(slushingValue);
                    }
                }
                return slushingValues;
            }
        }
        /// <summary>
        /// Every SoftwarePll value in Enum.GetValues order, ascending by underlying value.
        /// </summary>
        public List<SoftwarePll> SoftwarePllValues
        {
            get
            {
                if (softwarePllValues == null)
                {
                    softwarePllValues = new List<SoftwarePll>();
                    foreach (SoftwarePll softwarePllValue in Enum.GetValues(typeof(SoftwarePll)))
                    {
                        softwarePllValues.Add(softwarePllValue);
                    }
                }
                return softwarePllValues;
            }
        }
        #endregion "Public Methods"

        #region "Helper Methods"

        /// <summary>
        /// NoConfiguration uses the overload with no load type; any other type is passed on for the
        /// new switch leg. Returns the switch leg added to the zone.
        /// </summary>
        public static SwitchLegModelView AddSwitchLegToZoneAndAssignLoad(LoadType loadType, ZoneModelView zoneModelView)
        {
            SwitchLegModelView switchLegModelView = loadType == LoadType.NoConfiguration ? zoneModelView.AddNewSwitchLegAndAssign() : zoneModelView.AddNewSwitchLegAndAssign(loadType);
            return switchLegModelView;
        }

        /// <summary>
        /// Returns the last switch leg in the area whose load type is supported on the edit-fixture
        /// view for the configured product type, or null when none qualifies.
        /// </summary>
        protected static SwitchLegModelView GetLastSwitchLegInArea(AreaModelView areaModelView)
        {
            return areaModelView.SwitchLegModelViewCollection.LastOrDefault(p => p.LoadType.IsLoadTypeSupportedOnEditFixture(GulliverConfiguration.Instance.ProductType));
        }

        /// <summary>
        /// Publishes EmergencyLoadAssignedOnDevice with no data payload.
        /// </summary>
        protected void PublishEmergencyChangeEvent()
        {
            var uiCommunicationEventArgs = new UICommunicationEventArgs(QuantumResiUICommunicationType.EmergencyLoadAssignedOnDevice);
            EventMessenger.PublishUICommunicationEvent(uiCommunicationEventArgs);
        }

        #endregion "Helper Methods"

        #region "Overrides"

        /// <summary>
        /// Runs the base setup first, then creates the zone commands. The command properties stay
        /// null until this runs, and the cut and copy paths cast or refresh PasteZoneCommand.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            AddNewZoneCommand = new DelegateCommand<object>(AddNewZoneInSelectedArea, CanExecuteAddNewZoneInSelectedAreaCommand);
            CutZoneCommand = new DelegateCommand<object>(CutZone, CanExecuteCutZone);
            CopyZoneCommand = new DelegateCommand<object>(CopyZone, CanExecuteCopyDuplicateZone);
            PasteZoneCommand = new DelegateCommand<object>(PasteZone, CanExecutePasteZone);
            DeleteZoneCommand = new DelegateCommand<object>(DeleteZone, CanExecuteDeleteZone);
        }

        #endregion "Overrides"

        /// <summary>
        /// Puts a zone on the clipboard as a cut: the parameter when it is a ZoneModelView,
        /// otherwise the selected zone.
        /// </summary>
        protected virtual void CutZone(object parameter)
        {
            ZoneModelView zoneModelView = (parameter != null && parameter is ZoneModelView) ? (parameter as ZoneModelView) : SelectedZoneModelView;
            if (zoneModelView != null)
            {
                // A zone in edit mode cannot be cut; the method returns before touching the
                // clipboard.
                if (zoneModelView.Mode == ModelViewModes.Edit)
                {
                    return;
                }

                // The clipboard records this view's UIContext, and CanExecutePasteZone only
                // enables pasting in that same context.
                Singleton<Clipboard>.Instance.SetData(zoneModelView, UIContext);
                ClipboardContext.Instance.Options.Add(PasteTypes.Zone, true);
                // IsCut is stored per UIContext, so PasteZone treats the zone as a move, rather
                // than a duplicate, only in this context.
                zoneModelView.IsCut[this.UIContext] = true;
                ((DelegateCommand<object>)PasteZoneCommand).RaiseCanExecuteChanged();

                // Publishing ObjectSelectedEvent with the current edit options lets listeners
                // refresh their edit state.
                var uiEventArgs = new UIEventArgs(UIContext, GetEditOptions());
                EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(uiEventArgs);
            }
        }

        /// <summary>
        /// A switch-leg parameter whose load type is neither supported on the edit fixture nor an
        /// intensity type blocks the command. Otherwise, a zone parameter or a selected zone
        /// enables it.
        /// </summary>
        protected virtual bool CanExecuteCutZone(object parameter)
        {
            if (parameter is SwitchLegModelView switchLegModel
                && !switchLegModel.IsLoadTypeSupportedOnEditFixture && !switchLegModel.IsLoadTypeIntensity)
                return false;
            // A switch-leg parameter that passes the first check enables the command only when a
            // zone is selected.
            if (parameter is ZoneModelView || SelectedZoneModelView != null) return true;
            return false;
        }

        /// <summary>
        /// Event handler that cuts only when the payload is a zone.
        /// </summary>
        protected void OnCutZone(UICommunicationEventArgs eventArgs)
        {
            if (eventArgs.Data is ZoneModelView)
            {
                CutZone(eventArgs.Data);
            }
        }

        /// <summary>
        /// Moves a cut zone to the selected area or pastes a copied zone into it. The zone is read
        /// from the clipboard, not from the parameter.
        /// </summary>
        protected void PasteZone(object parameter)
        {
            try
            {
                // Set for the whole paste and cleared in finally. That covers the early return
                // after a declined daylight prompt and any exception.
                ProjectModelView.PasteCommandInProgress = true;
                ZoneModelView zoneToBePasted = Singleton<Clipboard>.Instance.CurrentClipboardObject as ZoneModelView;

                // Nothing happens if the clipboard holds no zone or no area is selected.
                if (zoneToBePasted != null && SelectedAreaModelView != null)
                {
                    AreaModelView selectedAreaModelViewForPasting = SelectedAreaModelView;

                    if (zoneToBePasted.IsCut[UIContext])
                    {
                        // Cutting a zone and pasting it back into its own area does nothing;
                        // CanExecutePasteZone also disables that case.
                        if (selectedAreaModelViewForPasting != null && selectedAreaModelViewForPasting != zoneToBePasted.ParentModelView)
                        {
                            try
                            {
                                List<DaylightRetainInfo> previousDaylightInfoList = new List<DaylightRetainInfo>();
                                // When daylighting can follow the zone, its retain info is
                                // captured before the move and restored after it. Otherwise the
                                // user is asked, and declining cancels the move with nothing
                                // changed.
                                if (Singleton<DaylightingUtility>.Instance.CanRetainDaylightingOnMove(selectedAreaModelViewForPasting, zoneToBePasted.AssociatedZonableModelViewCollection))
                                {
                                    var daylightables = zoneToBePasted.AssociatedZonableModelViewCollection.OfType<IDaylightableModelView>().Select(d => d.Daylightable);
                                    previousDaylightInfoList.AddRange(Singleton<DaylightingUtility>.Instance.GetDaylightRetainInfo(daylightables));
                                }
                                else
                                {
                                    if (!DevicePropertiesChangeHandler.ShowMessageOnUpdateLoadTypeForDaylight())
                                        return;
                                }
                                selectedAreaModelViewForPasting.MoveZone(zoneToBePasted);
                                // The clipboard is cleared only after a successful move, so a cut
                                // zone can be moved once.
                                Singleton<Clipboard>.Instance.ClearClipboard();
                                var uiCommunicationEventArgs = new UICommunicationEventArgs(QuantumResiUICommunicationType.ZoneMoved, zoneToBePasted);
                                EventMessenger.PublishUICommunicationEvent(uiCommunicationEventArgs);
                                // Restores the daylight info captured before the move; the list is
                                // empty when the user agreed to lose it.
                                Singleton<DaylightingUtility>.Instance.SetDaylightInfo(previousDaylightInfoList);
                            }
                            catch (PreValidationException ex)
                            {
                                // PreValidationException from MoveZone is handled by error code.
                                // An exception thrown while retrying inside this catch goes to the
                                // outer catch and is shown as an error.
                                if (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.ClearConnectXDeviceCompatibilty)
                                {
                                    // On OK, slider zone controls are unassigned from the zone and
                                    // the move is retried. ToList copies them first, so the loop
                                    // runs over a fixed set.
                                    if (MessageDialogService.ShowOkCancel(languageManager.GetString((I18NStringKey)23162), CustomDialogIcons.Question, null) == CustomDialogResults.OK)
                                    {
                                        foreach (ZoneControlUIModelView zoneControl in zoneToBePasted.AssociatedZoneControlUIModelViewCollection.Where(zoneControlUIModelView => zoneControlUIModelView is SliderZoneControlUIModelView).ToList())
                                        {
                                            ((SliderZoneControlUIModelView)zoneControl).UnassignZone(false);
                                        }

                                        selectedAreaModelViewForPasting.MoveZone(zoneToBePasted);
                                        Singleton<Clipboard>.Instance.ClearClipboard();
                                        var uiCommunicationEventArgs = new UICommunicationEventArgs(QuantumResiUICommunicationType.ZoneMoved, zoneToBePasted);
                                        EventMessenger.PublishUICommunicationEvent(uiCommunicationEventArgs);
                                    }
                                }
                                else if (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.ClearConnectADLLArch)
                                {
                                    // On OK, the first DMX channel zone control is unassigned
                                    // through its zone-control base type and the move is retried.
                                    if (MessageDialogService.ShowOkCancel(languageManager.GetString((I18NStringKey)25106), CustomDialogIcons.Question, null) == CustomDialogResults.OK)
                                    {
                                        ((ZoneControlUIModelView)zoneToBePasted.AssociatedZoneControlUIModelViewCollection.OfType<DMXChannelZoneControlUIModelView>().First()).UnassignZone(false);
                                        selectedAreaModelViewForPasting.MoveZone(zoneToBePasted);
                                        Singleton<Clipboard>.Instance.ClearClipboard();
                                        var uiCommunicationEventArgs = new UICommunicationEventArgs(QuantumResiUICommunicationType.ZoneMoved, zoneToBePasted);
                                        EventMessenger.PublishUICommunicationEvent(uiCommunicationEventArgs);
                                    }
                                }
                                else if (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.RigidPresetProgrammingForbidden)
                                {
                                    // The move is not retried here. Instead, a warning lists the
                                    // devices whose presets cannot program this zone together with
                                    // the target area.
                                    var presetAssignments = zoneToBePasted.AssociatedPresetAssignments;
                                    // The HashSet keeps each device path once, even when several
                                    // presets on one device fail the check.
                                    HashSet<string> devicePaths = new HashSet<string>();

                                    foreach (var presetAssignment in presetAssignments)
                                    {
                                        bool canProgram = presetAssignment.PresetModelView.CanProgramAreaAndZoneTogether(zoneToBePasted.Zone, selectedAreaModelViewForPasting.Area);
                                        if (!canProgram)
                                        {
                                            var devicePath = GetDevicePath(presetAssignment);

                                            if (!string.IsNullOrWhiteSpace(devicePath))
                                            {
                                                devicePaths.Add(devicePath);
                                            }
                                        }
                                    }

                                    // Paths go one per line, so two devices give two lines; the
                                    // text is empty when no path was found.
                                    string pathsString = string.Join(Environment.NewLine, devicePaths);

                                    // The format arguments are the zone name, the target area name
                                    // twice, and the path list.
                                    MessageDialogService.ShowWarning(languageManager.GetString((I18NStringKey)35928, zoneToBePasted.Name, selectedAreaModelViewForPasting.Name, selectedAreaModelViewForPasting.Name, pathsString));
                                }
                                else
                                {
                                    // Any other error code shows the exception message unchanged.
                                    MessageDialogService.ShowError(ex.Message);
                                }
                            }
                        }
                    }
                    else
                    {
                        // A copied zone is pasted as a duplicate. The clipboard is kept, so the
                        // same zone can be pasted again.
                        selectedAreaModelViewForPasting.PasteZone(zoneToBePasted);
                    }
                }
            }
            catch (PreValidationException ex)
            {
                // Catches validation failures from the area's PasteZone and from the moves retried
                // inside the inner catch.
                MessageDialogService.ShowError(ex.Message);
            }
            finally
            {
                ProjectModelView.PasteCommandInProgress = false;
            }
        }

        /// <summary>
        /// Finds the device that owns a preset assignment: the nearest Button ancestor, then a
        /// ScreeneditSystemActiveGroupButton, then any DeviceModelViewBase. Returns null when none
        /// exists, so the caller skips that assignment.
        /// </summary>
        private string GetDevicePath(PresetAssignmentModelView presetAssignmentModelView)
        {
            var typeAncestor = presetAssignmentModelView.GetAncestorObject(ObjectType.Button)
                               ?? presetAssignmentModelView.GetAncestorObject(ObjectType.ScreeneditSystemActiveGroupButton);

            if (typeAncestor == null)
            {
                typeAncestor = presetAssignmentModelView.TryGetAncestorObject<DeviceModelViewBase>();
            }

            if (typeAncestor == null)
            {
                return null;
            }

            return typeAncestor.FullPathWithoutAreaWithAngleSeparator;
        }

        /// <summary>
        /// Enabled only when the clipboard was set from this UIContext and holds a zone. The zone
        /// must also be a copy, or the selected area must differ from its current parent.
        /// </summary>
        protected virtual bool CanExecutePasteZone(object sender)
        {
            if (Singleton<Clipboard>.Instance.CurrentUIContext == UIContext)
            {
                ZoneModelView zoneToBePasted = Singleton<Clipboard>.Instance.CurrentClipboardObject as ZoneModelView;

                if (zoneToBePasted != null)
                {
                    if (SelectedAreaModelView != zoneToBePasted.ParentModelView || !zoneToBePasted.IsCut[this.UIContext])
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Forwards to PasteZone, which takes the zone from the clipboard.
        /// </summary>
        protected void OnPasteZone(UICommunicationEventArgs eventArgs)
        {
            PasteZone(eventArgs.Data);
        }

        /// <summary>
        /// Deletes the parameter zone, or failing that the selected zone, only after the user
        /// confirms in CheckIfCanBeDeleted.
        /// </summary>
        private void DeleteZone(object parameter)
        {
            ZoneModelView zoneModelView = parameter != null && parameter is ZoneModelView ? (parameter as ZoneModelView) : SelectedZoneModelView;

            if (zoneModelView != null)
            {
                if (CheckIfCanBeDeleted(zoneModelView))
                {
                    DeleteZoneWithoutConfirmation(zoneModelView);
                }
            }
        }

        /// <summary>
        /// Deletes the zone and its zonables with no prompt, so callers must handle confirmation
        /// themselves.
        /// </summary>
        protected static void DeleteZoneWithoutConfirmation(ZoneModelView zoneModelView)
        {
            zoneModelView.DeleteZoneAndAssociatedZonables();
        }

        /// <summary>
        /// Shows one of two dialogs and returns true only when the user picks Continue or Delete.
        /// The second button is made prominent in both.
        /// </summary>
        private bool CheckIfCanBeDeleted(ZoneModelView zoneModelView)
        {
            bool result = true;
            bool actionNeedConfirmation = false;

            // For emitter zones, confirmation is needed when any emitter's parent object is
            // activated.
            if (zoneModelView.ControlType == ControlType.Emitter)
            {
                actionNeedConfirmation = zoneModelView.AssociatedZonableModelViewCollection.OfType<EmitterModelView>().Select(emitter => emitter.ParentModelView as IActivatableObjectModelView).Any(activatableObject => activatableObject.IsActivated);
            }
            else if (zoneModelView.AssociatedZonableModelViewCollection.Any(
                zonable =>
                {
                    // A zonable counts only if it has a fixture whose controller model info
                    // reports a ClearConnect type X device. A null model info counts as no.
                    var fixtureModelView = zonable.AssignedFixtureModelView;
                    if (fixtureModelView is null)
                        return false;
                    var fixtureControllerModelInfo = fixtureModelView.FixtureControllerModelInfo;
                    return fixtureControllerModelInfo?.IsClearConnectTypeXDevice() == true;
                }
            )
            )
            {
                // For zones with such fixtures, the Continue/Cancel dialog appears only when the
                // zone itself is activated.
                actionNeedConfirmation = zoneModelView.IsActivated;
            }
            if (actionNeedConfirmation)
            {
                // Continue/Cancel dialog shown when an emitter parent or a zone with those
                // fixtures is activated.
                result = MessageDialogService.ShowContinueCancel(
                    languageManager.GetString((I18NStringKey)33121),
                    languageManager.GetString((I18NStringKey)397), CustomDialogProminentButton.Second) == CustomDialogResults.Continue;
            }
            else
            {
                // Default Delete/Cancel dialog, naming the zone.
                result = MessageDialogService.ShowDeleteCancel(languageManager.GetString((I18NStringKey)462, zoneModelView.Name), CustomDialogProminentButton.Second) == CustomDialogResults.Delete;
            }
            return result;
        }

        /// <summary>
        /// Same rule as cut, without the switch-leg check.
        /// </summary>
        protected virtual bool CanExecuteDeleteZone(object parameter)
        {
            if (parameter is ZoneModelView || SelectedZoneModelView != null) return true;
            return false;
        }

        /// <summary>
        /// Copies a zone: the parameter when it is a ZoneModelView, otherwise the selected zone.
        /// </summary>
        protected virtual void CopyZone(object parameter)
        {
            SetZoneAsClipBoardData(parameter as ZoneModelView, false);
        }

        /// <summary>
        /// Clipboard setup for copy; unlike CutZone, it has no edit-mode check. Passing false marks
        /// the zone as a copy for this UIContext, so a later paste duplicates it.
        /// </summary>
        private void SetZoneAsClipBoardData(ZoneModelView zoneData, bool isCutOperation)
        {
            if (zoneData == null)
            {
                zoneData = SelectedZoneModelView;
            }

            if (zoneData != null)
            {
                Singleton<Clipboard>.Instance.SetData(zoneData, UIContext);
                ClipboardContext.Instance.Options.Add(PasteTypes.Zone, true);
                zoneData.IsCut[this.UIContext] = isCutOperation;
                // Refreshes the paste command so it can enable now that the clipboard holds a
                // zone.
                RaiseCanExecuteChanged(PasteZoneCommand);
                var uiEventArgs = new UIEventArgs(UIContext, GetEditOptions());
                EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(uiEventArgs);
            }
        }

        /// <summary>
        /// Copy is allowed exactly when cut is.
        /// </summary>
        protected bool CanExecuteCopyDuplicateZone(object parameter)
        {
            return CanExecuteCutZone(parameter);
        }

        /// <summary>
        /// Always enabled here; AddNewZoneInSelectedArea itself does nothing when no area is
        /// selected.
        /// </summary>
        protected virtual bool CanExecuteAddNewZoneInSelectedAreaCommand(object parameter)
        {
            return true;
        }

        /// <summary>
        /// Acts only when the payload is a ShadeGroupModelView. CopyZone uses the payload as the
        /// zone when it is a ZoneModelView and otherwise falls back to the selected zone.
        /// </summary>
        protected virtual void OnCopyZone(UICommunicationEventArgs eventArgs)
        {
            if (eventArgs.Data is ShadeGroupModelView)
            {
                CopyZone(eventArgs.Data);
            }
        }

        /// <summary>
        /// Adds a zone to the selected area and gives it a switch leg with the load type of the
        /// area's last qualifying switch leg. It then asks the view to bring the new row into view.
        /// </summary>
        protected virtual void AddNewZoneInSelectedArea(object parameter)
        {
            if (SelectedAreaModelView != null)
            {
                ZoneModelView zoneModelView = null;

                try
                {
                    SwitchLegModelView switchLegModelView = GetLastSwitchLegInArea(SelectedAreaModelView);

                    // In an area excluded from Vue, the user must confirm when no qualifying
                    // switch leg exists or its load type is controllable. Declining returns before
                    // any zone is created.
                    if (SelectedAreaModelView.IsAreaExcludedFromVue())
                    {
                        if (switchLegModelView == null || switchLegModelView != null && ExcludedAreaFromVueHelper.IsLoadTypeControllable(switchLegModelView.LoadType))
                        {
                            if (!ExcludedAreaFromVueHelper.GetUserResponse())
                                return;
                        }
                    }
                    zoneModelView = SelectedAreaModelView.AddNewZoneModelView();
                    // Calls GetLastSwitchLegInArea again and uses that leg's load type for the new
                    // zone's switch leg.
                    AddNewSwitchLegWithLastUsedLoadTypeAddAssignToZone(zoneModelView);
                    zoneModelView.InitializeZoneWithUserPreferences();
                    // Position of the new zone in the area's collection, sent with
                    // IndexOfCellForFocusOnRowAdded so the grid can show and focus the row.
                    var newZoneIndex = SelectedAreaModelView.ZoneModelViewCollection.IndexOf(zoneModelView);
                    UICommunicationEventArgs uiCommunicationEventArgs = new UICommunicationEventArgs(UIContext, QuantumResiUICommunicationType.BringNewZoneIntoView, newZoneIndex, IndexOfCellForFocusOnRowAdded);
                    EventMessenger.PublishUICommunicationEvent(uiCommunicationEventArgs);
                }
                catch (PreValidationException validationException)
                {
                    MessageDialogService.ShowError(validationException.Message);
                }
                catch (BelridorException exception)
                {
                    MessageDialogService.ShowError(exception.Message);
                }
                finally
                {
                    // Runs on success and on failure. A zone that was created but has no zonables,
                    // for example because assigning the switch leg threw, is deleted so no empty
                    // zone is left behind.
                    if (zoneModelView != null && zoneModelView.AssociatedZonableModelViewCollection.Count == 0)
                    {
                        zoneModelView.Delete();
                    }
                }
            }
        }

        /// <summary>
        /// Uses the load type of the selected area's last qualifying switch leg.
        /// When GetLastSwitchLegInArea finds none, NoConfiguration is used.
        /// </summary>
        protected void AddNewSwitchLegWithLastUsedLoadTypeAddAssignToZone(ZoneModelView zoneModelView)
        {
            AddSwitchLegToZoneAndAssignLoad(GetLastSwitchLegInArea(SelectedAreaModelView)?.LoadType ?? LoadType.NoConfiguration, zoneModelView);
        }

        /// <summary>
        /// Protected, so only derived view models can construct it.
        /// </summary>
        protected LoadsViewModelBase() { }
    }
}

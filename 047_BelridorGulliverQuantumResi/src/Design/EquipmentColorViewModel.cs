/*
 * Drives the enclosure colour picker. A selection event from the equipment-location properties
 * context sets the selected enclosure. From it, the colour groups offered by its first device are
 * rebuilt into a sorted dictionary for the view. SelectedEnclosureColor reads and writes that
 * enclosure's own ColorInfo, and a property-change listener keeps it in step with changes made
 * elsewhere. The area and project commands run in two passes: they first plan a matching colour
 * for other enclosures, then ask for confirmation, apply each change separately and collect
 * validation messages into one error dialog.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Input;
using JetBrains.Annotations;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;

namespace Belridor.Gulliver.QuantumResi.Design
{
    [UsedImplicitly]
    public class EquipmentColorViewModel : ViewModelBase
    {
        /// <summary>
        /// Both commands ignore their parameter and act on the current SelectedEnclosureModelView.
        /// </summary>
        public ICommand ChangeFaceplateColorInAreaCommand { get; private set; }
        public ICommand ChangeFaceplateColorInProjectCommand { get; private set; }

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();

            ChangeFaceplateColorInAreaCommand = new DelegateCommand<object>(ChangeFaceplateColorInArea);
            ChangeFaceplateColorInProjectCommand = new DelegateCommand<object>(ChangeFaceplateColorInProject);
        }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();

            // Only events raised in the EquipmentLocationProperties context whose data is an
            // enclosure get through, so selections in other panels leave the current enclosure in
            // place.
            SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(
                OnEquipmentLocationSelected, args => ((UIEventArgs<object>)args).UIContext == QuantumResiUIContext.EquipmentLocationProperties &&
                                                     ((UIEventArgs<object>)args).Data is EnclosureModelView);
        }

        private EnclosureModelView selectedEnclosureModelView;

        public EnclosureModelView SelectedEnclosureModelView
        {
            get { return this.selectedEnclosureModelView; }
            // Moves the property-change listener from the old enclosure to the new one, so only
            // the displayed enclosure drives SelectedEnclosureColor notifications.
            private set
            {
                if (this.selectedEnclosureModelView != value)
                {
                    if (this.selectedEnclosureModelView != null)
                    {
                        RemovePropertyChangeListener(this.selectedEnclosureModelView, SelectedEnclosureModelView_PropertyChanged);
                    }

                    this.selectedEnclosureModelView = value;
                    RaisePropertyChangedEvent("SelectedEnclosureModelView");

                    if (this.selectedEnclosureModelView != null)
                    {
                        AddPropertyChangeListener(this.selectedEnclosureModelView, SelectedEnclosureModelView_PropertyChanged);
                    }
                }

                // Runs even when the same enclosure is set again, so re-selecting it rebuilds the
                // colour list and re-notifies the bound colour.
                RefreshEnclosureColorState();
            }
        }

        /// <summary>
        /// Groups are ordered by ColorGroupInfoListSorter and each list by ColorInfoListSorter;
        /// null when nothing is selected or the first device has no EnclosureDeviceInfo.
        /// </summary>
        private SortedDictionary<ColorGroupInfo, List<ColorInfo>> enclosureColorInfoDictionary;

        public SortedDictionary<ColorGroupInfo, List<ColorInfo>> EnclosureColorInfoDictionary
        {
            get
            {
                return this.enclosureColorInfoDictionary;
            }
            private set
            {
                if (this.enclosureColorInfoDictionary != value)
                {
                    this.enclosureColorInfoDictionary = value;
                    RaisePropertyChangedEvent("EnclosureColorInfoDictionary");
                }
            }
        }

        /// <summary>
        /// Has no backing field: it passes straight through to the selected enclosure's ColorInfo,
        /// so it is null when nothing is selected.
        /// </summary>
        public ColorInfo SelectedEnclosureColor
        {
            get
            {
                return this.SelectedEnclosureModelView?.ColorInfo;
            }

            set
            {
                // A null value never reaches the enclosure, so clearing the selection in the view
                // leaves its colour as it is; an unchanged value raises no notification.
                if (value != null && this.SelectedEnclosureModelView != null && this.SelectedEnclosureModelView.ColorInfo != value)
                {
                    this.SelectedEnclosureModelView.ColorInfo = value;
                    RaisePropertyChangedEvent("SelectedEnclosureColor");
                }
            }
        }

        private void OnEquipmentLocationSelected(UIEventArgs args)
        {
            SelectedEnclosureModelView = ((UIEventArgs<object>)args).Data as EnclosureModelView;
        }

        /// <summary>
        /// Re-raises the enclosure's ColorInfo change as SelectedEnclosureColor so a colour set
        /// outside this picker still shows in it.
        /// </summary>
        private void SelectedEnclosureModelView_PropertyChanged(PropertyChangeEventArgs e)
        {
            if (e.Value.PropertyName == "ColorInfo")
            {
                RaisePropertyChangedEvent("SelectedEnclosureColor");
            }
        }

        private void ChangeFaceplateColorInArea(object param)
        {
            if (this.SelectedEnclosureModelView == null) return;

            // Area scope is every enclosure in the selected enclosure's area, including the
            // selected one, which UpdateEnclosureColor skips.
            EnclosureModelViewCollection enclosureModelViewCollection = this.SelectedEnclosureModelView.AreaModelView.EnclosureModelViewCollection;

            UpdateEnclosureColor(enclosureModelViewCollection, I18NStringKey._3647_Current_area);
        }

        private void ChangeFaceplateColorInProject(object param)
        {
            if (this.SelectedEnclosureModelView == null) return;

            // Project scope flattens the enclosure collections of every leaf area under the
            // project root.
            IEnumerable<EnclosureModelView> enclosureModelViewList =
                ProjectModelView.GetInstance.RootAreaModelView.GetAllLeafAreas(false).SelectMany(a => a.EnclosureModelViewCollection);

            UpdateEnclosureColor(enclosureModelViewList, I18NStringKey._23050_entire_project);
        }

        private void UpdateEnclosureColor(IEnumerable<EnclosureModelView> enclosureModelViewList, I18NStringKey targetNameStringKey)
        {
            if (this.SelectedEnclosureColor == null) return;

            // This first pass only plans: nothing is changed unless at least one enclosure would
            // differ and the user confirms.
            Dictionary<EnclosureModelView, ColorInfo> updatedEnclosureColorInfo = new Dictionary<EnclosureModelView, ColorInfo>();

            foreach (EnclosureModelView enclosureModelView in enclosureModelViewList)
            {
                // Skips the source enclosure and any enclosure without devices, because the
                // target's available colours come from its first device.
                if (enclosureModelView == this.SelectedEnclosureModelView || !(enclosureModelView.DeviceModelViewCollection.Count > 0))
                {
                    continue;
                }


                EnclosureDeviceInfo enclosureDeviceInfo = enclosureModelView.DeviceModelViewCollection[0].EnclosureDeviceInfo;

                // Matching is by Abbreviation so the value assigned comes from the target's own
                // AvailableColors. For example, if the selected colour's abbreviation is "WH", a
                // target offering "WH" is planned with its own instance, while a target without it
                // is left out, as is one already using it.
                ColorInfo colorInfo = enclosureDeviceInfo?.AvailableColors.FirstOrDefault(c => c.Abbreviation == this.SelectedEnclosureColor.Abbreviation);
                if (colorInfo != null && enclosureModelView.ColorInfo != colorInfo)
                {
                    updatedEnclosureColorInfo.Add(enclosureModelView, colorInfo);
                }
            }

            // No prompt appears when nothing would change, for example when every other enclosure
            // already has the colour or does not offer it.
            if (updatedEnclosureColorInfo.Count == 0) return;

            if (!ConfirmationOnColorChange(targetNameStringKey))
            {
                return;
            }

            StringBuilder sb = new StringBuilder();

            // Only PreValidationException is caught, giving one message line per failed enclosure;
            // any other exception ends the loop.
            foreach (KeyValuePair<EnclosureModelView, ColorInfo> deviceInfoInfo in updatedEnclosureColorInfo)
            {
                try
                {
                    deviceInfoInfo.Key.ColorInfo = deviceInfoInfo.Value;
                }
                catch (PreValidationException pe)
                {
                    sb.AppendLine(pe.Message);
                }
            }

            // In case there was some errors show the error and don't set the color and continue for the remaining devices
            if (sb.Length > 0)
            {
                this.MessageDialogService.ShowError(sb.ToString(), false);
            }
        }

        private bool ConfirmationOnColorChange(I18NStringKey targetNameStringKey)
        {
            // The scope name is looked up and lower-cased before it is inserted into the
            // confirmation text, and the title comes from the faceplate-colour string.
            string message = languageManager.GetString(I18NStringKey._38048_AllMatchingEquipment, languageManager.GetString(targetNameStringKey).ToLower());

            CustomDialogResults result = this.MessageDialogService.ShowOkCancel(message, CustomDialogIcons.Warning, languageManager.GetString(I18NStringKey._13984_Faceplate_Color));

            // Any result other than Ok cancels the whole change.
            return result == CustomDialogResults.OK;
        }
        private void RefreshEnclosureColorState()
        {
            // When there is no selection, no device, or a null EnclosureDeviceInfo, dev is null; a
            // null selection makes the count comparison false.
            var dev = this.SelectedEnclosureModelView?.DeviceModelViewCollection.Count > 0
                ? this.SelectedEnclosureModelView.DeviceModelViewCollection[0].EnclosureDeviceInfo
                : null;
            if (dev == null)
            {
                // Clearing the dictionary empties the picker, and the notification makes the view
                // re-read the bound colour.
                this.EnclosureColorInfoDictionary = null;
                RaisePropertyChangedEvent("SelectedEnclosureColor");
                return;
            }

            var colorInfoSorter = new ColorInfoListSorter();
            var sortedDictionary = new SortedDictionary<ColorGroupInfo, List<ColorInfo>>(new ColorGroupInfoListSorter());

            // Only show groups that have colors
            foreach (var group in dev.AvailableColorGroups.Where(g => g.Colors.Count != 0))
            {
                // The colours are copied before sorting, so the device info's own list is not
                // reordered.
                var list = group.Colors.ToList();
                list.Sort(colorInfoSorter);
                // Add throws if ColorGroupInfoListSorter ranks two groups as equal, so that sorter
                // must order distinct groups distinctly.
                sortedDictionary.Add(group, list);
            }

            this.EnclosureColorInfoDictionary = sortedDictionary;

            // Tell the UI the selection "changed" even though the object may be the same
            RaisePropertyChangedEvent("SelectedEnclosureColor");
        }

    }
}

/*
 * Handles the steps around opening an older project. It shows the project settings wizard for
 * certain product and database combinations, and it turns project property changes into view
 * refreshes. It moves faceplate colour preferences from old preference keys to new ones, then
 * either asks the user to pick colours or stores the single style each group uses. It also turns
 * conversion progress into progress-bar steps, reports conversion conflicts, corrupted-image
 * fallbacks and stored conversion messages, and names converted files. After saving it clears
 * caches and paste options. The colour steps share the ProjectModelView instance, the
 * PreferenceManager singleton and the FaceplateSystemGroupManager, and must run in the order
 * shown: reset, migrate, then check.
 */
using static Belridor.Gulliver.DomainObjects.Database.ProjectFileManagerDAO;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Threading;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Conversion;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.ModelViews.Collections;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.QuantumResi.Main
{
    public partial class ShellViewModel : ViewModelBase, ISupportFileConsumer
    {
        #region Private Methods

        /// <summary>
        /// Displays project wizard model dialog box To Convert DB
        /// </summary>
        private void ShowProjectSettingWizardForGulliverDB()
        {
            // The wizard appears in three cases. The first is an opened database of type
            // QuantumTotalIntegration. The second is a running Quantum product with the project in
            // demo mode. The third is a QuantumResi database opened by a Quantum product. In every
            // other case the method does nothing.
            if ((ProjectModelView.OpenedProjectDBType == ProductType.QuantumTotalIntegration) || (GulliverConfiguration.Instance.ProductType.IsQuantumProduct() && Project.Fetch().DemoModeStatus == DemoModeStatus.On) || (ProjectModelView.OpenedProjectDBType == ProductType.QuantumResi && GulliverConfiguration.Instance.ProductType.IsQuantumProduct()))
            {
                //Publish BeforeProjectWizardOpened UICommunicationEvent
                var eventArgs = new UICommunicationEventArgs(UICommunicationType.BeforeProjectWizardOpenedForOldDB);
                // The "before" event is published ahead of PrepareDialog and the "opened" event
                // after it, so listeners see the two in that order around dialog creation.
                EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(eventArgs);

                DialogHandle handle = base.PrepareDialog("ProjectWizard");

                //Publish ProjectWizardOpened UICommunicationEvent
                eventArgs = new UICommunicationEventArgs(UICommunicationType.ProjectWizardOpenedForOldDB);
                EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(eventArgs);

                // Keeping control back to ShellView, so we have the state of project wizard handle to show preferences model dialog next
                this.AddPropertyChangeListener(ProjectModelView.GetInstance, ProjectModelView_PropertyChanged);
                // The listener is added before the modal dialog is shown, so property changes made
                // while the wizard is open reach ProjectModelView_PropertyChanged.
                base.ShowViewAsModalDialog(handle, languageManager.GetString(I18NStringKey.ProjectSetting), false, ThemeManager.GetStyleForWizard("ProjectWizard"));

            }
        }

        /// <summary>
        /// Fires on Project Setting changed.
        /// </summary>
        /// <param name="e">Event Arguments</param>
        private void ProjectModelView_PropertyChanged(PropertyChangeEventArgs e)
        {
            // The progress bar is disposed only when one is held. When none is held, a
            // TemperatureUnits change falls through to the later checks, matches none of them and
            // does nothing.
            if (e.Value.PropertyName.Equals("TemperatureUnits") && projectLoadingProgressBar != null)
            {
                DisposeProgressBar(projectLoadingProgressBar);
                return;
            }
            // Each branch raises one dependent view-model property asynchronously at Render
            // priority and returns, so a single change triggers at most one refresh.
            if (e.Value.PropertyName.Equals("EnableCloudSync"))
            {
                RaisePropertyChangedEventAsync("IsProjectCloudSyncEnabled", DispatcherPriority.Render);
                return;
            }
            if (e.Value.PropertyName.Equals("SelectedState"))
            {
                RaisePropertyChangedEventAsync("IsGenerateQuoteSupported", DispatcherPriority.Render);
                return;
            }

            if (e.Value.PropertyName.Equals("IsOnPremProject"))
            {
                // nameof keeps the raised name tied to the IsOnPremProject property.
                RaisePropertyChangedEventAsync(nameof(IsOnPremProject), DispatcherPriority.Render);
                return;
            }
        }

        /// <summary>
        /// For ATTS-364871 - show a Flexible BACnet conversion message, along with a learn more link that will show an information popup on user confirmation
        /// </summary>
        private void ShowFlexibleBacnetConversionMessage()
        {
            // The dialog is prepared before the OpenBacnetConversionPopup event is published, so
            // the view already exists when listeners react to the event.
            DialogHandle handle = base.PrepareDialog("FlexibleBacnetConversionView");
            UICommunicationEventArgs eventArgs = new UICommunicationEventArgs(this.UIContext, (UICommunicationType)QuantumResiUICommunicationType.OpenBacnetConversionPopup, new object[0]);
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(eventArgs);
            base.ShowViewAsModalDialog(handle, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.FlexibleBacnetConversionInfo, null), false, null);
        }

        /// <summary>
        /// For ATTS-366467 - Reset faceplate colors to default and give user a popup to select faceplate group coloring for all faceplate styles.
        /// </summary>
        private void AllowUserToSelectColorAndOtherProperties()
        {
            // The reset runs first. The migration below then copies values from the old keys into
            // the new keys, and IsColorSelectionViewRequired may afterwards overwrite styles.
            // Reordering these steps changes which values end up stored.
            ProjectModelView.ResetFaceplateGroupPreferences(PreferenceTypes.Project);
            // Pico is always in the list. QuantumResi and RadioRa3 products also get group 8 and
            // Tabletop.
            List<int> faceplateGroupIdList = new List<int>() { PicoGroupId };
            if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
            {
                faceplateGroupIdList.Add(SeeTouchMaestroGroupId);
                faceplateGroupIdList.Add(TabletopGroupId);
            }
            // Products other than RadioRa3 add the SeeTouch International, Architrave and
            // GrafikEye groups, and only these products reach the migration loop below.
            if (GulliverConfiguration.Instance.ProductType.IsRadioRa3Product() == false)
            {
                faceplateGroupIdList.Add(InternationalSeeTouchGroupId); 
                faceplateGroupIdList.Add(ArchitraveGroupId);
                faceplateGroupIdList.Add(GrafikeyeGroupId);
                // QuantumResi adds the two HWI groups. Other products add group 9, plus the
                // Maestro group only when the product type is exactly RadioRa3Early.
                if (GulliverConfiguration.Instance.ProductType.IsQuantumResiProduct())
                {
                    faceplateGroupIdList.Add(HWISeeTouchGroupId);
                    faceplateGroupIdList.Add(HWIInternationalSeeTouchGroupId);
                }
                else
                {
                    faceplateGroupIdList.Add(SeeTouchGroupId);                    
                    if (GulliverConfiguration.Instance.ProductType == ProductType.RadioRa3Early)
                    {
                        faceplateGroupIdList.Add(MaestroGroupId);
                    }
                }

                foreach (var groupId in faceplateGroupIdList)
                {
                    // Each id goes through the switch in MigrateColorFromOldToNewPreferance. An id
                    // that matches no case leaves preferences unchanged.
                    MigrateColorFromOldToNewPreferance(groupId, PreferenceTypes.Project);
                }

            }

            // The dialog is bracketed by ManageProjectColorSelectionView events carrying true and
            // then false. The false event is published after the modal call returns, so listeners
            // can tell when the view is open.
            if (IsColorSelectionViewRequired())
            {
                var eventArgs = new UICommunicationEventArgs((UICommunicationType)QuantumResiUICommunicationType.ManageProjectColorSelectionView, true);
                EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(eventArgs);

                DialogHandle handle = base.PrepareDialog("ProjectColorSelectionView");
                base.ShowViewAsModalDialog(handle, languageManager.GetString(I18NStringKey.ColatSelectionViewTitle), false);

                eventArgs = new UICommunicationEventArgs((UICommunicationType)QuantumResiUICommunicationType.ManageProjectColorSelectionView, false);
                EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(eventArgs);
            }
        }

        /// <summary>
        /// For ATTS-366467 - Determines whether the color selection view has to be shown for the current project.
        /// </summary>
        private bool IsColorSelectionViewRequired()
        {
            // The result defaults to true. With no project loaded, the method returns true without
            // touching any preference.
            bool isColorSelectionViewRequired = true;

            if (!ProjectModelView.IsProjectNull)
            {
                var faceplateSystemToFPGroupMapDictionary = new Dictionary<FaceplateSystemGroupInfo, List<FaceplateStyle>>();
                // Processor-system hierarchies take the root area of the first processor system at
                // index 0. Other hierarchies use the domain's root area.
                var rootAreaModelView = GulliverConfiguration.Instance.ProductType.IsProcessorSystemBasedHierarchy() ? ProjectModelView.GetInstance.DomainModelView.AllProcessorSystemModelViewCollection[0].RootAreaModelView : ProjectModelView.GetInstance.DomainModelView.RootAreaModelView;
                // Flattens every device of every control station in the root's
                // ChildLeafAreaModelViewList and keeps only the ControlStationDeviceModelView
                // items.
                var csDeviceCollection = rootAreaModelView
                                            .ChildLeafAreaModelViewList
                                            .SelectMany((p) =>
                                            {
                                                return p.ControlStationModelViewCollection.SelectMany(cs => cs.DeviceModelViewCollection);
                                            })
                                            .OfType<ControlStationDeviceModelView>()
                                            .ToList();
                var selectionViewIgnored = false;
                FaceplateSystemGroupInfo fpGroupInfoForNonInsertGroup = null;
                foreach (var csDevice in csDeviceCollection)
                {
                    // The group is looked up per device from its ControlStationDeviceInfo using
                    // project preferences, and it may be null.
                    var fpGroupInfo = FaceplateSystemGroupManager.GetManager().GetFaceplateSystemGroupInfo(csDevice.ControlStationDeviceInfo, PreferenceTypes.Project);
                    var fpStyle = csDevice.ControlStationDeviceInfo.FaceplateStyle;
                    // Gangable device types, and contact closures whose SystemTypes include the
                    // Quantum bit, set selectionViewIgnored. Each match overwrites
                    // fpGroupInfoForNonInsertGroup, so the last matching device's group is the one
                    // kept, and that value may be null.
                    if (csDevice.ControlStationDeviceInfo.ControlStationDeviceType.IsGangableIrrespectiveOfOpeningType() || (csDevice.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.ContactClosure && ((int)csDevice.ModelInfo.SystemTypes & (int)SystemTypes.QuantumControlSystem) == (int)SystemTypes.QuantumControlSystem))
                    {
                        selectionViewIgnored = true;
                        fpGroupInfoForNonInsertGroup = fpGroupInfo;
                    }
                    // Builds a map from each group to its distinct faceplate styles. Devices with
                    // no group, or with an Unspecified faceplate system, are skipped. Every list
                    // starts with one style, so no list is ever empty.
                    if (fpGroupInfo != null && fpStyle.FaceplateSystem != FaceplateSystem.Unspecified)
                    {
                        if (faceplateSystemToFPGroupMapDictionary.Keys.Contains(fpGroupInfo))
                        {
                            if (faceplateSystemToFPGroupMapDictionary[fpGroupInfo].Contains(fpStyle) == false)
                            {
                                faceplateSystemToFPGroupMapDictionary[fpGroupInfo].Add(fpStyle);
                            }
                        }
                        else
                        {
                            var fpGroupInfoStyle = new List<FaceplateStyle>();
                            fpGroupInfoStyle.Add(fpStyle);
                            faceplateSystemToFPGroupMapDictionary.Add(fpGroupInfo, fpGroupInfoStyle);
                        }
                    }

                }
                // Without such devices, the view is needed when any group uses more than one
                // style. For example, if group G holds Designer and a second style, its count is 2
                // and the result is true.
                if (!selectionViewIgnored)
                {
                    isColorSelectionViewRequired = faceplateSystemToFPGroupMapDictionary.Keys.Any(key => faceplateSystemToFPGroupMapDictionary[key].Count > 1);
                }
                else
                {
                    // in a non-insert project, it means Insert has been used, and so SeeTouch should have been Designer by default
                    isColorSelectionViewRequired =
                    faceplateSystemToFPGroupMapDictionary.Keys
                        .Any(key =>
                        key != fpGroupInfoForNonInsertGroup && faceplateSystemToFPGroupMapDictionary[key].Count > 1)
                        || (fpGroupInfoForNonInsertGroup != null && faceplateSystemToFPGroupMapDictionary[fpGroupInfoForNonInsertGroup].Count > 1
                        && faceplateSystemToFPGroupMapDictionary[fpGroupInfoForNonInsertGroup].Any(fpstyle => fpstyle.FaceplateSystem == FaceplateSystem.Seetouch));
                }
                // When no view is needed, each group's first-recorded style is saved as the
                // project preference. In the non-insert case, that group may hold several styles
                // with no Seetouch among them; the first one added is then written.
                if (!isColorSelectionViewRequired)
                {
                    foreach (var key in faceplateSystemToFPGroupMapDictionary.Keys)
                    {
                        FaceplateSystemGroupManager.GetManager().SetFaceplateStyle(key, PreferenceTypes.Project, faceplateSystemToFPGroupMapDictionary[key][0]);                      
                    }
                }
            }
            return isColorSelectionViewRequired;
        }
        /// <summary>
        /// Designer maps to FaceplateGroupColorId and every other style maps to
        /// MaestroFaceplateGroupColorId. The result is the old key that a colour is read from.
        /// </summary>
        public static PreferenceInfoType GetPreferenceInfoTypeForSeetouchMaestroColor(FaceplateStyle faceplateStyle)
        {
            var preferenceInfoType = PreferenceInfoType.MaestroFaceplateGroupColorId; // For Maestro SeeTouch or Maestro Pico
            if (faceplateStyle == FaceplateStyle.Designer)
            {
                preferenceInfoType = PreferenceInfoType.FaceplateGroupColorId; //For Designer SeeTouch
            }
            return preferenceInfoType;
        }

        /// <summary>
        /// Each case copies the value held under a group's old preference key to its new EQ key.
        /// Group 8 alone picks its source key from the group's current faceplate style.
        /// </summary>
        public static void MigrateColorFromOldToNewPreferance(int groupId, PreferenceTypes preferenceType)
        {
            switch (groupId)
            {
                case SeeTouchMaestroGroupId:
                    {
                        var seetouchFaceplateSystemGroupInfo = FaceplateSystemGroupInfo.Fetch(SeeTouchMaestroGroupId);
                        // The style is read from the preference type passed in, so migrating
                        // project preferences reads the project's group 8 style.
                        var oldPreferenceType = GetPreferenceInfoTypeForSeetouchMaestroColor(FaceplateSystemGroupManager.GetManager().GetFaceplateStyle(seetouchFaceplateSystemGroupInfo, preferenceType));
                        UpdateColorForFaceplateSystemGroupInfo(groupId, oldPreferenceType, PreferenceInfoType.EQSTMaestroFaceplateGroupColorId, preferenceType);
                        break;
                    }
                case SeeTouchGroupId:
                    {
                        UpdateColorForFaceplateSystemGroupInfo(groupId, PreferenceInfoType.MaestroFaceplateGroupColorId, PreferenceInfoType.EQTabletopFaceplateGroupColorId, preferenceType);
                        break;
                    }
                case MaestroGroupId:
                    {
                        UpdateColorForFaceplateSystemGroupInfo(groupId, PreferenceInfoType.FaceplateGroupColorId, PreferenceInfoType.EQMaestroFaceplateGroupColorId, preferenceType);
                        break;
                    }
                case PicoGroupId:
                    {
                        UpdateColorForFaceplateSystemGroupInfo(groupId, PreferenceInfoType.FaceplateGroupColorId, PreferenceInfoType.EQPicoFaceplateGroupColorId, preferenceType);
                        break;
                    }
                case InternationalSeeTouchGroupId:
                    {
                        UpdateColorForFaceplateSystemGroupInfo(groupId, PreferenceInfoType.InternationalSeeTouchFaceplateGroupColorId, PreferenceInfoType.EQISTMaestroFaceplateGroupColorId, preferenceType);
                        break;
                    }
                case TabletopGroupId:
                    {
                        UpdateColorForFaceplateSystemGroupInfo(groupId, PreferenceInfoType.SeeTouchInternationalFaceplateGroupColourId, PreferenceInfoType.EQSTIntlTTFaceplateGroupColourId, preferenceType);
                        break;
                    }
                case ArchitraveGroupId:
                    {
                        UpdateColorForFaceplateSystemGroupInfo(groupId, PreferenceInfoType.MaestroFaceplateGroupColorId, PreferenceInfoType.EQISTArcFaceplateGroupColorId, preferenceType);
                        break;
                    }
                case GrafikeyeGroupId:
                    {
                        UpdateColorForFaceplateSystemGroupInfo(groupId, PreferenceInfoType.GrafikEyeFaceplateGroupColorId, PreferenceInfoType.EQGRKFaceplateGroupColorId, preferenceType);
                        break;
                    }
            }
        }

        private static void UpdateColorForFaceplateSystemGroupInfo(
            int groupId,
            PreferenceInfoType oldPreferenceInfoType,
            PreferenceInfoType newPreferenceInfoType,
            PreferenceTypes preferenceType)
        {
            // The int id is cast to uint for Fetch. Negative ids are not checked here.
            var faceplateInfoGroup = FaceplateSystemGroupInfo.Fetch((uint)groupId);
            // The copy happens only when the old colour id exists among the group's colour groups.
            // Otherwise the new key keeps its current value.
            if (CanUpdateColorForGroup(faceplateInfoGroup, oldPreferenceInfoType, preferenceType))
            {
                Singleton<PreferenceManager>.Instance.SetPreferenceValue(newPreferenceInfoType, preferenceType, Singleton<PreferenceManager>.Instance.GetPreferenceValue(oldPreferenceInfoType, preferenceType));
            }
        }

        private static bool CanUpdateColorForGroup(FaceplateSystemGroupInfo group, PreferenceInfoType preferenceInfoType, PreferenceTypes preferenceType)
        {
            // The stored preference value is cast to int and compared against each colour's Id
            // across all colour groups that GetColorGroups returns when passed true.
            int colorId = (int)Singleton<PreferenceManager>.Instance.GetPreferenceValue(preferenceInfoType, preferenceType);

            return FaceplateSystemGroupManager
               .GetManager()
               .GetColorGroups(group, preferenceType, true)
               .Any((colorGroup) =>
               {
                   return colorGroup.Value.Any((color) => color.Id == colorId);
               });
        }

        /// <summary>
        /// handle the count update progress event for project DB version conversion.
        /// </summary>
        /// <param name="completeSteps"></param>
        /// <param name="totalSteps"></param>
        private void DatabaseVersionManager_OnConversionStepCompleted(int completeSteps, int totalSteps)
        {
            // Integer arithmetic gives a whole percentage; for example, 3 of 8 steps is 300 / 8 =
            // 37. The loop adds one increment for each percent between the bar's current value and
            // that target, so the bar never moves backwards. A totalSteps of zero throws
            // DivideByZeroException.
            var newProgressBarValue = completeSteps * 100 / totalSteps;
            for (int i = (int)ConversionProgressBar.Value; i < newProgressBarValue; i++)
            {
                ConversionProgressBar.IncrementProgress();
            }
        }

        private void RootAreaModelView_PropertyChanged(PropertyChangeEventArgs eventArgs)
        {
            // Only DescendantActivatedShadeCount changes re-check whether shade operations are
            // enabled.
            if (eventArgs.Value.PropertyName.Equals("DescendantActivatedShadeCount"))
            {
                CheckIfShadeOperationsEnabled();
            }
        }

        private void ProcessOldQuantumConversionConflictException(OldQuantumConversionConflictException ex)
        {
            // Conflict details come from ex.Data["Message"] as a SortedList keyed by ConflictType.
            // A missing entry, an entry of another type (which "as" turns into null) or an empty
            // list all fall back to the general message built from ex.Message.
            SortedList<ConflictType, IList<string>> data = ex.Data["Message"] as SortedList<ConflictType, IList<string>>;
            if (data != null && data.Count > 0)
            {
                DialogHandle handle = base.PrepareDialog("ConversionConflictMessageDialogView");
                // The conflict list is published after the dialog is prepared and before it is
                // shown, so the view can fill itself before it appears.
                var eventArgs = new UICommunicationEventArgs((UICommunicationType)QuantumResiUICommunicationType.ConversionFailedDueToDBConflict, data);
                EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(eventArgs);
                base.ShowViewAsModalDialog(handle, languageManager.GetString(I18NStringKey.ConversionFailedTitle), false);
            }
            else
            {
                // IP-2779: CR - CSV - Project conversion issue when opening the project in Gulliver made from old Custom preset
                base.MessageDialogService.ShowInformation(languageManager.GetString(I18NStringKey.GeneralConversionErrorMessage, ex.Message));
            }
        }

        private void ShowCorruptedImageWarningIfAny()
        {
            // PCJ-34553 [v23]: screen design cannot load when project contains invalid floorplan image
            if (ProjectFileManager.LastImportUsedCorruptionFallback)
            {
                // The flag is cleared before the warning is shown, so each import that used the
                // fallback warns only once.
                ProjectFileManager.ClearCorruptionFallbackFlag();
                base.MessageDialogService.ShowWarning(languageManager.GetString(I18NStringKey.MessageForCorruptedBLOBImage));
            }
        }

        private void ShowPostConversionInformationMessageIfAny()
        {
            // The stored messages are cleared only when there was something to show, and only
            // after it has been displayed.
            string message = DatabaseVersionManager.ProjectConversionMessageStore.GeAllMessagesForDisplay();
            if (!string.IsNullOrEmpty(message))
            {
                base.MessageDialogService.ShowInformation(message);
                DatabaseVersionManager.ProjectConversionMessageStore.Clear();
            }
        }

        private string GetDefaultFileNameForConvertedProject(string fileName)
        {
            var versionString = QuantumResiUtilities.GetAppDisplayVersion();
            // The name combines the stripped base name, "-v", the app display version and the
            // default project extension. For example, "House-v3.1-v4.0" with version V becomes
            // "House-vV" plus that extension.
            return string.Format("{0}-v{1}{2}", StripFileNameVersions(Path.GetFileNameWithoutExtension(fileName)), versionString, ProjectDatabaseFileExtension.GetDefaultExtension());
        }

        private string StripFileNameVersions(string fileNameWithoutExtension)
        {
            // Removes one or more trailing "-v" groups of two to four dot-separated numbers.
            // "-v3.1" is removed, but a lone "-v5" has no dotted part and is kept.
            return Regex.Replace(fileNameWithoutExtension, "(-v\\d+(\\.\\d+){1,3})+$", String.Empty);
        }

        private void SavePreferencesAndClearPasteOptions()
        {
            // The clipboard is cleared and preferences saved first. The family category cache and
            // all three kinds of paste-special options are then emptied, so nothing from the old
            // project is reused.
            this.ClearClipboard();
            PreferenceManagerModelView.GetInstance.SaveProjectAndGlobalPreferences();
            Singleton<FamilyCategoryInfoModelViewCollectionCache>.Instance.Clear();
            PasteSpecialAreaOption.ClearPasteSpecialAreaOptions();
            PasteSpecialDeviceLocationOption.ClearPasteSpecialDeviceLocationOptions();
            PasteSpecialDeviceOption.ClearPasteSpecialDeviceOptions();
            Log.LogInformation("Project and preferences saved successfully");
        }

        private void UpdateMRUList(string fullPath)
        {
            // The recent-files list is not updated in in-place-first mode.
            if (!ApplicationViewModel.Instance.IsInPlaceFirstMode)
            {
                MRUManager.AddMRUItem(fullPath);
            }
        }

        private void RemoveObsoleteDevices()
        {
            if (ProjectModelView.IsProjectNull == false)
            {
                // DeviceToolboxCollection is cast to Collection<DeviceToolboxModelView>, and each
                // toolbox deletes its own obsolete devices. With no project loaded, nothing runs.
                foreach (DeviceToolboxModelView toolbox in (Collection<DeviceToolboxModelView>)ProjectModelView.GetInstance.DeviceToolboxCollection)
                {
                    toolbox.DeleteObsoleteDevices();
                }
            }
        }
        #endregion

    }
}

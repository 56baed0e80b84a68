/*
 * Supplies the title block text and the shade validation flags for the shade drive layout report.
 * The heading is the localized report title; when the page type is Best_Fit, it adds the best-fit
 * label and the current sheet or notice name. HasErrors, HasWarnings and HasNotices are each true
 * only when their hidden preference is on and some shade switch leg in the project has a
 * validation state of that priority. The distinct states are cached in a field and cleared on each
 * visible refresh, after which every bound property is re-announced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Services;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class ShadeDriveLayoutTitleBlockViewModel : GraphicalTitleBlockViewModel
    {
        /// <summary>
        /// Distinct validation states of all shade switch legs; null means the cache has not been
        /// built since the last refresh.
        /// </summary>
        IEnumerable<ShadeValidationState> allValidationStates;

        #region Properties

        protected override IGraphicalReportCommonData ReportCommonData
        {
            get
            {
                return Singleton<ShadeDriveLayoutCommonDataForView>.Instance;
            }
        }

        protected override IGraphicalReportLayoutData GraphicalLayoutReportData
        {
            get
            {
                return Singleton<ShadeDriveLayoutReportData>.Instance;
            }
        }

        public override string TitleBlockHeading
        {
            get
            {
                string titleBlockHeading;
                if (GraphicalLayoutReportData.SelectedFloorPlanReportPageInfo.FloorPlanReportPageType == FloorPlanReportPageType.Best_Fit)
                {
                    // When the selected page is not a GraphicalSheet, it is cast to
                    // IGraphicsNotice and named through that interface.
                    var currentSheet = ReportCommonData.SelectedPage as GraphicalSheet;
                    string sheetTitle = string.Empty;
                    if (currentSheet != null)
                    {
                        // Example: a sheet named Plan A on a floor named Level 1 gives "Level
                        // 1/Plan A".
                        sheetTitle = $"{currentSheet.ParentFloor.Name}/{currentSheet.Name}";
                    }
                    else
                    {
                        sheetTitle = ((IGraphicsNotice)ReportCommonData.SelectedPage).GetCultureSpecificName(ReportUtilities.ReportCultureInfo);
                    }

                    // Report title, best-fit label and sheet title are joined by single spaces,
                    // each localized for the report culture.
                    titleBlockHeading = string.Format("{0} {1} {2}",
                                                      languageManager.GetString(I18NStringKey.LaiString_Kanji_ShadeDriveNo, ReportUtilities.ReportCultureInfo),
                                                      BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.EnglishString_BestFit, ReportUtilities.ReportCultureInfo),
                                                      sheetTitle);
                }
                else
                {
                    titleBlockHeading = languageManager.GetString(I18NStringKey.LaiString_Kanji_ShadeDriveNo, ReportUtilities.ReportCultureInfo);
                }

                return titleBlockHeading;
            }
        }
        public bool HasErrors
        {
            get
            {
                // The preference is read through Convert.ToBoolean, so turning the error check off
                // hides errors even when they exist.
                return Convert.ToBoolean(Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.ShadeCountErrorsCheck, PreferenceTypes.Hidden)) && 
                    GetShadeValidationState(ShadeValidationState.Error.GetPriority());
            }
        }

        public bool HasWarnings
        {
            get
            {
                return Convert.ToBoolean(Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.ShadeCountWarningsCheck, PreferenceTypes.Hidden)) &&
                    GetShadeValidationState(ShadeValidationState.Warning.GetPriority());
            }
        }

        public bool HasNotices
        {
            get
            {
                return Convert.ToBoolean(Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.ShadeCountNoticesCheck, PreferenceTypes.Hidden)) &&
                    GetShadeValidationState(ShadeValidationState.Notice.GetPriority());
            }
        }

        /// <summary>
        /// True only when a project that supports shade drawing has drawn shades and none of the
        /// enabled flags is set; with no drawn shades it is false, just like the flags.
        /// </summary>
        public bool AreAllShadesValid => !HasErrors && !HasWarnings && !HasNotices && ValidationNeedsTobeShownInReport();

        #endregion

        protected override void RefreshReport(UICommunicationEventArgs eventArgs)
        {
            if (eventArgs.Data is ReportOption reportOptions && reportOptions.IsReportVisible)
            {
                // Clearing the cache before the change notifications makes the first flag read
                // afterwards rebuild it from the current project.
                allValidationStates = null;
                OnPropertyChanged("TitleBlockHeading");
                OnPropertyChanged("ProjectName");
                OnPropertyChanged("Location");
                OnPropertyChanged("ProjectNumber");
                OnPropertyChanged("CreatedBy");
                OnPropertyChanged("FileName");
                OnPropertyChanged("DocumentRevision");
                OnPropertyChanged("Date");
                OnPropertyChanged("PageNumber");
                OnPropertyChanged("PrintPageNumber");
                OnPropertyChanged("SelectedFloorPlanReportPageInfo");
                OnPropertyChanged("HasErrors");
                OnPropertyChanged("HasNotices");
                OnPropertyChanged("HasWarnings");
                OnPropertyChanged("AreAllShadesValid");
            }
        }

        private bool GetShadeValidationState(uint priority)
        {
            Project.Fetch();
            if (ValidationNeedsTobeShownInReport())
            {
                if (allValidationStates == null)
                {
                    // Built once per refresh and shared by the three flag getters.
                    allValidationStates = Project.Fetch().GetRootArea().GetAllSwitchLegs().OfType<ShadeSwitchLeg>().Select(swl => swl.ShadeValidationState).Distinct();
                }

                // Matches by priority value rather than by state, so any state that shares the
                // Error priority counts as an error.
                return allValidationStates.Any(val => val.GetPriority() == priority);
            }
            return false;
        }

        private static bool ValidationNeedsTobeShownInReport()
        {
            // Both conditions must hold; otherwise every flag reads false without touching the
            // cache.
            return Project.Fetch().IsShadeDrawingModeSupported && Project.Fetch().GetAllDrawnShades().Any();
        }
    }
}

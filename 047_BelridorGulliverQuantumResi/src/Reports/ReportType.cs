/*
 * Defines a fixed set of report descriptors. Each is a static instance holding a numeric code, a
 * UI context, a report function type, a region name, user options and a delegate that builds the
 * report's document. The static readonly fields below are the whole set, because both constructors
 * are private. Values returns them through the TypeSafeEnum base, and FromName, FromCode and
 * FromUIContext search that set. SupportedReportTypes filters the set through
 * IsAvailableForUserChannelAndProject, which needs a loaded project, runs a project-type check on
 * the matching static field and inspects the project's content for some reports. A caller then
 * turns a chosen descriptor into a printable document with GetDocument, which only forwards its
 * flags and templates to the stored delegate.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.Infrastructure.ReportingFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using TC_ReportCenterUserOptions = Belridor.Gulliver.DomainObjects.Preferences.PreferenceEnumerations.TC_ReportCenterUserOptions;

#endregion


namespace Belridor.Gulliver.QuantumResi.Reports
{
    #region ReportType

    /// <summary>
    /// ReportType Enum to represent what Reports to show in the Report Center.
    /// </summary>
    public class ReportType : TypeSafeEnum<ReportType>
    {
        #region Constructor

        /// <summary>
        /// Prefix used by MenuHeader. In a WPF header, a leading underscore marks the next
        /// character as the access key, so the text is shown without the underscore.
        /// </summary>
        private const string UNDERSCORE = "_";

        /// <summary>
        /// Builds this report's document from (printCoverPage, isPartOfReportPackage, templates).
        /// It is set once in the constructor and only invoked through GetDocument. Most values pass
        /// all three arguments straight to a document constructor. HomeOwnerEdits and
        /// VacationModeTimeClockEvents always pass false for the cover page, the Engraving values
        /// pick the document class at call time, and None returns null.
        /// </summary>
        private Func<bool, bool, ReportTemplateModelView[], ReportDocumentBase> reportDocumentGenerator;


        /// <summary>
        /// Main constructor, used directly by every non-standalone value. It leaves IsStandalone at
        /// its default of false, so only the second constructor can produce a standalone value.
        /// Being private, it limits instances to the static fields below. Nothing here checks that
        /// code or uiContext is unique; the codes shown happen to be distinct, but several values
        /// share a UI context.
        /// </summary>
        private ReportType(int code, UIContext uiContext,ReportFunctionType reportFunctionType, String regionName, TC_ReportCenterUserOptions userOptions, Func<bool, bool, ReportTemplateModelView[], ReportDocumentBase> reportDocumentGenerator)
            {
            // Every property has a private setter and is assigned only in the constructors, so a
            // value's data is fixed once its static field is initialized.
            Code = code;
            UIContext = uiContext;
            ReportFunctionType = reportFunctionType;
            // regionName is stored as Region. None passes null here. The four Engraving BOM
            // variants share "EngravingBOMReportRegion", and Engraving and EngravingStandard share
            // "EngravingReportRegion".
            Region = regionName;
            UserOptions = userOptions;
            // Storing a delegate rather than a document means each GetDocument call builds a new
            // document from that call's own flags and templates. The field is never reassigned
            // after this line.
            this.reportDocumentGenerator = reportDocumentGenerator;
        }

        /// <summary>
        /// Constructor for standalone reports. It chains to the main constructor with
        /// TC_ReportCenterUserOptions.None, so every value built this way has no user options, and
        /// it then records the standalone flag. Every value shown that uses it passes true, for
        /// example HomeOwnerEdits, VacationModeTimeClockEvents and the Engraving BOM variants.
        /// </summary>
        private ReportType(int code, UIContext uiContext, ReportFunctionType reportFunctionType, String regionName, bool isStandalone,  Func<bool, bool, ReportTemplateModelView[], ReportDocumentBase> reportDocumentGenerator) : this(code, uiContext, reportFunctionType, regionName, TC_ReportCenterUserOptions.None, reportDocumentGenerator)
        {
            // Runs after the chained constructor has finished, so it overrides the false default
            // that constructor left.
            IsStandalone = isStandalone;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Value of each enum that should be unique.
        /// </summary>
        public int Code { get; private set; }

        /// <summary>
        /// UIContext corresponding to the Enum
        /// </summary>
        public UIContext UIContext { get; private set; }

        /// <summary>
        /// The ReportFunctionType of the Report Type, which is used by ReportTemplateProvider.GetOutwardTemplates
        /// </summary>
        public ReportFunctionType ReportFunctionType { get; private set; }
     

        /// <summary>
        /// Used to get the Region for indivisual reports.
        /// </summary>
        public String Region { get; private set; }

        /// <summary>
        /// Standalone reports are not passed through  the report center logic for multiple report templates of the same report type.
        /// Standalone reports are typically pushed to the print-queue directly.
        /// </summary>
        public bool IsStandalone { get; private set; }

        /// <summary>
        /// Property to get the header name for the report.
        /// </summary>
        public string MenuHeader
        {
            // Computed on each read from Label, so it follows whatever Label returns at that
            // moment.
            get
            {
                // Puts the underscore in front of Label. For example, a Label of "Bill of
                // Materials" gives "_Bill of Materials", which a WPF menu item shows as "Bill of
                // Materials" with B as its access key.
                return UNDERSCORE + Label;
            }
        }

		/// <summary>
        /// TC_ReportCenterUserOptions corresponding to the Report Type
        /// </summary>
        public Belridor.Gulliver.DomainObjects.Preferences.PreferenceEnumerations.TC_ReportCenterUserOptions UserOptions { get; private set; }

        #endregion Properties

        #region GetDocument

        /// <summary>
        /// Gets the actual ReportDocument of the corresponding Report Type
        /// </summary>
        /// <returns></returns>
        public ReportDocumentBase GetDocument(bool printCoverPage, params ReportTemplateModelView[] reportTemplates)
        {
            // IsPartOfReportPackage should always be false if this overload is used
            return this.reportDocumentGenerator(printCoverPage, false, reportTemplates);
        }

        /// <summary>
        /// Gets the actual ReportDocument of the corresponding Report Type
        /// </summary>
        /// <returns></returns>
        public ReportDocumentBase GetDocument(bool printCoverPage, bool isPartOfReportPackage,params ReportTemplateModelView[] reportTemplates)
        {
            // Passes all three arguments through unchanged. A call written with two bools binds to
            // this overload, with an empty template array when no templates follow, because the
            // other overload cannot accept a bool as a template. For None the result is null.
            return this.reportDocumentGenerator(printCoverPage, isPartOfReportPackage, reportTemplates);
        }

        /// <summary>
        /// Return all Values of the Enums.
        /// </summary>
        public static ICollection<ReportType> Values
        {
            // Delegates to the TypeSafeEnum base and includes None. The order of this collection
            // comes from the base, not from the code numbers, and it decides which value FromCode
            // and FromUIContext reach first.
            get { return TypeSafeEnum.GetValues<ReportType>(); }
        }

        /// <summary>
        /// Gets all supported report types for the current project type.
        /// Excludes the None value from the list.
        /// </summary>
        public static IList<ReportType> SupportedReportTypes
        {
            // Builds a new list on every read, so a caller may change the returned list without
            // affecting later reads.
            get
            {
                // The != None test comes first in the && condition, so None is dropped before the
                // availability check runs. Each remaining value then runs the full check. With no
                // project loaded, every check fails and the list is empty; with a project loaded,
                // one read can call Project.Fetch once for each value that passes the earlier
                // checks.
                return TypeSafeEnum.GetValues<ReportType>()
                    .Where(type => type != None && type.IsAvailableForUserChannelAndProject()).ToList();
            }
        }

        /// <summary>
        /// Looks up the public members whose name equals this value's ToString() result and hands
        /// the first one to ApplicableProjectTypeAttribute.IsValidForCurrentProjectType. RFIReport
        /// and Engraving carry that attribute with isApplicableForASP false and isApplicableForHO
        /// true; values without it are still passed to the same call.
        /// </summary>
        private bool IsReportTypeApplicableForCurrentProjectType()
        {
            // Starts as applicable, so a value whose ToString() matches no member is never hidden
            // by this check.
            bool isApplicable = true;
            //Get the current project type to set the applicable application status based on the attribute set on the methods
            //acts on the current project type
            var memberInfo = this.GetType().GetMember(this.ToString());
            // The null and length guard keeps the default true when nothing matches. When several
            // members share the name, only the first one returned is checked.
            if (memberInfo != null && memberInfo.Length > 0)
                isApplicable = ApplicableProjectTypeAttribute.IsValidForCurrentProjectType(memberInfo[0]);
            return isApplicable;
        }





        /// <summary>
        /// Get ReportType Enum from local name.
        /// </summary>
        public static ReportType FromName(string name)
        {
            // Everything about resolution is left to TypeSafeEnum.FromName, including case
            // handling and the result for an unknown name.
            return TypeSafeEnum.FromName<ReportType>(name);
        }

        /// <summary>
        /// Get ReportType from a unique ID.
        /// </summary>
        public static ReportType FromCode(uint code)
        {
            // Linear scan in Values order. The comparison mixes the uint argument with the int
            // Code, so C# widens both to long. As a result, a code above int.MaxValue can never
            // match and returns null rather than wrapping to a negative value.
            foreach (ReportType reportType in Values)
            {
                // The codes shown cover 0 to 36 with no repeats, but they are not in declaration
                // order: EngravingBomCombinedStandard (34) is declared before EngravingBOM (33).
                // FromCode(0) returns None, and FromCode(29) returns ReportPackage.
                if (reportType.Code == code)
                {
                    return reportType;
                }
            }
            // An unmatched code returns null, not None, which differs from FromUIContext. Callers
            // must check for null before using the result, for example before calling GetDocument.
            return null;
        }

        /// <summary>
        /// Get ReportType with Given UIContext. 
        /// Returns None if corresponding ReportType is not found.
        /// </summary>
        public static ReportType FromUIContext(
            UIContext context)
        {
            // Returns the first value in Values order whose context matches. A context shared by
            // several values therefore resolves to only one of them. EngravingManagerWizard
            // belongs to EngravingBomCombined, EngravingBomCombinedStandard, EngravingBOM and
            // EngravingBOMStandard, and EngravingReport belongs to Engraving and
            // EngravingStandard. UIContext.Application is used only by None.
            foreach (ReportType type in Values)
            {
                if (type.UIContext == context)
                {
                    return type;
                }
            }
            // A miss returns None, whose generator returns null. Code that calls GetDocument on
            // the result must therefore still handle a null document.
            return None;
        }

        /// <summary>
        /// Check if current report type is applicable for the user channel and product type.
        /// </summary>
        /// <returns>True, if applicable. False Otherwise.</returns>
        public bool IsAvailableForUserChannelAndProject()
        {
            // The && chain short-circuits in this order: product, channel, loaded project, then
            // project type. The reflection lookup in IsReportTypeApplicableForCurrentProjectType
            // and the Project.Fetch below run only when a project is loaded and the product and
            // channel checks have passed.
            bool isValid = this.IsValidForCurrentProduct // Check if the report is applicable for the user product type.
                            && this.IsValidForCurrentChannelType // Check if the report is applicable for the user channel type.
                            && !ProjectModelView.IsProjectNull // Check if we have a project loaded.
                            && this.IsReportTypeApplicableForCurrentProjectType(); // Check if the report is applicable for current project type.

            // Content checks run only after all of the checks above pass. Each report listed below
            // is hidden when the project has nothing for it to show. Every report not listed keeps
            // the true result from above.
            if (isValid)
            {
                // Project.Fetch is called on every call that reaches this point. Because
                // SupportedReportTypes calls this method for each value, a single read of that
                // property can reach this point many times.
                Project project = Project.Fetch();

                // Each branch replaces isValid outright. For example, ShadeDriveLayout stays only
                // if GetAllDrawnShades() yields at least one shade, ShadeSchedule only if there is
                // a shade switchleg, RFIReport only if GetRFIs() is non-empty, and PanelSchedule,
                // BallastLinkSchedule and DMXSchedule only if the matching project query returns
                // true.
                if (this == ReportType.ShadeDriveLayout)
                    isValid = project.GetAllDrawnShades().Any();
                else if (this == ReportType.ShadeSchedule)
                    isValid = project.GetAllShadeSwitchlegs().Any();
                else if (this == ReportType.BallastLinkSchedule)
                    isValid = project.IsThereAnyLoopInProject();
                else if (this == ReportType.RFIReport)
                    isValid = project.GetRFIs().Any();
                else if (this == ReportType.PanelSchedule)
                    isValid = project.IsThereAnyPanelInProject();
                else if (this == ReportType.DMXSchedule)
                    isValid = project.IsThereAnyDMXDeviceInProject();
            }
            return isValid;
        }
        #endregion

        #region Factory Methods and Properties

        /// <summary>
        /// Default Value for the enum.
        /// </summary>
        [I18NName(17343)]
        public static readonly ReportType None = new ReportType(
            code: 0,
            uiContext: UIContext.Application,
            reportFunctionType:ReportFunctionType.Unknown,
            regionName: null,
            userOptions: TC_ReportCenterUserOptions.None,
            reportDocumentGenerator: (bool pc, bool isPartOfReportPackage, ReportTemplateModelView[] templates) => null);

        /// <summary>
        /// Project Information
        /// </summary>
        [I18NName(14566), I18NInformation(14568)]
        [Channel(ChannelTypes.ClientServer | ChannelTypes.SDK | ChannelTypes.Specifier)]
        public static readonly ReportType ProjectInformation = new ReportType(
            code: 1,
            uiContext: QuantumResiUIContext.ProjectInformationReport,
            reportFunctionType: ReportFunctionType.ProjectInformationReport,
            regionName: "ProjectInformationReportRegion",
            userOptions: TC_ReportCenterUserOptions.ProjectInformation,
            reportDocumentGenerator: (bool pc, bool isPartOfReportPackage, ReportTemplateModelView[] templates) => new ProjectInformationReportDocument(pc, isPartOfReportPackage, templates)
            );

        /// <summary>
        /// RFI
        /// </summary>
        [I18NName(29648), I18NInformation(29174)]
        [Channel(ChannelTypes.ClientServer | ChannelTypes.SDK | ChannelTypes.Specifier)]
        [ValidProductTypes(ProductTypes = new ProductType[] { ProductType.L_RP, ProductType.LP, ProductType.L_HUB })]
        [ApplicableProjectType(false, true)]
        public static readonly ReportType RFIReport = new ReportType(
            code: 2,
            uiContext: QuantumResiUIContext.RFIReport,
            reportFunctionType: ReportFunctionType.RFIReport,
            regionName: "RFIRegion",
            userOptions: TC_ReportCenterUserOptions.RFIReport,
            reportDocumentGenerator: (bool pc, bool isPartOfReportPackage, ReportTemplateModelView[] templates) => new RFIReportFixedDocument(pc,isPartOfReportPackage,templates)
            );
        /// <summary>
        /// BillOfMaterial
        /// </summary>
        [I18NName(12344), I18NInformation(12382)]
        [Channel(ChannelTypes.ClientServer | ChannelTypes.SDK | ChannelTypes.Specifier)]
        public static readonly ReportType BillOfMaterial = new ReportType(
            code: 3,
            uiContext: QuantumResiUIContext.BillOfMaterial,
            reportFunctionType: ReportFunctionType.BillOfMaterial,
            regionName: "BOMReportRegion",
            userOptions: TC_ReportCenterUserOptions.BillOfMaterial,
            reportDocumentGenerator: (bool pc, bool isPartOfReportPackage, ReportTemplateModelView[] templates) => new BOMReportDocument(pc, isPartOfReportPackage, templates)
            );

        /// <summary>
        /// FixtureAssumptionsReport
        /// </summary>
        [I18NName(28816), I18NInformation(28817)]
        [Channel(ChannelTypes.ClientServer | ChannelTypes.SDK | ChannelTypes.Specifier)]
        [ValidProductTypes(ProductTypes = new ProductType[] { ProductType.L_RP, ProductType.LP, ProductType.QSX, ProductType.L_HUB})]
        public static readonly ReportType FixtureAssumptions = new ReportType(
           code: 4,
              uiContext: QuantumResiUIContext.FixtureAssumptions,
              reportFunctionType: ReportFunctionType.FixtureAssumptionsReport,
              regionName: "FixtureAssumptionsRegion",
              userOptions: TC_ReportCenterUserOptions.FixtureAssumptionsReport,
              reportDocumentGenerator: (bool pc, bool isPartOfReportPackage, ReportTemplateModelView[] templates) => new FixtureAssumptionsReportDocument(pc, isPartOfReportPackage, templates)
              );

        /// <summary>
        /// Panel Schedule
        /// </summary>
        [I18NName(19763), I18NInformation(19764)]
        [Channel(ChannelTypes.ClientServer | ChannelTypes.SDK)]
        [ValidProductTypes(ProductTypes = new ProductType[] { ProductType.L_RP, ProductType.LP, ProductType.L_HUB })]
        public static readonly ReportType PanelSchedule = new ReportType(
            code: 5,
            uiContext: QuantumResiUIContext.PanelSchedule,
            reportFunctionType: ReportFunctionType.PanelScheduleReport,
            regionName: "PanelScheduleReportRegion",
            userOptions: TC_ReportCenterUserOptions.PanelSchedule,
            reportDocumentGenerator: (bool pc, bool isPartOfReportPackage, ReportTemplateModelView[] templates) => new PanelScheduleReportDocument(pc, isPartOfReportPackage, templates)
            );

        /// <summary>
        /// Load Schedule
        /// </summary>
        [I18NName(14565), I18NInformation(14567)]
        [Channel(ChannelTypes.ClientServer | ChannelTypes.SDK | ChannelTypes.Specifier)]
        [ValidProductTypes(ProductTypes = new ProductType[] { ProductType.L_RP, ProductType.LP, ProductType.L_HUB, ProductType.QSX })]
        public static readonly ReportType LoadSchedule = new ReportType(
            code: 6,
            uiContext: QuantumResiUIContext.LoadScheduleReport,
            reportFunctionType: ReportFunctionType.LoadSchedule,
            regionName: "LoadScheduleReportRegion",
            userOptions: TC_ReportCenterUserOptions.LoadSchedule,
            reportDocumentGenerator: (bool pc, bool isPartOfReportPackage, ReportTemplateModelView[] templates) => new LoadScheduleReportDocument(pc, isPartOfReportPackage, templates)
            );

        /// <summary>
        /// DMX Schedule
        /// </summary>
        [I18NName(25834), I18NInformation(25894)]
        [Channel(ChannelTypes.ClientServer | ChannelTypes.SDK)]
        [ValidProductTypes(ProductTypes = new ProductType[] { ProductType.L_RP })]
        public static readonly ReportType DMXSchedule = new ReportType(
            code: 7,
            uiContext: QuantumResiUIContext.DMXScheduleReport,
            reportFunctionType: ReportFunctionType.DMXScheduleReport,
            regionName: "DMXScheduleReportRegion",
            userOptions: TC_ReportCenterUserOptions.DMXScheduleReport,
            reportDocumentGenerator: (bool pc, bool isPartOfReportPackage, ReportTemplateModelView[] templates) => new DMXScheduleReportDocument(pc, isPartOfReportPackage, templates)
            );

        /// <summary>
        /// Ballast Link Schedule.
        /// </summary>
        [I18NName(29627), I18NInformation(19782)]
        [Channel(ChannelTypes.ClientServer | ChannelTypes.SDK)]
        [ValidProductTypes(ProductTypes = new ProductType[] { ProductType.L_RP, ProductType.LP, ProductType.L_HUB })]
        public static readonly ReportType BallastLinkSchedule = new ReportType(
           code: 8,
            uiContext: QuantumResiUIContext.BallastLinkScheduleReport,
            reportFunctionType: ReportFunctionType.BallastLinkScheduleReport,
            regionName: "BallastLinkScheduleReportRegion",
            userOptions: TC_ReportCenterUserOptions.BallastLinkScheduleReport,
            reportDocumentGenerator: (bool pc, bool isPartOfReportPackage, ReportTemplateModelView[] templates) => new BallastLinkScheduleReportDocument(pc, isPartOfReportPackage, templates)
            );

        /// <summary>
        /// Shade Schedule.
        /// </summary>
        [I18NName(15695), I18NInformation(15696)]
        [Channel(ChannelTypes.ClientServer | ChannelTypes.SDK)]
        [ValidProductTypes(ProductTypes = new ProductType[] { ProductType.L_RP, ProductType.LP, ProductType.L_HUB, ProductType.QSX })]
        public static readonly ReportType ShadeSchedule = new ReportType(
           code: 9,
           uiContext: QuantumResiUIContext.ShadeScheduleReport,
           reportFunctionType: ReportFunctionType.ShadeSchedule,
           regionName: "ShadeScheduleReportRegion",
           userOptions: TC_ReportCenterUserOptions.ShadeScheduleReport,
           reportDocumentGenerator: (bool pc, bool isPartOfReportPackage, ReportTemplateModelView[] templates) => new ShadeScheduleReportDocument(pc, isPartOfReportPackage, templates)
           );

        /// <summary>
        /// ShadeDrive Layout.
        /// </summary>
        [I18NName(29128), I18NInformation(29129)]
        [Channel(ChannelTypes.ClientServer | ChannelTypes.SDK)]
        [ValidProductTypes(ProductTypes = new ProductType[] { ProductType.L_RP, ProductType.LP, ProductType.L_HUB })]
        public static readonly ReportType ShadeDriveLayout = new ReportType(
           code: 10,
           uiContext: QuantumResiUIContext.ShadeDriveLayoutReport,
           reportFunctionType: ReportFunctionType.ShadeDriveLayoutReport,
           regionName: "ShadeDriveLayoutReportRegion",
           userOptions: TC_ReportCenterUserOptions.ShadeDriveLayoutReport,
           reportDocumentGenerator: (bool pc, bool isPartOfReportPackage, ReportTemplateModelView[] templates) => new ShadeDriveLayoutReportDocument(pc, isPartOfReportPackage, templates)
           );

        /// <summary>
        /// Loop Layout.
        /// </summary>
        [I18NName(24611), I18NInformation(24612)]
        [Channel(ChannelTypes.ClientServer | ChannelTypes.SDK | ChannelTypes.Specifier)]
        public static readonly ReportType LoopLayout = new ReportType(
            code: 11,
                  uiContext: QuantumResiUIContext.LoopLayoutReport,
                  reportFunctionType: ReportFunctionType.LoopLayoutReport,
                  regionName: "LoopLayoutReportRegion",
              userOptions: TC_ReportCenterUserOptions.LoopLayoutReport,
              reportDocumentGenerator: (bool pc, bool isPartOfReportPackage, ReportTemplateModelView[] templates) => new LoopLayoutReportDocument(pc, isPartOfReportPackage, templates)
              );

        /// <summary>
        /// Wiring Report.
        /// </summary>
        [I18NName(15588), I18NInformation(15589)]
        [Channel(ChannelTypes.ClientServer | ChannelTypes.SDK)]
        [ValidProductTypes(ProductTypes = new ProductType[] { ProductType.QSX })]
        public static readonly ReportType Wiring = new ReportType(
          code: 12,
          uiContext: QuantumResiUIContext.WiringReport,
          reportFunctionType: ReportFunctionType.WiringReport,
          regionName: "WiringReportRegion",
          userOptions: TC_ReportCenterUserOptions.WiringReport,
          reportDocumentGenerator: (bool pc, bool isPartOfReportPackage, ReportTemplateModelView[] templates) => new WiringReportDocument(pc, isPartOfReportPackage, templates)
              );

        /// <summary>
        /// OneLine Report.
        /// </summary>
        [I18NName(13456), I18NInformation(13457)]
        [Channel(ChannelTypes.ClientServer | ChannelTypes.SDK | ChannelTypes.Specifier)]
        [ValidProductTypes(ProductTypes = new ProductType[] { ProductType.LP, ProductType.L_RP, ProductType.QSX, ProductType.L_HUB })]
        public static readonly ReportType OneLine = new ReportType(
          code: 13,
          uiContext: QuantumResiUIContext.OneLineReport,
          reportFunctionType: ReportFunctionType.OneLineReport,
          regionName: "OneLineReportRegion",
          userOptions: TC_ReportCenterUserOptions.OneLineReport,
          reportDocumentGenerator: (bool pc, bool isPartOfReportPackage, ReportTemplateModelView[] templates) => new OneLineReportFixedDocument(pc, isPartOfReportPackage, templates)
              );

        /// <summary>
        /// PoE Connection Schedule Report.
        /// </summary>
        [I18NName(33684), I18NInformation(33685)]
        [Channel(ChannelTypes.PoE | ChannelTypes.SDK)]
        [ValidProductTypes(ProductTypes = new ProductType[] { ProductType.LP, ProductType.L_RP })]
        public static readonly ReportType PoEConnectionReport = new ReportType(
          code: 14,
          uiContext: QuantumResiUIContext.PoEConnectionReport,
          reportFunctionType: ReportFunctionType.PoEConnectionReport,
          regionName: "PoEConnectionReportRegion",
          userOptions: TC_ReportCenterUserOptions.PoEConnectionReport,
          reportDocumentGenerator: (bool pc, bool isPartOfReportPackage, ReportTemplateModelView[] templates) => new PoEConnectionReportDocument(pc, isPartOfReportPackage, templates)
              );

        /// <summary>
        /// Riser Report.
        /// </summary>
        [I18NName(30569), I18NInformation(30599)]
        [Channel(ChannelTypes.ClientServer | ChannelTypes.SDK)]
        [ValidProductTypes(ProductTypes = new ProductType[] { ProductType.L_RP, ProductType.LP })]
        public static readonly ReportType Riser = new ReportType(
            code: 15,
            uiContext: QuantumResiUIContext.RiserReport,
            reportFunctionType: ReportFunctionType.RiserReport,
            regionName: "RiserReportRegion",
            userOptions: TC_ReportCenterUserOptions.RiserReport,
            reportDocumentGenerator: (bool pc, bool isPartOfReportPackage, ReportTemplateModelView[] templates) => new Belridor.Gulliver.QuantumResi.Reports.Riser.RiserReportFixedDocument(pc, isPartOfReportPackage, templates)
        );

        /// <summary>
        /// Engraving Report.
        /// </summary>
        [I18NName(805), I18NInformation(13286)]
        [Channel(ChannelTypes.ClientServer | ChannelTypes.SDK)]
        [ApplicableProjectType(false, true)]
        public static readonly ReportType Engraving = new ReportType(
         code: 16,
         uiContext: QuantumResiUIContext.EngravingReport,
         reportFunctionType: ReportFunctionType.Engraving,
         regionName: "EngravingReportRegion",
         userOptions: TC_ReportCenterUserOptions.Engraving,
               reportDocumentGenerator: (bool pc, bool isPartOfReportPackage, ReportTemplateModelView[] templates) => {
                   // Reads the preference on every document build, so a change takes effect on the
                   // next GetDocument without rebuilding this static value. The cast unboxes
                   // PreferenceValue and throws InvalidCastException if the stored value is not a
                   // bool.
                   var isConsolidatedFlowEnabled = (bool)PreferenceManager.Instance.GetPreference(PreferenceInfoType.IsConsolidatedFlowEnabled, PreferenceTypes.General).PreferenceValue;
                   // With the preference on, the consolidated flow document is built; otherwise
                   // the fixed document is built. Both receive the same three arguments unchanged.
                   if (isConsolidatedFlowEnabled)
                       return new ConsolidatedEngravingReportFlowDocument(pc, isPartOfReportPackage, templates);
                   // Used whenever the preference is false. It is also the only document this
                   // generator builds when the consolidated flow is off.
                   return new EngravingReportFixedDocument(pc, isPartOfReportPackage, templates);
               }
              );

        /// <summary>
        /// Keypad Programming
        /// </summary>
        [I18NName(20588), I18NInformation(27909)]
        [ValidProductTypes(ProductTypes = new ProductType[] { ProductType.QSX, ProductType.QS })]
        [Channel(ChannelTypes.ClientServer | ChannelTypes.SDK)]
        public static readonly ReportType KeypadProgramming = new ReportType(
           code: 17,
           uiContext: QuantumResiUIContext.KeypadProgramming,
           reportFunctionType: ReportFunctionType.KeypadProgrammingReport,
           regionName: "KeypadProgrammingReportRegion",
           userOptions: TC_ReportCenterUserOptions.KeypadProgramming,
           reportDocumentGenerator: (bool pc, bool isPartOfReportPackage, ReportTemplateModelView[] templates) => new KeypadProgrammingReportDocument(pc, isPartOfReportPackage, templates)
           );
        /// <summary>
        /// Sequence of operations
        /// </summary>
        [I18NName(19611), I18NInformation(19612)]
        [ValidProductTypes(ProductTypes = new ProductType[] { ProductType.L_RP, ProductType.LP, ProductType.L_HUB })]
        [Channel(ChannelTypes.ClientServer | ChannelTypes.SDK | ChannelTypes.Specifier)]
        public static readonly ReportType SequenceOfOperations = new ReportType(
           code: 18,
           uiContext: QuantumResiUIContext.SequenceOfOperations,
           reportFunctionType: ReportFunctionType.SequenceOfOperationsReport,
           regionName: "SequenceOfOperationsReportRegion",
           userOptions: TC_ReportCenterUserOptions.SequenceOfOperations,
           reportDocumentGenerator: (bool pc, bool isPartOfReportPackage, ReportTemplateModelView[] templates) => new SequenceOfOperationsReportDocument(pc, isPartOfReportPackage, templates)
           );


        /// <summary>
        /// Graphical Area Templates
        /// </summary>
        [I18NName(28666), I18NInformation(28667)]
        [ValidProductTypes(ProductTypes = new ProductType[] { ProductType.L_RP, ProductType.LP, ProductType.L_HUB })]
        [Channel(ChannelTypes.ClientServer | ChannelTypes.SDK | ChannelTypes.Specifier)]
        public static readonly ReportType GraphicalAreaTemplates = new ReportType(
           code: 19,
           uiContext: QuantumResiUIContext.GraphicalAreaTemplatesReport,
           reportFunctionType: ReportFunctionType.GraphicalAreaTemplatesReport,
           regionName: "GraphicalAreaTemplatesReportRegion",
           userOptions: TC_ReportCenterUserOptions.GraphicalAreaTemplatesReport,
           reportDocumentGenerator: (bool pc, bool isPartOfReportPackage, ReportTemplateModelView[] templates) => 
           new AreaTemplatesReportDocument(pc, isPartOfReportPackage, templates)
		);

        /// <summary>
        /// Control Intent Report.
        /// </summary>
        [I18NName(27595), I18NInformation(27608)]
        [ValidProductTypes(ProductTypes = new ProductType[] { ProductType.L_RP, ProductType.LP, ProductType.L_HUB })]
        [Channel(ChannelTypes.ClientServer | ChannelTypes.SDK)]
        public static readonly ReportType ControlIntent = new ReportType(
           code: 20,
           uiContext: QuantumResiUIContext.ControlIntent,
           reportFunctionType: ReportFunctionType.ControlIntent,
           regionName: "ControlIntentReportRegion",
           userOptions: TC_ReportCenterUserOptions.ControlIntent,
           reportDocumentGenerator: (bool pc, bool isPartOfReportPackage, ReportTemplateModelView[] templates) => new ControlIntentReportFixedDocument(pc, isPartOfReportPackage, templates)
        );

        /// <summary>
        /// Integration Report.
        /// </summary>
        [I18NName(9366), I18NInformation(13513)]
        [ValidProductTypes(ProductTypes = new ProductType[] { ProductType.QSX, ProductType.LP, ProductType.L_HUB, ProductType.QS })]
        [Channel(ChannelTypes.ClientServer | ChannelTypes.SDK)]
        public static readonly ReportType Integration = new ReportType(
          code: 21,
          uiContext: QuantumResiUIContext.IntegrationReport,
          reportFunctionType: ReportFunctionType.IntegrationReport,
          regionName: "IntegrationReportRegion",
          userOptions: TC_ReportCenterUserOptions.IntegrationReport,
          reportDocumentGenerator: (bool pc, bool isPartOfReportPackage, ReportTemplateModelView[] templates) => new IntegrationReportDocument(pc, isPartOfReportPackage, templates)
          );

        /// <summary>
        /// BACNet Report
        /// </summary>
        [I18NName(6259), I18NInformation(21505)]
        [Channel(ChannelTypes.ClientServer | ChannelTypes.SDK)]
        [ValidProductTypes(ProductTypes = new ProductType[] { ProductType.LP, ProductType.L_HUB, ProductType.QSX, ProductType.QS })]
        public static readonly ReportType BACnet = new ReportType(
            code: 22,
                   uiContext: QuantumResiUIContext.BACnetReport,
                   reportFunctionType: ReportFunctionType.BACnetReport,
                   regionName: "BACnetReportRegion",
              userOptions: TC_ReportCenterUserOptions.BACnetReport,
              reportDocumentGenerator: (bool pc, bool isPartOfReportPackage, ReportTemplateModelView[] templates) => new BACnetReportDocument(pc, isPartOfReportPackage, templates)
              );

        /// <summary>
        /// DMX Channel Report.
        /// </summary>
        [I18NName(18277), I18NInformation(18281)]
        [Channel(ChannelTypes.ClientServer | ChannelTypes.SDK)]
        [ValidProductTypes(ProductTypes = new ProductType[] { ProductType.QSX, ProductType.L_HUB })]
        public static readonly ReportType DMXChannel = new ReportType(
                   code: 23,
                   uiContext: QuantumResiUIContext.DMXChannelReport,
                   reportFunctionType: ReportFunctionType.DMXChannelReport,
                   regionName: "DMXChannelReportRegion",
              userOptions: TC_ReportCenterUserOptions.DMXChannelReport,
              reportDocumentGenerator: (bool pc, bool isPartOfReportPackage, ReportTemplateModelView[] templates) => new DMXChannelReportDocument(pc, isPartOfReportPackage, templates)
              );

        /// <summary>
        /// Device Installation and Setup Report.
        /// </summary>
        [I18NName(18681), I18NInformation(18682)]
        [Channel(ChannelTypes.ClientServer | ChannelTypes.SDK)]
        [ValidProductTypes(ProductTypes = new ProductType[] { ProductType.QSX, ProductType.QS })]
        public static readonly ReportType DeviceInstallation = new ReportType(
                  code: 24,
                  uiContext: QuantumResiUIContext.DeviceInstallationReport,
                  reportFunctionType: ReportFunctionType.DeviceInstallationReport,
                  regionName: "DeviceInstallationReportRegion",
                  userOptions: TC_ReportCenterUserOptions.DeviceInstallationReport,
                  reportDocumentGenerator: (bool pc, bool isPartOfReportPackage, ReportTemplateModelView[] templates) => new DeviceInstallationReportDocument(pc, isPartOfReportPackage, templates)
              );

        /// <summary>
        /// Load Wiring Report.
        /// </summary>
        [I18NName(21450), I18NInformation(21449)]
        [Channel(ChannelTypes.ClientServer | ChannelTypes.SDK)]
        [ValidProductTypes(ProductTypes = new ProductType[] { ProductType.QSX})]
        public static readonly ReportType LoadWiring = new ReportType(
                   code: 25,
                   uiContext: QuantumResiUIContext.LoadWiringReport,
                   reportFunctionType: ReportFunctionType.LoadWiringReport,
                   regionName: "LoadWiringReportRegion",
              userOptions: TC_ReportCenterUserOptions.LoadWiringReport,
              reportDocumentGenerator: (bool pc, bool isPartOfReportPackage, ReportTemplateModelView[] templates) => new LoadWiringReportDocument(pc, isPartOfReportPackage, templates)
                   );

        /// <summary>
        /// Pre-Startup Checklist 
        /// </summary>
        [I18NName(21600), I18NInformation(21601)]
        [Channel(ChannelTypes.ClientServer | ChannelTypes.SDK)]
        [ValidProductTypes(ProductTypes = new ProductType[] { ProductType.L_RP, ProductType.LP, ProductType.L_HUB })]
        public static readonly ReportType PreStartupChecklist = new ReportType(
                  code: 26,
                  uiContext: QuantumResiUIContext.PreStartupChecklistReport,
                  reportFunctionType: ReportFunctionType.PreStartupChecklistReport,
                  regionName: "PreStartupChecklistReportRegion",
                  userOptions: TC_ReportCenterUserOptions.PreStartupCheckListReport,
              reportDocumentGenerator: (bool pc, bool isPartOfReportPackage, ReportTemplateModelView[] templates) => new PreStartupChecklistReportDocument(pc, isPartOfReportPackage, templates)
              );

        /// <summary>
        /// Spec Sheets Cover.
        /// </summary>
        [I18NName(29341), I18NInformation(29359)]
        [Channel(ChannelTypes.ClientServer | ChannelTypes.SDK | ChannelTypes.Specifier)]
        [ValidProductTypes(ProductTypes = new ProductType[] { ProductType.L_RP, ProductType.LP })]
        public static readonly ReportType SpecSheetsCover = new ReportType(
            code: 27,
            uiContext: QuantumResiUIContext.SpecSheetsCover,
            reportFunctionType: ReportFunctionType.SpecSheetsCoverReport,
            regionName: "SpecSheetsCoverReportRegion",
            userOptions: TC_ReportCenterUserOptions.SpecSheets,
            reportDocumentGenerator: (bool pc, bool isPartOfReportPackage, ReportTemplateModelView[] templates) => new SpecSheetsCoverReportDocument(pc, isPartOfReportPackage, templates)
		);

        /// <summary>
        /// Devices Report.
        /// </summary>
        [I18NName(20287), I18NInformation(31578)]
        [Channel(ChannelTypes.ClientServer | ChannelTypes.SDK | ChannelTypes.Specifier)]
        [ValidProductTypes(ProductTypes = new ProductType[] { ProductType.L_HUB, ProductType.LP })]
        public static readonly ReportType DevicesReport = new ReportType(
                  code: 28,
                  uiContext: QuantumResiUIContext.DevicesReport,
                  reportFunctionType: ReportFunctionType.DevicesReport,
                  regionName: "DevicesReportRegion",
                  userOptions: TC_ReportCenterUserOptions.DevicesReport,
                  reportDocumentGenerator: (bool pc, bool isPartOfReportPackage, ReportTemplateModelView[] templates) => new DevicesReportDocumnet(pc, isPartOfReportPackage, templates)
              );

        /// <summary>
        /// Report Package.
        /// </summary>
        [I18NName(12325), I18NInformation(15021)]
        [Channel(ChannelTypes.ClientServer | ChannelTypes.SDK | ChannelTypes.Specifier)]
        public static readonly ReportType ReportPackage = new ReportType(
                  code: 29,
                  uiContext: QuantumResiUIContext.ReportPackage,
                  reportFunctionType: ReportFunctionType.ReportPackage,
                  regionName: "ReportPackageRegion",
                  userOptions: TC_ReportCenterUserOptions.ReportPackage,
                  reportDocumentGenerator: (bool pc, bool isPartOfReportPackage, ReportTemplateModelView[] templates) => new ReportPackageReportDocument(pc, isPartOfReportPackage, templates)
            );

        /// <summary>
        /// Home Owner Edits Report.
        /// </summary>
        [I18NName(34091), I18NInformation(33219)]
        [Channel(ChannelTypes.ClientServer | ChannelTypes.SDK)]
        public static readonly ReportType HomeOwnerEdits = new ReportType(
                  code: 30,
                  uiContext: QuantumResiUIContext.HomeOwnerEditReport,
                  reportFunctionType: ReportFunctionType.Unknown,
                  regionName: "StandaloneReportRegion",
                  isStandalone: true,
                  reportDocumentGenerator: (bool pc, bool isPartOfReportPackage, ReportTemplateModelView[] templates) => new HomeOwnerEditReportDocument(false, isPartOfReportPackage, templates)
                  );

        /// <summary>
        /// Vacation Mode Events Report.
        /// </summary>
        [I18NName(17454), I18NInformation(17450)]
        [Channel(ChannelTypes.ClientServer | ChannelTypes.SDK)]
        public static readonly ReportType VacationModeTimeClockEvents = new ReportType(
                  code: 31,
                  uiContext: QuantumResiUIContext.VacationModeTimeClockEventsReport,
                  reportFunctionType: ReportFunctionType.VacationModeTimeClockEventsReport,
                  regionName: "VacationModeEventStandaloneReportRegion",
                  isStandalone: true,
                  reportDocumentGenerator: (bool pc, bool isPartOfReportPackage, ReportTemplateModelView[] templates) => new VacationModeTimeClockEventsReportDocument(false, isPartOfReportPackage, templates)
                  );

        /// <summary>
        /// Engraving and BOM Combined Report.
        /// </summary>
        [ValidProductTypes(ProductTypes = new ProductType[] { ProductType.QSX, ProductType.QS })]
        [Channel(ChannelTypes.ClientServer | ChannelTypes.SDK)]
        public static readonly ReportType EngravingBomCombined = new ReportType(
          code: 32,
          uiContext: QuantumResiUIContext.EngravingManagerWizard,
          reportFunctionType: ReportFunctionType.EngravingBOMReportCombined,
          regionName: "EngravingBOMReportRegion",
          isStandalone: true,
          reportDocumentGenerator: (bool pc, bool isPartOfReportPackage, ReportTemplateModelView[] templates) => new Belridor.Gulliver.QuantumResi.Reports.EngravingBOM.EngravingBOMReport.EngravingBomCombinedReportDocument(pc, isPartOfReportPackage, false, templates) 
		);

        
        /// <summary>
        /// Engraving and BOM Combined Report (standard).
        /// </summary>
        [ValidProductTypes(ProductTypes = new ProductType[] { ProductType.QSX, ProductType.QS })]
        public static readonly ReportType EngravingBomCombinedStandard = new ReportType(
          code: 34,
          uiContext: QuantumResiUIContext.EngravingManagerWizard,
          reportFunctionType: ReportFunctionType.EngravingStandardBOMReportCombined,
          regionName: "EngravingBOMReportRegion",
          isStandalone: true,
          reportDocumentGenerator: (bool pc, bool isPartOfReportPackage, ReportTemplateModelView[] templates) => new Belridor.Gulliver.QuantumResi.Reports.EngravingBOM.EngravingBOMReport.EngravingBomCombinedReportDocument(pc, isPartOfReportPackage, true, templates)
          );

        /// <summary>
        /// Engraving BOM Report.
        /// </summary>
        [I18NName(19115), I18NInformation(19115)]
        [Channel(ChannelTypes.ClientServer | ChannelTypes.SDK)]
        public static readonly ReportType EngravingBOM = new ReportType(
         code: 33,
         uiContext: QuantumResiUIContext.EngravingManagerWizard,
         reportFunctionType: ReportFunctionType.EngravingBOMReport,
         regionName: "EngravingBOMReportRegion",
         isStandalone: true,
         reportDocumentGenerator: (bool pc, bool isPartOfReportPackage, ReportTemplateModelView[] templates) => new EngravingBOMReportFixedDocument(pc, isPartOfReportPackage, templates)
);

        /// <summary>
        /// Engraving Report (standard).
        /// </summary>
        [I18NName(805), I18NInformation(13286)]
        [Channel(ChannelTypes.ClientServer | ChannelTypes.SDK)]
        public static readonly ReportType EngravingStandard = new ReportType(
         code: 35,
         uiContext: QuantumResiUIContext.EngravingReport,
         reportFunctionType: ReportFunctionType.EngravingStandard,
         regionName: "EngravingReportRegion",
         isStandalone: true,
            reportDocumentGenerator: (bool pc, bool isPartOfReportPackage, ReportTemplateModelView[] templates) => {
                // Same selection as the Engraving generator. EngravingStandard differs from
                // Engraving only in its code 35, its EngravingStandard function type, being
                // standalone with no user options, and carrying no ApplicableProjectType
                // attribute.
                var isConsolidatedFlowEnabled = (bool)PreferenceManager.Instance.GetPreference(PreferenceInfoType.IsConsolidatedFlowEnabled, PreferenceTypes.General).PreferenceValue;
                // Preference on gives the consolidated flow document, built with the same
                // cover-page, package and template arguments as the fixed one.
                if (isConsolidatedFlowEnabled)
                    return new ConsolidatedEngravingReportFlowDocument(pc, isPartOfReportPackage, templates);
                // Fallback when the preference is off, identical to the Engraving value's
                // fallback.
                return new EngravingReportFixedDocument(pc, isPartOfReportPackage, templates);
            }
              );

        /// <summary>
        /// Engraving BOM Report (standard).
        /// </summary>
        [I18NName(19115), I18NInformation(19115)]
        [Channel(ChannelTypes.ClientServer | ChannelTypes.SDK)]
        public static readonly ReportType EngravingBOMStandard = new ReportType(
         code: 36,
         uiContext: QuantumResiUIContext.EngravingManagerWizard,
         reportFunctionType: ReportFunctionType.EngravingBOMReportStandard,
         regionName: "EngravingBOMReportRegion",
         isStandalone: true,
         reportDocumentGenerator: (bool pc, bool isPartOfReportPackage, ReportTemplateModelView[] templates) => new EngravingBOMReportFixedDocument(pc, isPartOfReportPackage, templates)
             );
        #endregion

    }
    #endregion
}

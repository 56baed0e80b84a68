/*
 * Defines the fixed set of programming tasks as instances of a type-safe enum. Each static field
 * pairs an ActionCode with a header string and the side panel to show, and the attributes on the
 * field carry the localization key, the allowed product types, the feature switch and the
 * live-edit restriction. GetAllProgramActions returns the whole set, and IsValidForCurrentProduct
 * decides for each instance whether the current product offers it. Header strings are resolved
 * through VisualIdManager once, when the class is first initialized, so that manager must work
 * before any member here is touched.
 */
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.QuantumResi.Common;
using System.Collections.Generic;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Sealed with a private constructor, so the static fields below are the only instances that
    /// can exist.
    /// </summary>
    public sealed class ProgramAction : SelectorAction
    {
        /// <summary>
        /// Values become the base Code as an int and ProgramActionCode casts them back, so each
        /// must stay unique. They run from 1 to 24 with no gaps, and the fields below are not
        /// declared in this order.
        /// </summary>
        public enum ActionCode
        {
            ProgramDevice = 1,
            ProgramTimeclocks = 2,
            ProgramOccupancy = 3,
            ProgramThermostat = 4,
            DefineSharedScene = 5,
            DefineSequences = 6,
            DefineShadePresets = 7,
            DefineAreaScenes = 8,
            NaturalShow = 9,
            LoadShed = 10,
            DefineVacationMode = 11,
            DefineSecurityMode = 12,
            ProgramDaylightingSensors = 13,
            ProgramShadowSensors = 14,
            DefineVariable = 15,
            ProgramHyperion = 16,
            ProgramGPD = 17,
            ProgramCloudIntegration = 18,
            NaturalLightOptimization = 19,
            ProgramDaliTimeClocks = 20,
            PresenceDetection = 21,
            ProgramWeather = 22,
            ProgramDoor = 23,
            CuratedContentLibrary = 24
        }

        /// <summary>
        /// The constructor header is one of two group strings, ProgramDevice or DefineScene, that
        /// many tasks share. The task's own key is on I18NInformation, and here that key is
        /// Program. A field with no ValidProductTypes or FeatureFlagType attribute, like this one,
        /// has no product or switch restriction declared in this file.
        /// </summary>
        [I18NInformation(I18NStringKey.Program)]
        public static readonly ProgramAction ProgramDevices =
            new ProgramAction(ActionCode.ProgramDevice, VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.ProgramDevice), ShowPanel.Left);

        [I18NInformation(I18NStringKey.ProgramTimeclocks)]
        public static readonly ProgramAction ProgramTimeclocks =
            new ProgramAction(ActionCode.ProgramTimeclocks, VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.ProgramDevice), ShowPanel.Left);

        [I18NInformation(I18NStringKey.ProgramOccupancy)]
        public static readonly ProgramAction ProgramOccupancy =
            new ProgramAction(ActionCode.ProgramOccupancy, VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.ProgramDevice), ShowPanel.Left);

        /// <summary>
        /// This is one of four tasks marked NotSupportedInTemplateSystemEditLive, along with
        /// DefineVariable, PresenceDetection and ProgramDoor. IsSupportedInTemplateSystemEditLive
        /// is always false for these four.
        /// </summary>
        [I18NInformation(I18NStringKey.ProgramThermostat)]
        [ValidProductTypes(ProductTypes = new[] { ProductType.Quantum, ProductType.QuantumResi })]
        [NotSupportedInTemplateSystemEditLive]
        public static readonly ProgramAction ProgramThermostat =
            new ProgramAction(ActionCode.ProgramThermostat, VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.ProgramDevice), ShowPanel.Left);

        [I18NInformation(I18NStringKey.DefineSharedScene)]
        [ValidProductTypes(ProductTypes = new[] { ProductType.Quantum, ProductType.RadioRA2, ProductType.QuantumResi, ProductType.Smartbridge })]
        public static readonly ProgramAction DefineSharedScene =
            new ProgramAction(ActionCode.DefineSharedScene, VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.DefineScene), ShowPanel.Left);

        [I18NInformation(I18NStringKey.DefineSequence)]
        [ValidProductTypes(ProductTypes = new[] { ProductType.Quantum, ProductType.RadioRA2, ProductType.QuantumResi })]
        public static readonly ProgramAction DefineSequences =
            new ProgramAction(ActionCode.DefineSequences, VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.DefineScene), ShowPanel.Left);

        [I18NInformation(I18NStringKey.DefineShadePreset)]
        [ValidProductTypes(ProductTypes = new[] { ProductType.Quantum, ProductType.RadioRA2, ProductType.QuantumResi, ProductType.Smartbridge })]
        public static readonly ProgramAction DefineShadePresets =
            new ProgramAction(ActionCode.DefineShadePresets, VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.DefineScene), ShowPanel.Left);

        [I18NInformation(I18NStringKey.DefineAreaScene)]
        [ValidProductTypes(ProductTypes = new[] { ProductType.Quantum, ProductType.RadioRA2, ProductType.QuantumResi })]
        public static readonly ProgramAction DefineAreaScenes =
            new ProgramAction(ActionCode.DefineAreaScenes, VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.DefineScene), ShowPanel.Left);       

        [I18NInformation(I18NStringKey.ProgramNaturalShow)]
        [ValidProductTypes(ProductTypes = new[] { ProductType.Quantum, ProductType.RadioRA2, ProductType.QuantumResi })]
        public static readonly ProgramAction NaturalShow =
            new ProgramAction(ActionCode.NaturalShow, VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.DefineScene), ShowPanel.Left);


        /// <summary>
        /// ShowPanel.None is also used by DefineVacationMode, DefineSecurityMode, ProgramHyperion
        /// and ProgramWeather.
        /// </summary>
        [I18NInformation(I18NStringKey.DefineLoadShedding)]
        [ValidProductTypes(ProductTypes = new[] { ProductType.RadioRA2 })]
        public static readonly ProgramAction DefineLoadShed =
            new ProgramAction(ActionCode.LoadShed, VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.DefineScene), ShowPanel.None);

        /// <summary>
        /// IsValidForCurrentProduct answers for this code from IsDaliEmergencyTestSupported alone
        /// and never reaches the base check. This RadioRA2 list therefore plays no part in that
        /// property's answer.
        /// </summary>
        [I18NInformation(I18NStringKey.ProgramDaliTimeClocks)]
        [ValidProductTypes(ProductTypes = new[] { ProductType.RadioRA2 })]
        public static readonly ProgramAction ProgramDaliTimeClocks =
            new ProgramAction(ActionCode.ProgramDaliTimeClocks, VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.ProgramDevice), ShowPanel.Left);


        /// <summary>
        /// IsValidForCurrentProduct uses only IsVacationModeTimeClockSupported for this code. The
        /// Quantum and Smartbridge list does not enter that result.
        /// </summary>
        [I18NInformation(I18NStringKey.DefineVacationMode)]
        [ValidProductTypes(ProductTypes = new[] { ProductType.Quantum, ProductType.Smartbridge })]
        public static readonly ProgramAction DefineVacationMode =
          new ProgramAction(ActionCode.DefineVacationMode, VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.DefineScene), ShowPanel.None);

        [I18NInformation(I18NStringKey.DefineSecurityMode)]
        [ValidProductTypes(ProductTypes = new[] { ProductType.Quantum })]
        public static readonly ProgramAction DefineSecurityMode =
          new ProgramAction(ActionCode.DefineSecurityMode, VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.DefineScene), ShowPanel.None);

        [I18NInformation(I18NStringKey.ProgramDaylightingSensors)]
        [ValidProductTypes(ProductTypes = new[] { ProductType.RadioRA2, ProductType.QuantumResi })]
        public static readonly ProgramAction ProgramDaylightingSensors =
          new ProgramAction(ActionCode.ProgramDaylightingSensors, VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.ProgramDevice), ShowPanel.Left);

        [I18NInformation(I18NStringKey.ProgramShadowSensors)]
        [ValidProductTypes(ProductTypes = new[] { ProductType.Quantum, ProductType.RadioRA2 })]
        public static readonly ProgramAction ProgramShadowSensors =
            new ProgramAction(ActionCode.ProgramShadowSensors, VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.ProgramDevice), ShowPanel.Left);

        [I18NInformation(I18NStringKey.DefineVariables)]
        [ValidProductTypes(ProductTypes = new[] { ProductType.Quantum, ProductType.RadioRA2, ProductType.QuantumResi })]
        [NotSupportedInTemplateSystemEditLive]
        public static readonly ProgramAction DefineVariable =
            new ProgramAction(ActionCode.DefineVariable, VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.DefineScene), ShowPanel.Left);

        [I18NInformation(I18NStringKey.ProgramHyperion)]
        [ValidProductTypes(ProductTypes = new[] { ProductType.Quantum })]
        public static readonly ProgramAction ProgramHyperion =
            new ProgramAction(ActionCode.ProgramHyperion, VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.ProgramDevice), ShowPanel.None);

        [I18NInformation(I18NStringKey.ProgramGPD)]
        [ValidProductTypes(ProductTypes = new[] { ProductType.Quantum })]
        public static readonly ProgramAction ProgramGPD =
            new ProgramAction(ActionCode.ProgramGPD, VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.ProgramDevice), ShowPanel.Left);

        [I18NInformation(I18NStringKey.CloudIntegrationTile)]
        [ValidProductTypes(ProductTypes = new[] { ProductType.Quantum })]
        public static readonly ProgramAction ProgramCloudIntegration =
            new ProgramAction(ActionCode.ProgramCloudIntegration, VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.ProgramDevice), ShowPanel.Left);

        /// <summary>
        /// This is the only task with ShowPanel.Right. It has no product attribute, and
        /// IsValidForCurrentProduct asks whether the current ProductType SupportsNLO.
        /// </summary>
        [I18NInformation(I18NStringKey.NaturalLightOptimization)]
        public static readonly ProgramAction NaturalLightOptimization =
            new ProgramAction(ActionCode.NaturalLightOptimization, VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.ProgramDevice), ShowPanel.Right);

        /// <summary>
        /// This task is gated by a feature switch rather than a product list, as ProgramWeather is.
        /// CuratedContentLibrary is gated by both. FeatureFlagType and FeatureFlagTypeAttribute
        /// name the same attribute class here, because C# lets the Attribute suffix be left off.
        /// </summary>
        [I18NInformation(I18NStringKey.ProgramPresenceDetection)]
        [FeatureFlagType(FeatureFlagType.FlRd449839ShowGulliverPresenceDetection)]
        [NotSupportedInTemplateSystemEditLive]
        public static readonly ProgramAction PresenceDetection =
            new ProgramAction(ActionCode.PresenceDetection, VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.ProgramDevice), ShowPanel.Left);


        [I18NInformation(I18NStringKey.ProgramDoor)]
        [NotSupportedInTemplateSystemEditLive]
        public static readonly ProgramAction ProgramDoor =
            new ProgramAction(ActionCode.ProgramDoor, VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.ProgramDevice), ShowPanel.Left);


        [I18NInformation(I18NStringKey.ProgramWeather)]
        [FeatureFlagTypeAttribute(FeatureFlagType.EnableWeatherProgramming)]
        public static readonly ProgramAction ProgramWeather =
            new ProgramAction(ActionCode.ProgramWeather, VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.ProgramDevice), ShowPanel.None);

        /// <summary>
        /// The key here is a literal string, not an I18NStringKey member, so a typo in it is not
        /// caught at compile time.
        /// </summary>
        [I18NInformation("program.curatedContent.featureName")]
        [ValidProductTypes(ProductTypes = new[] { ProductType.Quantum, ProductType.RadioRA2, ProductType.QuantumResi })]
        [FeatureFlagTypeAttribute(FeatureFlagType.CuratedContentLibrary)]
        public static readonly ProgramAction CuratedContentLibrary =
             new ProgramAction(ActionCode.CuratedContentLibrary, VisualIdManager.GetManager()
               .GetI18NManager().GetString(I18NStringKey.DefineScene), ShowPanel.Left);

        /// <summary>
        /// The property is init-only, so it cannot change after construction. Because the
        /// constructor is private, only this class can set it.
        /// </summary>
        public ShowPanel ShowPanel { get; init; }

        /// <summary>
        /// The Left default is never used, because every field passes a panel explicitly.
        /// </summary>
        private ProgramAction(ActionCode code, string header, ShowPanel showPanel = ShowPanel.Left) : base((int)code, header)
        {
            this.ShowPanel = showPanel;
        }

        /// <summary>
        /// A new task needs a new static field here, because an ActionCode member alone creates no
        /// instance. The order and contents of the list come from TypeSafeEnum.
        /// </summary>
        public static IList<ProgramAction> GetAllProgramActions()
        {
            return TypeSafeEnum.GetValues<ProgramAction>();
        }

        /// <summary>
        /// This cast is valid for every instance, because each Code came from an ActionCode in the
        /// constructor.
        /// </summary>
        public ActionCode ProgramActionCode => (ActionCode)Code;

        /// <summary>
        /// Three codes replace the base answer with configuration checks. For example,
        /// DefineVacationMode is offered exactly when GulliverConfiguration reports vacation-mode
        /// timeclocks as supported, whatever the base would say. All other codes fall through to
        /// base.IsValidForCurrentProduct.
        /// </summary>
        public override bool IsValidForCurrentProduct =>
            ProgramActionCode switch
            {
                ActionCode.DefineVacationMode => Belridor.Gulliver.Infrastructure.Configuration.GulliverConfiguration.Instance.IsVacationModeTimeClockSupported(),
                ActionCode.ProgramDaliTimeClocks => Belridor.Gulliver.Infrastructure.Configuration.FeatureFlagValidatorForProductType.IsDaliEmergencyTestSupported(),
                ActionCode.NaturalLightOptimization => Belridor.Gulliver.Infrastructure.Configuration.GulliverConfiguration.Instance.ProductType.SupportsNLO(),
                _ => base.IsValidForCurrentProduct
            };

        /// <summary>
        /// This is true only when ApplicationViewModel reports a templated system in live edit and
        /// the attribute is absent for This. Outside live edit it is false for every task, and the
        /// attribute check does not run.
        /// </summary>
        internal bool IsSupportedInTemplateSystemEditLive() =>
            ApplicationViewModel.Instance.IsTemplatedSystemInLiveEdit && NotSupportedInTemplateSystemEditLiveAttribute.IsNotPresent(This);
    }
}

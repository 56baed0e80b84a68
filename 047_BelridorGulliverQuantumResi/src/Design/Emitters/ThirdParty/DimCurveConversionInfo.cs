/*
 * Holds the inputs and results of converting one dim curve: curve and task identifiers, matched
 * fixture ids, spectrum curve ids, an XY curve wrapper and the CCT-only and pool-back flags. Every
 * member is a plain auto-property with no checks, so unset numbers stay zero, arrays and
 * references stay null, and flags stay false. One caller fills it in and another reads it later.
 * The TaskCompletionSource lets a reader await a matched fixture id that is supplied by completing
 * that source.
 */
using System;
using System.Threading.Tasks;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.QuantumResi.Design.Emitters.ThirdParty
{
    public class DimCurveConversionInfo
    {
        public string DimCurveName { get; set; }

        /// <summary>
        /// This id property is applicable only for Lumaris fixtures.
        /// InStudio will wait for ChangeAndHPFixtureCacheManager to call back with the matched fixture Id for Lumaris fixtures acquired using API call. This needs to be updated in project for HP changes and consumed during the InStudio HP update cycle.
        /// This is the LEGACY LumarisID.
        /// </summary>
        public UInt32 ID { get; set; }
        /// <summary>
        /// This id property is applicable only for Lumaris fixtures.
        /// InStudio will wait for ChangeAndHPFixtureCacheManager to call back with the matched fixture Id for Lumaris fixtures acquired using API call. This needs to be updated in project for HP changes and consumed during the InStudio HP update cycle.
        /// This is the LEGACY LumarisID.
        /// </summary>
        public TaskCompletionSource<UInt32> LumarisMatchedFixtureIdAsyncWrapper { get; set; }

        /// <summary>
        /// Separate from ID; nothing in this class ties the two together.
        /// </summary>
        public UInt32 TaskID { get; set; }
        public UInt32 FixtureFamilyId { get; set; }
        /// <summary>
        /// A single matched id; MatchedFixtureIdCollection below is set independently and may be
        /// null while this holds a value.
        /// </summary>
        public UInt32 MatchedFixtureId { get; set; }
        /// <summary>
        /// This property has a value only when CCTOnlyDimming is enabled.
        /// </summary>
        public UInt32 XYDimCurveIdForCCTOnly { get; set; }
        public UInt32[] MatchedFixtureIdCollection { get; set; }
        /// <summary>
        /// Main and secondary spectrum curve ids are stored side by side. The class does not check
        /// that they differ or that either is non-zero.
        /// </summary>
        public UInt32 MainSpectrumCurve { get; set; }
        public UInt32 SecondarySpectrumCurve { get; set; }
        public RealisticControlsXYCurveWrapper XYCurveWrapper { get; set; }

        /// <summary>
        /// The class does not enforce the summaries above. XYDimCurveIdForCCTOnly and
        /// SourceDimCurveIdCollectionForCCTOnly are expected to hold values only while this is
        /// true.
        /// </summary>
        public bool CCTOnlyDimming { get; set; }

        /// <summary>
        /// Stored alongside SpectrumCurveOption; the class applies neither.
        /// </summary>
        public bool OverridePoolBackTo2700 { get; set; }
        public ToneSettingsPregeneratedDimCurveGeneration SpectrumCurveOption { get; set; }

        /// <summary>
        /// This property has a value only when CCTOnlyDimming is enabled.
        /// </summary>
        public UInt32[] SourceDimCurveIdCollectionForCCTOnly { get; set; }

        // Done to support vibrancy programming in legacy LumarisII fixture
        public FixtureType FixtureType { get; set; }
    }
}

/*
 * Builds the fixture schedule screen by attaching child view composers to named tab regions,
 * choosing them by the configured product type. The first if-else chain picks at most one of three
 * product groups for the custom, LED, ecosystem-embedded, white-tuning and related tabs. A second,
 * independent check picks the user-defined tab variant and decides whether LSI and Limelight tabs
 * are added. Most region names match keys in the view model's tab-order map. Products outside
 * every group still get the user-defined, BelridorLights and SmartLights tabs.
 */
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using DispatcherPriority = System.Windows.Threading.DispatcherPriority;

namespace Belridor.Gulliver.QuantumResi.Design;

public class FixtureScheduleViewComposer : CompositeViewComposer<FixtureScheduleView>
{
	public FixtureScheduleViewComposer(FixtureScheduleViewModel fixtureScheduleViewModel, ViewComposer<UserDefinedFixtureScheduleViewModel, UserDefinedFixtureScheduleView> customFixtureScheduleViewComposer, ViewComposer<UserDefinedFixtureScheduleViewModel, StandaloneQSUserDefinedFixtureScheduleView> standaloneQSCustomFixtureScheduleViewComposer, ViewComposer<LedFixtureScheduleViewModel, LedFixtureScheduleView> ledFixtureScheduleViewComposer, ViewComposer<BelridorFixturesScheduleViewModel, BelridorFixturesScheduleView> belridorFixtureScheduleViewComposer, ViewComposer<EcosystemEmbeddedFixtureScheduleViewModel, EcosystemEmbeddedFixtureScheduleView> ecosystemEmbeddedFixtureScheduleViewComposer, ViewComposer<UserDefinedFixtureScheduleViewModel, UserDefinedFixtureScheduleView> userDefinedFixtureScheduleViewComposer, ViewComposer<UserDefinedFixtureScheduleViewModel, StandaloneQSUserDefinedFixtureScheduleView> standAloneQSUserDefinedFixtureScheduleViewComposer, WhiteTuningFixtureScheduleViewComposer whiteTuningFixtureScheduleViewComposer, ViewComposer<LSIFixtureScheduleViewModel, LSIFixtureScheduleView> lsiFixtureScheduleViewComposer, ViewComposer<LimelightFixtureScheduleViewModel, LimelightFixtureScheduleView> limelightFixtureScheduleViewComposer, ViewComposer<BelridorLightsFixtureScheduleViewModel, BelridorLightsFixtureScheduleView> belridorLightsFixtureScheduleViewComposer, ViewComposer<LegacyKNETFixtureScheduleViewModel, LegacyKNETFixtureScheduleView> LegacyKNETFixtureScheduleViewComposer, ViewComposer<SmartLightsFixtureScheduleViewModel, BelridorLightsFixtureScheduleView> smartLightsFixtureScheduleViewComposer)
		: base(fixtureScheduleViewModel)
	{
		// Read once from the global configuration. The branches below are tested in order, so a
		// Myroom product never reaches the later checks of this chain even if it would satisfy
		// them.
		ProductType productType = GulliverConfiguration.Instance.ProductType;
		if (productType == ProductType.MyRoom)
		{
			// Myroom uses the standalone QS variant for the custom tab and gets the widest set of
			// tabs: LED, Belridor fixtures, ecosystem-embedded, white tuning and legacy KNET.
			AddViewComposerToRegion("CustomFixtureScheduleRegion", standaloneQSCustomFixtureScheduleViewComposer);
			AddViewComposerToRegion("LedFixtureScheduleRegion", ledFixtureScheduleViewComposer);
			AddViewComposerToRegion("BelridorFixturesScheduleRegion", belridorFixtureScheduleViewComposer);
			AddViewComposerToRegion("EcosystemEmbeddedFixtureScheduleRegion", ecosystemEmbeddedFixtureScheduleViewComposer);
			AddViewComposerToRegion("WhiteTuningMainFixtureScheduleRegion", whiteTuningFixtureScheduleViewComposer);
			AddViewComposerToRegion("LegacyKNETFixtureScheduleRegion", LegacyKNETFixtureScheduleViewComposer);
		}
		else if (productType.IsQuantumResiProduct())
		{
			// QuantumResi products use the plain custom variant and get LED and ecosystem-embedded
			// tabs, but no white-tuning tab.
			AddViewComposerToRegion("CustomFixtureScheduleRegion", customFixtureScheduleViewComposer);
			AddViewComposerToRegion("LedFixtureScheduleRegion", ledFixtureScheduleViewComposer);
			AddViewComposerToRegion("EcosystemEmbeddedFixtureScheduleRegion", ecosystemEmbeddedFixtureScheduleViewComposer);
		}
		else if (productType.IsQuantumOrMyRoomProduct())
		{
			// Reached only by Quantum or MyRoom products that are neither Myroom nor QuantumResi.
			// They get the standalone QS custom tab and the white-tuning tab.
			AddViewComposerToRegion("CustomFixtureScheduleRegion", standaloneQSCustomFixtureScheduleViewComposer);
			AddViewComposerToRegion("WhiteTuningMainFixtureScheduleRegion", whiteTuningFixtureScheduleViewComposer);
		}
		// Separate from the chain above, so a product can get tabs from both. For example, Myroom
		// gets six regions above and, if it passes this check, these three as well.
		if (productType.IsQuantumOrStandAloneOrMyRoomProduct())
		{
			AddViewComposerToRegion("UserDefinedFixtureScheduleRegion", standAloneQSUserDefinedFixtureScheduleViewComposer);
			AddViewComposerToRegion("LSIFixtureScheduleRegion", lsiFixtureScheduleViewComposer);
			AddViewComposerToRegion("LimelightFixtureScheduleRegion", limelightFixtureScheduleViewComposer);
		}
		else
		{
			// Every other product gets the standard user-defined variant and no LSI or Limelight
			// tab.
			AddViewComposerToRegion("UserDefinedFixtureScheduleRegion", userDefinedFixtureScheduleViewComposer);
		}
		// Added for every product type.
		AddViewComposerToRegion("BelridorLightsFixtureScheduleRegion", belridorLightsFixtureScheduleViewComposer);
		AddViewComposerToRegion("SmartLightsFixtureScheduleRegion", smartLightsFixtureScheduleViewComposer);
	}
}

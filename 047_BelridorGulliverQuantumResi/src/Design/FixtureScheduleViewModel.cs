/*
 * Backs the fixture schedule screen: it reports which fixture tabs to show, supplies the order of
 * those tabs, tracks the fixture selected elsewhere in the application and reflects whether the
 * internet is reachable. Selections arrive through ObjectSelectedEvent and are stored in
 * SelectedFixtureGroup, whose change notification is raised at render priority. The opened and
 * closed commands add and remove the internet-status handler, so IsConnectedToInternet updates
 * only while the screen is open. Tab orders are computed on the first request and then cached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CommonServices.Helpers;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Design;

public class FixtureScheduleViewModel : ViewModelBase
{
	/// <summary>
	/// Cache built on the first call to GetTabRegionToTabOrderMap and reused after that; null means
	/// it has not been built yet.
	/// </summary>
	private Dictionary<string, int> tabRegionToOrderMap;

	public Fixture selectedFixtureGroup;

	public ICommand FixtureScheduleViewClosedCommand { get; private set; }

	public ICommand FixtureScheduleViewOpenedCommand { get; private set; }

	/// <summary>
	/// Each of these flags is false here; subclasses override them to show their tabs.
	/// </summary>
	public virtual bool IsLEDFixtureSupported => false;

	public virtual bool IsBelridorFixtureSupported => false;

	public virtual bool IsFixtureTabVisible => false;

	public virtual bool IsEcosystemEmbeddedFixtureSupported => false;

	public virtual bool IsWhiteTuningFixtureSupported => false;

	public virtual bool IsLSIFixtureSupported => false;

	public virtual bool IsLimelightFixtureSupported => false;

	public bool IsOblaniaFixtureSupported
	{
		get
		{
			// Returns true at once if any available load type supports a smart lamp or is a Oblania
			// LED strip. Otherwise the wider Oblania linear-or-smart-lamp check runs only when the
			// OBLANIAWhiteTune flag check passes. Load types are queried again on every read.
			if (!ApplicationViewModel.Instance.GetLoadTypesWithDisplayString().Any((KeyValuePair<string, LoadType> pair) => pair.Value.SupportsSmartLamp() || pair.Value == LoadType.OblaniaLEDStrip))
			{
				if (FeatureFlagType.OBLANIAWhiteTune.GetFeatureFlagValue() != "")
				{
					return ApplicationViewModel.Instance.GetLoadTypesWithDisplayString().Any((KeyValuePair<string, LoadType> pair) => pair.Value.IsOblaniaLinearOrSmartLamp());
				}
				return false;
			}
			return true;
		}
	}

	public bool IsSmartLightsFixtureTabSupported
	{
		get
		{
			// Hidden whenever DimmingGEN3 is enabled; otherwise shown if any load type is Lumaris
			// or multi-channel white tune.
			if (!FeatureFlagType.DimmingGEN3.IsFeatureFlagEnabled())
			{
				return ApplicationViewModel.Instance.GetLoadTypesWithDisplayString().Any((KeyValuePair<string, LoadType> pair) => pair.Value.IsLumarisOrMultiChannelWhiteTune());
			}
			return false;
		}
	}

	public virtual bool IsLegacyKNETFixtureSupported => ApplicationViewModel.Instance.GetLoadTypesWithDisplayString().Any((KeyValuePair<string, LoadType> pair) => pair.Value.IsLegacyKNET());

	public Fixture SelectedFixtureGroup
	{
		get
		{
			return selectedFixtureGroup;
		}
		set
		{
			// Compares references, so assigning the fixture that is already selected raises
			// nothing. That is why OnFixtureSelected raises the event itself when the same fixture
			// is selected again.
			if (selectedFixtureGroup != value)
			{
				selectedFixtureGroup = value;
				RaisePropertyChangedEventAsync("SelectedFixtureGroup", DispatcherPriority.Render);
			}
		}
	}

	/// <summary>
	/// Exposed as a delegate, so the consumer gets the map only when it invokes it, and the cache
	/// is built at that point.
	/// </summary>
	public Func<Dictionary<string, int>> GetTabRegionToOrderMap => GetTabRegionToTabOrderMap;

	public bool IsConnectedToInternet => RemoteServiceUtilities.IsconnectedToInternet;

	protected override void ConfigureEventSubscriptions()
	{
		base.ConfigureEventSubscriptions();
		SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(delegate(UIEventArgs args)
		{
			// Only selections in the application context count. Shade fixtures are ignored even
			// though they arrive through the same event.
			if (args.UIContext == UIContext.Application && !(args.Data is ShadeFixture))
			{
				OnFixtureSelected(args);
			}
		});
	}

	protected override void ConfigureCommands()
	{
		base.ConfigureCommands();
		FixtureScheduleViewClosedCommand = new DelegateCommand<object>(FixtureScheduleViewClosed);
		FixtureScheduleViewOpenedCommand = new DelegateCommand<object>(FixtureScheduleViewOpened);
	}

	private void FixtureScheduleViewClosed(object parameter)
	{
		// Re-sorts the project fixtures, tells the floor plan the schedule closed, then detaches
		// the internet-status handler so it does not stay attached after the view closes.
		ProjectModelView.GetInstance.SortFixtures();
		UICommunicationEventArgs arguments = new UICommunicationEventArgs(QuantumResiUIContext.FloorPlan, (UICommunicationType)QuantumResiUICommunicationType.FixtureScheduleViewClosed);
		EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(arguments);
		RemoteServiceUtilities.OnInternetStatusChanged -= OnInternetStatusChanged;
	}

	private void FixtureScheduleViewOpened(object parameter)
	{
		// Removing the handler before adding it keeps only one handler attached if the view opens
		// twice without closing in between.
		RemoteServiceUtilities.OnInternetStatusChanged -= OnInternetStatusChanged;
		RemoteServiceUtilities.OnInternetStatusChanged += OnInternetStatusChanged;
	}

	private void OnFixtureSelected(UIEventArgs args)
	{
		if (args.Data != null && args.Data is Fixture)
		{
			Fixture fixture = (Fixture)args.Data;
			// Captured before the assignment because the setter changes the field. Without it,
			// selecting the same fixture again would send no notification and the view would not
			// refresh.
			bool isAlreadySelected = fixture == selectedFixtureGroup;
			SelectedFixtureGroup = fixture;
			if (isAlreadySelected)
			{
				RaisePropertyChangedEventAsync("SelectedFixtureGroup", DispatcherPriority.Render);
			}
		}
		if (args.Data != null && args.Data is FixtureGroup)
		{
			FixtureGroup fixtureGroup = (FixtureGroup)args.Data;
			// Selecting a group shows its first assigned fixture, so this assumes the group has at
			// least one; indexing an empty collection throws. The explicit raise covers the case
			// where that fixture was already selected.
			SelectedFixtureGroup = fixtureGroup.ObservableAssignedFixtures[0];
			RaisePropertyChangedEventAsync("SelectedFixtureGroup", DispatcherPriority.Render);
		}
	}

	private Dictionary<string, int> GetTabRegionToTabOrderMap()
	{
		// The channel is read on every call but used only when the cache is built, so later
		// channel changes do not reorder the tabs.
		bool isOnlyLSIChannel = UserManager.Instance.GetCurrentUser().ChannelTypes.IsOnlyLSIChannel();
		if (this.tabRegionToOrderMap == null)
		{
			this.tabRegionToOrderMap = new Dictionary<string, int>();
			this.tabRegionToOrderMap["CustomFixtureScheduleRegion"] = GetTabOrder("CustomFixtureScheduleRegion", isOnlyLSIChannel);
			this.tabRegionToOrderMap["LedFixtureScheduleRegion"] = GetTabOrder("LedFixtureScheduleRegion", isOnlyLSIChannel);
			this.tabRegionToOrderMap["WhiteTuningMainFixtureScheduleRegion"] = GetTabOrder("WhiteTuningMainFixtureScheduleRegion", isOnlyLSIChannel);
			this.tabRegionToOrderMap["EcosystemEmbeddedFixtureScheduleRegion"] = GetTabOrder("EcosystemEmbeddedFixtureScheduleRegion", isOnlyLSIChannel);
			this.tabRegionToOrderMap["LSIFixtureScheduleRegion"] = GetTabOrder("LSIFixtureScheduleRegion", isOnlyLSIChannel);
			this.tabRegionToOrderMap["BelridorFixturesScheduleRegion"] = GetTabOrder("BelridorFixturesScheduleRegion", isOnlyLSIChannel);
			this.tabRegionToOrderMap["LimelightFixtureScheduleRegion"] = GetTabOrder("LimelightFixtureScheduleRegion", isOnlyLSIChannel);
			this.tabRegionToOrderMap["BelridorLightsFixtureScheduleRegion"] = GetTabOrder("BelridorLightsFixtureScheduleRegion", isOnlyLSIChannel);
			this.tabRegionToOrderMap["LegacyKNETFixtureScheduleRegion"] = GetTabOrder("LegacyKNETFixtureScheduleRegion", isOnlyLSIChannel);
			this.tabRegionToOrderMap["SmartLightsFixtureScheduleRegion"] = GetTabOrder("SmartLightsFixtureScheduleRegion", isOnlyLSIChannel);
		}
		return this.tabRegionToOrderMap;
	}

	private int GetTabOrder(string regionName, bool isLSIChannel)
	{
		// Region names not listed keep order 0. Example: for an LSI-only user,
		// LSIFixtureScheduleRegion gets 0, CustomFixtureScheduleRegion 1 and
		// WhiteTuningMainFixtureScheduleRegion 2. For other users Custom gets 0, White Tuning 1
		// and LSI moves to 8.
		int tabOrder = 0;
		switch (regionName)
		{
		case "CustomFixtureScheduleRegion":
			tabOrder = (isLSIChannel ? 1 : 0);
			break;
		case "LedFixtureScheduleRegion":
			tabOrder = (isLSIChannel ? 7 : 6);
			break;
		case "WhiteTuningMainFixtureScheduleRegion":
			tabOrder = ((!isLSIChannel) ? 1 : 2);
			break;
		case "EcosystemEmbeddedFixtureScheduleRegion":
			tabOrder = ((!isLSIChannel) ? 7 : 8);
			break;
		case "LSIFixtureScheduleRegion":
			tabOrder = ((!isLSIChannel) ? 8 : 0);
			break;
		case "BelridorLightsFixtureScheduleRegion":
			tabOrder = ((!isLSIChannel) ? 2 : 3);
			break;
		case "LegacyKNETFixtureScheduleRegion":
			tabOrder = ((!isLSIChannel) ? 3 : 4);
			break;
		case "SmartLightsFixtureScheduleRegion":
			tabOrder = ((!isLSIChannel) ? 4 : 5);
			break;
		case "LimelightFixtureScheduleRegion":
			tabOrder = ((!isLSIChannel) ? 5 : 6);
			break;
		// Gets position 9 for both kinds of channel.
		case "BelridorFixturesScheduleRegion":
			tabOrder = 9;
			break;
		}
		return tabOrder;
	}

	private void OnInternetStatusChanged(object sender, bool isconnected)
	{
		// Only raises the change notification; the property reads the current status itself, so
		// the isconnected argument is not needed.
		OnPropertyChanged("IsConnectedToInternet");
	}
}

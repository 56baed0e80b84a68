/*
 * View model behind the area search box: it owns the AreaSearchProvider that runs queries, offers
 * the search scopes for the ComboBox, and turns a picked result into a selection event. Initialize
 * creates the provider, and ConfigureCommands wires SelectAreaCommand to SelectArea. When an area
 * is picked, SelectArea builds a list of matching graphical areas. It then publishes that list
 * through the EventMessenger as an AreaSelectedFromAreaSearchBox message for the floor plan
 * context.
 */
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.QuantumResi.FloorPlan;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.FloorPlan;

/// <summary>
/// This ViewModel is used for search text box
/// </summary>
public class AreaSearchBoxViewModel : ViewModelBase
{
	/// <inheritdoc />
	public override void Initialize()
	{
		base.Initialize();
		// Setting the property raises a change notice, so the ComboBox binding to
		// AreaSearchProvider.SelectedScopeLevel moves to the new provider.
		AreaSearchProvider = new AreaSearchProvider();
	}
	/// <inheritdoc />
	protected override void ConfigureCommands()
	{
		base.ConfigureCommands();
		SelectAreaCommand = new DelegateCommand<object>(SelectArea);
	}

	private void SelectArea(object parameter)
	{
		// this code is temporarily added under the feature flag to resolve an unfound error in the flag branch which will be removed when the flag branch is removed.
		if (FeatureFlagType.ConfigureCanvasSearchAdvancedFeatures.IsFeatureFlagEnabled())
		{
			if (parameter != null)
			{
				GraphicalArea selectedGraphArea = parameter as GraphicalArea;

				// Need to change floors before finding and selecting the area being sought to
				FloorPlanViewCommonData.Instance.SelectedFloor = selectedGraphArea.DefaultParentFloor;

				// Collects every graphical object tied to the picked area's domain object and
				// keeps only the areas, so the published list can hold more than the one item
				// picked.
				var matchingAreas = selectedGraphArea.AssociatedDomainObject.GetAssociatedGraphicalObjects();

				var matches = matchingAreas.OfType<GraphicalArea>().ToList();

				// now, we need to find the GraphicalArea that is in the search query and highlight it on the canvas and the area browser
				UICommunicationEventArgs args = new UICommunicationEventArgs(QuantumResiUIContext.FloorPlan, QuantumResiUICommunicationType.AreaSelectedFromAreaSearchBox, matches);
				EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(args);
			}
		}
		else
		{
			GraphicalSheet floor = FloorPlanViewCommonData.Instance.SelectedFloor;
			// the old, pre-canvas search feature behavior
			if (parameter != null)
			{
				// Compares names exactly and case-sensitively, so every area on the selected floor
				// that shares the picked name is published, not just the picked one.
				List<GraphicalArea> matches = floor.GetGraphicalDomainObjects().OfType<GraphicalArea>().Where(area => area.Name == (parameter as GraphicalArea).Name).ToList();
				UICommunicationEventArgs args = new UICommunicationEventArgs(QuantumResiUIContext.FloorPlan, QuantumResiUICommunicationType.AreaSelectedFromAreaSearchBox, matches);
				EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(args);
			}
		}
	}

	private AreaSearchProvider areaSearchProvider;
	/// <summary>
	/// provides the search mechansim that the search box control uses.
	/// </summary>
	public AreaSearchProvider AreaSearchProvider
	{
		get => areaSearchProvider;
		set
		{
			areaSearchProvider = value;
			OnPropertyChanged(nameof(AreaSearchProvider));
		}
	}

	/// <summary>
	/// The list of different levels of searchable scopes for areas
	/// </summary>
	public List<CanvasViewSearchScopeOptions> ScopeLevelOptions 
	{ 
		get 
		{
			// Without canvas advanced features only two scopes are offered, with
			// PresentlyOpenCanvases first, which matches the provider's default scope.
			if (!GulliverConfiguration.Instance.ProductType.DoesSupportCanvasAdvanceFeatures())
			{
				return
				[
					CanvasViewSearchScopeOptions.PresentlyOpenCanvases,
					CanvasViewSearchScopeOptions.CurrentFloor,
				];
			}
			else
			{
				// Lists every value of the enum in declaration order.
				return Enum.GetValues(typeof(CanvasViewSearchScopeOptions)).OfType<CanvasViewSearchScopeOptions>().ToList();
			}
			
		} 
	}

	/// <summary>
	/// Gets the AreaSelected Command
	/// </summary>
	public ICommand SelectAreaCommand { get; private set; }

	/// <summary>
	/// Gets or sets the AreaSearchQuery
	/// </summary>
	public string AreaSearchQuery { get; set; }
}

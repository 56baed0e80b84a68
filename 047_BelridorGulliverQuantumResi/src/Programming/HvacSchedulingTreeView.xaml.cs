/*
 * Hosts the HVAC zone list and the zone property tabs, keeps the selected zone scrolled into view,
 * and moves the tab selection when the zone type changes. The constructor stores the UI context in
 * the control's resources and merges in the device resource dictionary before the markup loads.
 * Once an HvacSchedulingTreeViewModel is attached as data context, a change to its
 * SelectedHvacZoneType moves the tabs from the Sensor tab to the Area tab.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.Programming
{
	/// <summary>
	/// Represents all of the information for configuring HVAC.
	/// </summary>
	public partial class HvacSchedulingTreeView : UserControl, IView, IUIContextAware
	{
		/// <summary>
		/// Tag value of the tab that takes over from the Sensor tab when the zone type changes.
		/// </summary>
		private const HVACProgrammingAssociatedProperty defaultHVACProgrammingAssociatedProperty = HVACProgrammingAssociatedProperty.Area;

		/// <summary>
		/// Null whenever the data context is missing or of another type.
		/// </summary>
		private HvacSchedulingTreeViewModel ViewModel => DataContext as HvacSchedulingTreeViewModel;

		/// <summary>
		/// Initializes a new instance of the <see cref="HvacSchedulingTreeView"/> class.
		/// </summary>
		public HvacSchedulingTreeView(UIContext uiContext)
		{
			// Set before InitializeComponent so the context and the merged device resources are
			// already in Resources when the markup loads.
			UIContext = uiContext;

			InitializeComponent();

			DataContextChanged += HvacSchedulingTreeViewView_DataContextChanged;
		}


		/// <summary>
		/// Subscribes to data context property changes if data context is not null.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void HvacSchedulingTreeViewView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			if (e.OldValue is HvacSchedulingTreeViewModel oldViewModel)
			{
				oldViewModel.PropertyChanged -= ViewModel_PropertyChanged;
			}

			// Only a data context of type HvacSchedulingTreeViewModel gets a handler.
			if (ViewModel != null)
            {
				ViewModel.PropertyChanged += ViewModel_PropertyChanged;
            }
		}

		/// <summary>
		/// Handle ViewModel.PropertyChanged events.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ViewModel_PropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "SelectedHvacZoneType")
            {
				this.SelectTabItem();
			}
		}


		/// <summary>
		/// Selects the default tab item when the sensor tab item is selected.
		/// </summary>
		private void SelectTabItem()
		{
			HVACProgrammingAssociatedProperty selectedTabItemTag = this.GetSelectedTabItemTag();

			// Only a selected Sensor tab is moved. Any other tab, or no selection, stays as it is.
			if(selectedTabItemTag == HVACProgrammingAssociatedProperty.Sensor)
			{
				foreach (var item in PropertiesTab.Items)
				{
					// The cast has no fallback, so every TabItem in PropertiesTab must carry an
					// HVACProgrammingAssociatedProperty tag.
					if (item is TabItem tabItem && (HVACProgrammingAssociatedProperty)tabItem.Tag == defaultHVACProgrammingAssociatedProperty)
					{
						PropertiesTab.SelectedItem = tabItem;

						return;
					}
				}
			}
		}


		/// <summary>
		/// Returns the selected tab items tag otherwise HVACProgrammingAssociatedPropery.Unknown is returned
		/// for all cases were the type of the selected tab cannot be determined.
		/// </summary>
		/// <returns></returns>
		private HVACProgrammingAssociatedProperty GetSelectedTabItemTag()
		{
			HVACProgrammingAssociatedProperty selectedHVACProgrammingAssociatedProperty = HVACProgrammingAssociatedProperty.Unknown;

			var tabItem = PropertiesTab.SelectedItem as TabItem;

			// When no TabItem is selected the result is Unknown, which SelectTabItem ignores.
			if (tabItem != null)
			{
				selectedHVACProgrammingAssociatedProperty = (HVACProgrammingAssociatedProperty)tabItem.Tag;
			}

			return selectedHVACProgrammingAssociatedProperty;
		}


		#region IView Implementation
		/// <summary>
		/// Gets the UIContext.
		/// </summary>
		/// <value>The UIContext.</value>
		public UIContext? UIContext
		{
			get
			{
				return this.Resources["UIContext"] as UIContext;
			}

			private set
			{
				this.Resources["UIContext"] = value;

				// Each assignment stores the context and also merges the device resource
				// dictionary into Resources.
				ResourceDictionary? resourceDisctionary = Application.LoadComponent(new Uri("Programming/Devices/Resources.xaml", UriKind.Relative)) as ResourceDictionary;
				this.Resources.MergedDictionaries.Add(resourceDisctionary);
			}
		}
		#endregion

		/// <summary>
		/// Event handler for the selected item changed.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void HavcZone_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
            var listBox = sender as ListBox;

			if (listBox != null)
            {
                // Keeps the newly selected zone visible in the list.
                UtilityFunctions.ScrollSelectedItemIntoView(listBox);
            }
        }
    }
}

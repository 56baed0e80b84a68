/*
 * Drives the product selection screen: it builds a grouped list of product type entries from the
 * product type controller and rebuilds it when the controller's available types change. It also
 * offers commands to request access and to return to the places screen. The list is built lazily
 * on first read and then cached. Clearing the cache and raising a property change is how the bound
 * view receives a fresh list. When exactly one product type is available and it differs from the
 * configured one, that type is selected automatically.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.Utilities;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using System.Windows;
using System.Runtime.Versioning;
using System.Security.Authentication;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.PlaceFirst;
using Belridor.Gulliver.QuantumResi.Common;

namespace Belridor.Gulliver.QuantumResi.Main;

public class ProductSelectionViewModel : ViewModelBase
{
	/// <summary>
	/// Shared controller singleton; it is assigned in Initialize and cleared on dispose.
	/// </summary>
	internal ProductTypeController ProductTypeController;
	private List<ProductTypeViewModel> productTypeViewModels;

	#region Properties

	public IList<ProductTypeViewModel> ProductTypeViewModels
	{
		get
		{
			// Grouping is added only when a new list is built. Each new list instance has its own
			// default view, so the group description must be added again after every rebuild.
			if (productTypeViewModels == null)
			{
				productTypeViewModels = GetProductTypeViewModels();
				CollectionViewSource.GetDefaultView(productTypeViewModels).GroupDescriptions.Add(new PropertyGroupDescription(nameof(ProductTypeViewModel.GroupName)));
			}
			return productTypeViewModels;
		}
	}

	public string MessageForMultipleInstances
	{
		get
		{
			// Returns null in the first running instance, so a message appears only in secondary
			// instances.
			if (!CommunicationUtilities.IsFirstInstanceOfApplication)
			{
				return ApplicationViewModel.Instance.GetMultipleInstanceMessage();
			}
			return null;
		}
	}

	#endregion

	#region Initialization and Dispose

	public override void Initialize()
	{
		base.Initialize();

		this.ProductTypeController = Singleton<ProductTypeController>.Instance;
		// This listener is removed again in OnDispose; the handler reacts only to changes of
		// AvailableProductTypes.
		AddPropertyChangeListener(this.ProductTypeController, ProductTypeController_PropertyChanged);
	}

	protected override void ConfigureCommands()
	{
		base.ConfigureCommands();
		OpenRequestAccessPopupCommand = new DelegateCommand<object>(OpenRequestAccessPopup);
		ReturnToPlacesCommand = new DelegateCommand<object>(ReturnToPlaces);
	}

	protected override void ConfigureEventSubscriptions()
	{
		base.ConfigureEventSubscriptions();
		SubscribeToUICommunicationEvent(OnWorkflowTypeSelected, UICommunicationType.WorkflowTypeSelected);
	}

	protected override void OnDispose()
	{ 
		RemovePropertyChangeListener(this.ProductTypeController, ProductTypeController_PropertyChanged);
		this.ProductTypeController = null;
		// Child view models are destroyed only if the list was ever built.
		productTypeViewModels?.ForEach(viewModel => viewModel.Destroy());

		base.OnDispose();
	}

	#endregion
	#region Commands

	public ICommand ReturnToPlacesCommand { get; private set; }

	public ICommand OpenRequestAccessPopupCommand { get; private set; }

	#endregion

	private void OnWorkflowTypeSelected(UICommunicationEventArgs obj)
	{
		// This only raises a change; the cached list is kept, so bindings re-read the same
		// entries.
		OnPropertyChanged(nameof(ProductTypeViewModels));
	}


	private void OpenRequestAccessPopup(object parameter)
	{
		// Internet access is checked before the dialog is prepared; when offline, the user gets an
		// error message instead.
		if (RemoteServiceUtilities.GetInternetStatus())
		{
			var dialogHandle = PrepareDialog("RequestAccessDialogKey");
			ShowViewAsModalDialog(dialogHandle, languageManager.GetString(I18NStringKey.GulliverQuantumProductSelectionRequestAccessMenuItem));
		}
		else
		{
			//Check if there is valid internet connection. If not then don't open the dialog and show the error.
			MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.GulliverQuantumProductSelectionValidInternetConnectionRequired));
		}
    }

	private void ProductTypeController_PropertyChanged(PropertyChangeEventArgs eventArgs)
	{
		if (eventArgs.Value.PropertyName == nameof(ProductTypeController.AvailableProductTypes))
		{
			// Clearing the cache makes the next read of ProductTypeViewModels, on the UI thread
			// below, rebuild the list together with its grouping.
			productTypeViewModels?.ForEach(viewModel => viewModel.Destroy());
			productTypeViewModels = null;
			RunOnUIThread(() =>
			{
				// The controller is null here if the view model was disposed before this ran.
				if (ProductTypeController == null)
				{
					return;
				}
				// If the controller now offers a single type that differs from the configured
				// product type, that type is selected at once. With two or more entries, or when
				// the only entry is already the configured type, nothing is selected.
				if (ProductTypeViewModels.Count == 1 && ProductTypeViewModels.First().ProductType != GulliverConfiguration.Instance.ProductType)
				{
					ProductTypeController?.SetProductType(ProductTypeViewModels.First());
				}
				RaisePropertyChangedEvent(nameof(ProductTypeViewModels));
			});
		}
	}

	private void ReturnToPlaces(object commandArgs)
	{
		// Published in the application context to switch to the places screen.
		UICommunicationEventArgs command = new UICommunicationEventArgs(UIContext.Application, UICommunicationType.ShowPlaces);
		this.EventMessenger.PublishUICommunicationEvent(command);
	}

	/// <summary>
	/// Builds one entry per available product type. Types that carry feature flag attributes
	/// instead yield one entry per attribute whose flag is enabled. For example, a type with two
	/// flag attributes, only one of them enabled, gives one entry; if neither is enabled, the type
	/// is left out entirely. Types without attributes always give exactly one entry.
	/// </summary>
	private List<ProductTypeViewModel> GetProductTypeViewModels()
	{
		List<ProductTypeViewModel> productTypeViewModels = new List<ProductTypeViewModel>();
		foreach (var productType in this.ProductTypeController.AvailableProductTypes)
		{
			IEnumerable<FeatureFlagTypeAttribute> featureFlagTypeAttributes = productType.GetCustomAttributes<FeatureFlagTypeAttribute>();

			if (featureFlagTypeAttributes != null && featureFlagTypeAttributes.Any())
			{
				foreach (var attribute in featureFlagTypeAttributes)
				{
					// Add affiliated Product types
					ProductTypeViewModel productTypeViewModel = ProductTypeViewModel.Create(productType, attribute.FeatureFlagType);
					// Create returns null when the attribute's flag is disabled, and such entries
					// are skipped.
					if (productTypeViewModel != null)
					{
						productTypeViewModels.Add(productTypeViewModel);
					}
				}
			}
			else
			{
				// Add regular Product types
				productTypeViewModels.Add(ProductTypeViewModel.Create(productType));
			}
		}
		return productTypeViewModels;
	}
}

/*
 * Keeps the list of product types the signed-in user may design for, and switches the active
 * product type. The list is built lazily from enabled design-tool products, two transfer feature
 * flags, the user's channels and any overridden systems, and is then passed by reference to
 * WorkFlowController. It is rebuilt, with change notifications, whenever the user manager reports
 * updated channels. Switching the product type updates configuration, channels, culture,
 * preferences and caches in a fixed order, then publishes an OnProductTypeSet event that carries
 * the previous product type.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Main;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;

namespace Belridor.Gulliver.QuantumResi.Common
{
	public class ProductTypeController : Singleton<ProductTypeController>, INotifyPropertyChanged
	{
		private List<ProductType> userProductTypes;
		private List<ProductType> availableProductTypes;
		private IUserManager userManager;
		private WorkFlowController workFlowController;

		/// <summary>
		/// The singleton path uses UserManager.Instance, and the protected constructor lets a
		/// derived class supply another IUserManager. Subscribing to channel updates is what keeps
		/// the list current.
		/// </summary>
		private ProductTypeController() : this(UserManager.Instance)
		{
		}

		protected ProductTypeController(IUserManager userManager) : base()
		{
			this.userManager = userManager;
			userManager.OnUserChannelsUpdated += Instance_OnUserChannelsUpdated;
		}

		/// <summary>
		/// this returns list of available ProductTypes available for current user
		/// </summary>
		public IList<ProductType> AvailableProductTypes
		{
			get
			{
				// An empty list counts as not built, so when the user has no product types every
				// read runs the whole computation again.
				if (availableProductTypes == null || availableProductTypes.Any() == false)
				{
					InitializeAvailableProductTypes();
				}
				return availableProductTypes;
			}
		}

		public WorkFlowController WorkFlowController
		{
			get
			{
				if (workFlowController == null)
					workFlowController = new WorkFlowController();
				return workFlowController;
			}
		}

		public bool IsWorkFlowSelectionAvailable
		{
			get
			{
				// Reads userProductTypes, the list captured before WorkFlowController adjusts
				// availableProductTypes, and is false until that list has been built. It is true
				// only when the user has at least one take-off product and at least one system
				// product.
				var takeOffProducts = WorkFlowType.TakeOff.GetAttribute<ValidProductTypesAttribute>().ProductTypes;
				var systemProducts = WorkFlowType.System.GetAttribute<ValidProductTypesAttribute>().ProductTypes;
				return userProductTypes != null &&
					   userProductTypes.Exists(productType => takeOffProducts.Contains(productType)) &&
					   userProductTypes.Exists(productType => systemProducts.Contains(productType));
			}
		}

		public bool IsPlaceFirstViewAvailable
		{
			get
			{
				var takeOffProducts = WorkFlowType.TakeOff.GetAttribute<ValidProductTypesAttribute>().ProductTypes;
				// True when at least one available type is outside the take-off set; for an empty
				// list All returns true, so the result is false.
				return AvailableProductTypes.All(productType => takeOffProducts.Contains(productType)) ? false : true;
			}
		}
		protected override void OnCleanUp()
		{
			// Unsubscribing stops the user manager from calling back into the cleaned-up instance,
			// and clearing the list makes the next read rebuild it.
			userManager.OnUserChannelsUpdated -= Instance_OnUserChannelsUpdated;
			userManager = null;
			availableProductTypes = null;

			base.OnCleanUp();
		}

		internal void SetProductTypeForSingleProductAccess()
		{
			if (AvailableProductTypes.Count == 1)
			{
				SetProductType(AvailableProductTypes.First());
			}
		}

		internal void SetProductType(ProductType productTypeToSet)
		{
			// Passes 0, the default value of MyRoomXCProductTemplateType, as the template type.
			SetProductType(productTypeToSet, 0);
		}

		internal void SetProductType(ProductType productTypeToSet, MyRoomXCProductTemplateType selectedTemplateType)
		{
			ApplicationViewModel.Instance.MyRoomXCTemplateType = selectedTemplateType;
			// The old product type is read before the configuration changes so it can be published
			// as the event data. The application ID and user channels depend on the new type, so
			// they are set after it.
			var oldProductType = GulliverConfiguration.Instance.ProductType;
			GulliverConfiguration.Instance.SetProductType(productTypeToSet);
			GulliverConfiguration.Instance.CurrentApplicationId = GulliverConfiguration.Instance.ProductType.GetCurrentApplicationID();
			UserManager.Instance.SetUserChannelsForProduct();
			// Clean up custom culture info whenever switching product types to ensure correct row/font size is leveraged
			Singleton<CustomCultureInfoManager>.Cleanup();
			// Runs after the culture cleanup because it copies the preference database and sets
			// I18NManager.CurrentCulture from CustomCultureInfoManager.
			CopyGlobalDBAndSetGlobalDBRelatedProperties();
			Belridor.Gulliver.InfoObjects.ReferenceInfo.ProductInfo.Instance.ClearCachedData();
			Belridor.Gulliver.DomainObjects.ProductInfoHelper.OnProductTypeChanged();
			Belridor.Gulliver.DomainObjects.ThirdPartyDoorLockIntegration.ThirdPartyDoorLockIntegrationConfigurationParser.Reset();
			UICommunicationEventArgs productTypeAppliedEventArgs = new UICommunicationEventArgs(UIContext.Application, (UICommunicationType)QuantumResiUICommunicationType.OnProductTypeSet, oldProductType);
			// Published last, once configuration, preferences and caches reflect the new product
			// type.
			Singleton<ServiceLocator>.Instance.GetEventMessenger().PublishUICommunicationEvent<UICommunicationEvent>(productTypeAppliedEventArgs);
		}

		internal void SetProductType(ProductTypeViewModel productTypeViewModel)
		{
			SetProductType(productTypeViewModel.ProductType, productTypeViewModel.TemplateProductType);
		}

		internal void SetOfflineServerModeChannels()
		{
			userManager.SetCurrentUserChannels(new List<string>()
			{
				ChannelTypes.GenericOffline.GetAttribute<System.ComponentModel.DataAnnotations.DisplayAttribute>().Name,
				ChannelTypes.RetailerGeneral.GetAttribute<System.ComponentModel.DataAnnotations.DisplayAttribute>().Name,
				ChannelTypes.RetailerSpecific.GetAttribute<System.ComponentModel.DataAnnotations.DisplayAttribute>().Name,
				ChannelTypes.ManufacturerNonSpecific.GetAttribute<System.ComponentModel.DataAnnotations.DisplayAttribute>().Name
			});
		}

		private void InitializeAvailableProductTypes()
		{
			// Starts from every ProductType value that is a design-tool product and has its
			// feature flag enabled.
			userProductTypes = Enum.GetValues(typeof(ProductType)).OfType<ProductType>()
				.Where(type => type.IsDesignToolProduct() && type.IsFeatureFlagEnabled()).ToList();
			// Applies only when the two transfer flags are not both enabled. With only
			// DBTransferBetweenAthenaHelios enabled, one product type is removed; with only
			// RealTimeTransferBetweenHeliosQuantum enabled, the list becomes that single type.
			// With neither flag or both flags, the list is left as it is.
			if (!FeatureFlagType.DBTransferBetweenAthenaHelios.IsFeatureFlagEnabled() || !FeatureFlagType.RealTimeTransferBetweenHeliosQuantum.IsFeatureFlagEnabled())
			{
				if (FeatureFlagType.DBTransferBetweenAthenaHelios.IsFeatureFlagEnabled() && userProductTypes.Contains(ProductType.BelridorGulliver))
				{
					userProductTypes.Remove(ProductType.BelridorGulliver);
				}

				if (FeatureFlagType.RealTimeTransferBetweenHeliosQuantum.IsFeatureFlagEnabled())
				{
					userProductTypes = [ProductType.BelridorGulliver];
				}
			}

			// Keeps only types that the user's channels allow and the flags permit. A non-empty
			// overridden-systems list then narrows it further: channels giving A, B and C with
			// overrides B and D leaves only B.
			availableProductTypes = userManager.GetCurrentUser().AllChannelTypes.GetProductTypes().Intersect(userProductTypes).ToList();
			var overriddenSystems = Belridor.Gulliver.Infrastructure.Configuration.GulliverConfiguration.Instance.OverriddenSystems.Distinct();
			if (overriddenSystems.Any())
			{
				availableProductTypes = overriddenSystems.Intersect(availableProductTypes).ToList();
			}
			// Snapshot taken before WorkFlowController can replace availableProductTypes through
			// the ref argument.
			userProductTypes = availableProductTypes.ToList();
			WorkFlowController.UpdateAvailableProductTypes(ref availableProductTypes);
		}

		internal void ResetAvailableProductTypes()
		{
			InitializeAvailableProductTypes();
			// Raises all three properties because each is computed from the rebuilt lists.
			OnPropertyChanged("AvailableProductTypes");
			OnPropertyChanged("IsWorkFlowSelectionAvailable");
			OnPropertyChanged("IsPlaceFirstViewAvailable");
		}

		private void Instance_OnUserChannelsUpdated(object sender, EventArgs e)
		{
			ResetAvailableProductTypes();
		}

		private void CopyGlobalDBAndSetGlobalDBRelatedProperties()
		{
			PreferenceManagerModelView.GetInstance.CopyGlobalPreferenceDBAtUserPath();
			ModelViewCache.ClearPreferenceData();

			// Sets IsFirstDialogOpened only when the preference exists and is true, so here it is
			// only ever set to true.
			if (Singleton<Belridor.Gulliver.DomainObjects.Preferences.PreferenceManager>.Instance.DoesPreferenceExist(PreferenceInfoType.AthenaMigrationMessages) && (bool)Singleton<Belridor.Gulliver.DomainObjects.Preferences.PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.AthenaMigrationMessages, PreferenceTypes.Database))
			{
				DialogService.IsFirstDialogOpened = (bool)Singleton<Belridor.Gulliver.DomainObjects.Preferences.PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.AthenaMigrationMessages, PreferenceTypes.Database);
			}

			SetFullPermissionToGlobalPreferenceDatabase();
			I18NManager.CurrentCulture = Singleton<CustomCultureInfoManager>.Instance.SelectedCustomCultureInfo.CultureInfo;

			// The stored preference is converted with the invariant culture. When no location with
			// that ID exists, the user is told and FetchFromIdOrDefault is called with the same
			// ID.
			uint defaultLocationId = Convert.ToUInt32(Singleton<Belridor.Gulliver.DomainObjects.Preferences.PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.DefaultLocationId, PreferenceTypes.Database), System.Globalization.CultureInfo.InvariantCulture);
			if (Belridor.Gulliver.DomainObjects.ApplicationData.LocationState.Fetch(defaultLocationId) == null)
			{
				Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowInformation(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DefaultLocationWasNotFound, null), null);
				Belridor.Gulliver.DomainObjects.ApplicationData.LocationState.FetchFromIdOrDefault(defaultLocationId);
			}
		}

		private void SetFullPermissionToGlobalPreferenceDatabase()
		{
			string setFullPermissionResult = PreferenceManagerModelView.SetFullPermissionToGlobalDatabaseIfRequired();
			// A non-empty result is an error message: it is shown, logging is shut down and the
			// process is killed, so nothing after this call runs.
			if (!string.IsNullOrEmpty(setFullPermissionResult))
			{
				Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowError(setFullPermissionResult);
				BelridorLogging.ShutdownLogging();
				Process.GetCurrentProcess().Kill();
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		private void OnPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}

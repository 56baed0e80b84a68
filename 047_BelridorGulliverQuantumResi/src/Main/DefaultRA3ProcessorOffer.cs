/*
 * Asks the user whether to show all devices when the project's default processor is hidden by the
 * chosen location, and if they agree, turns on a global preference and rebuilds the cached device
 * data so the device picker reloads. The method is a chain of early exits. The wrong product type,
 * a processor that is not hidden, or any dialog answer other than the first button each ends it
 * with no side effects. On acceptance the steps run in a fixed order: store the preference, clear
 * both caches, refilter model infos, recolor faceplate groups, publish the reload event, then log
 * an event.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.ModelViews.Collections;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;

namespace Belridor.Gulliver.QuantumResi.Main
{
	internal class DefaultRA3ProcessorOffer
	{
		private readonly IMessageDialogService m_messageDialogService;
		private readonly IUIEventMessenger m_eventMessenger;

		public DefaultRA3ProcessorOffer(IMessageDialogService messageDialogService, IUIEventMessenger eventMessenger)
		{
			m_messageDialogService = messageDialogService;
			m_eventMessenger = eventMessenger;
		}

		/// <summary>
		/// Runs on the caller's thread and waits for the dialog's answer. The final logging step
		/// reads the country selected in ProjectModelView, so a country must already be chosen when
		/// this is called.
		/// </summary>
		public void OfferShowAllDevicesWhenProcessorIsHidden()
		{
			// Only RA3 products get this offer
			if (!GulliverConfiguration.Instance.ProductType.IsRadioRa3Product())
			{
				return;
			}

			// The result of the hidden-by-location check for the current project decides whether
			// the offer is made at all.
			bool projectIsHidden = DefaultRA3ProcessorSelector.IsHiddenByLocation(Project.Fetch());

			// Project not in hidden room, don't show the offer
			if (!projectIsHidden)
			{
				return;
			}

			IBelridorI18NReaderInstance reader = BelridorI18NReader.GetReader().GetInstance();

			// First means the show-all-devices button was chosen. The keep-hidden button, or any
			// other way of closing the dialog, gives a different result and ends the method below.
			DualStateDialogResult showAllDevicesOfferResult = m_messageDialogService.ShowNeedsConfirmationDualStateMessageBox(
			reader.GetString("projectWizard.showAllDevicesOffer.message"),
			reader.GetString(I18NStringKey.UG_views_ProjectWizard_LocationConfigPanel_ClickableLink_ShowAllDevicesOption_Label),
			reader.GetString(I18NStringKey.UG_views_ProjectWizard_LocationConfigPanel_ShowAllDevicesOffer_Title),
			reader.GetString(I18NStringKey.UG_views_ProjectWizard_LocationConfigPanel_ShowAllDevicesOffer_DialogShowAllDevicesButtonTitle),
			CustomDialogIcons.Information,
			reader.GetString(I18NStringKey.UG_views_ProjectWizard_LocationConfigPanel_ShowAllDevicesOffer_DialogKeepHiddenButtonTitle),
			null);

			// Project zones remained in hidden zone, don't do anything else
			if (showAllDevicesOfferResult != DualStateDialogResult.Button1)
			{
				return;
			}

			// Store that RA3 processor should be used from now on
			Singleton<PreferenceManager>.Instance.SetPreferenceValue(
				PreferenceInfoType.DefaultRA3ProcessorCheckBox,
				PreferenceTypes.Global,
				true);

			// Both caches are emptied before refiltering, so the filter and the color update work
			// from data rebuilt with the new preference rather than entries built while it was
			// off.
			Project.ClearModelInfoCachedData();
			Singleton<FamilyCategoryInfoModelViewCollectionCache>.Instance.Clear();

			ProjectModelView.GetInstance.FilterModelInfosWithLocationRFFrequencyAndVoltage();
			Singleton<FamilyCategoryInfoModelViewCollectionCache>.Instance.UpdateFaceplateSystemGroupColors();

			// The shell-specific value is cast to the shared UICommunicationType so the framework
			// messenger can carry it to listeners for ReLoadDevicePicker.
			m_eventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(
				new UICommunicationEventArgs((UICommunicationType)QuantumResiUICommunicationType.ReLoadDevicePicker));

			// Logged only after the change has been applied, with the selected country's ISO name
			// attached to the event.
			DaldeVoUtilities.LogAppCenterEvent(
				"Show All Devices Enabled",
				new Dictionary<string, string>
				{
					{"Country Code", ProjectModelView.GetInstance.SelectedCountry.CountryInfo.ISOName}
				});
		}
	}
}

/*
 * Holds the state of the billing step and writes each edit straight into the selected contact's
 * billing and shipping records on the shared ProjectModelView. The contact list is filtered by the
 * chosen contact type. Choosing a contact sets the project's engraving order contact and brings in
 * its account type. The account type decides how strictly the purchase order is checked and
 * reloads the location from the project's selected city. Country, state and city setters cascade,
 * so a new country rebuilds the state list and preselects its first state. Initialize must run
 * first, since nearly every member reads projectModelView.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Input;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Services;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi;

public class EngravingOrderBillingDetailsViewModel : ViewModelBase
{
	private ProjectModelView projectModelView;

	private ContactInformationModelView selectedContactInfo;

	private LocationStateModelView selectedState;

	private LocationCountryModelView selectedCountry;

	private string selectedCity;

	private IEnumerable<string> locationStates;

	private bool loadContactInfo;

	/// <summary>
	/// Starts true, so the purchase order needs 1 to 50 letters or digits until an account type
	/// says otherwise.
	/// </summary>
	private bool isUSCanadianDealer = true;

	private Collection<string> contactTypes;

	/// <summary>
	/// Default filter for ContactInfoList; ContactTypes also lists this type first.
	/// </summary>
	private string selectedContactType = BelridorEnum.GetValueString((Enum)ContactDescriptionType.INSTALLERSITE);

	public ICommand AddNewContactCommand { get; private set; }

	protected override void ConfigureCommands()
	{
		base.ConfigureCommands();
		AddNewContactCommand = new DelegateCommand<object>(AddNewContact);
	}

	public string SelectedStateName
	{
		get
		{
			return SelectedState?.Name;
		}
		set
		{
			// The name is looked up only among the current country's states; an unknown name, or
			// no country, sets SelectedState to null.
			if (SelectedState?.Name != value)
			{
				SelectedState = SelectedCountry?.LocationStateModelViewCollection.FirstOrDefault((LocationStateModelView p) => p.Name == value);
			}
		}
	}

	public IEnumerable<string> LocationStates
	{
		get
		{
			return locationStates;
		}
		private set
		{
			locationStates = value;
			// Picking the first name preselects that country's first state, so a country change
			// moves the selection into the new country whenever it has states.
			if (locationStates != null && locationStates.Any())
			{
				SelectedState = SelectedCountry?.LocationStateModelViewCollection.FirstOrDefault((LocationStateModelView p) => p.Name == locationStates.First());
			}
			RaisePropertyChangedEvent("LocationStates");
		}
	}

	public LocationCountryModelViewReadOnlyCollection LocationCountries => ApplicationDataModelView.LocationCountryModelViewCollection;

	public LocationCountryModelView SelectedCountry
	{
		get
		{
			return selectedCountry;
		}
		set
		{
			if (selectedCountry != value)
			{
				selectedCountry = value;
				// Shipping info and the state list change only while a contact is selected; with
				// no contact, only the field and the notifications change.
				if (selectedContactInfo != null)
				{
					if (selectedCountry != null)
					{
						selectedContactInfo.ShippingInfo.Country = selectedCountry.CountryInfo;
						LocationStates = selectedCountry.LocationStateModelViewCollection.Select((LocationStateModelView p) => p.Name).ToList();
					}
					else
					{
						selectedContactInfo.ShippingInfo.Country = null;
					}
				}
				RaisePropertyChangedEvent("SelectedCountry");
				RaisePropertyChangedEvent("LocationStates");
			}
		}
	}

	public LocationStateModelView SelectedState
	{
		get
		{
			return selectedState;
		}
		set
		{
			if (selectedState != value)
			{
				selectedState = value;
				if (selectedContactInfo != null)
				{
					if (selectedState != null)
					{
						selectedContactInfo.ShippingInfo.State = selectedState.LocationStateInfo;
					}
					else
					{
						selectedContactInfo.ShippingInfo.State = null;
					}
				}
				RaisePropertyChangedEvent("SelectedStateName");
			}
		}
	}

	public string SelectedCity
	{
		get
		{
			return selectedCity;
		}
		set
		{
			selectedCity = value;
			// A null city leaves the contact's stored city unchanged instead of clearing it.
			if (selectedCity != null && selectedContactInfo != null)
			{
				selectedContactInfo.ShippingInfo.City = selectedCity;
			}
			RaisePropertyChangedEvent("SelectedCity");
		}
	}

	/// <summary>
	/// Re-evaluated on every read, so raising ContactInfoList is enough to refresh the list after a
	/// type or description change.
	/// </summary>
	public IEnumerable<ContactInformationModelView> ContactInfoList => projectModelView.ContactInformationModelViewCollection.Where((ContactInformationModelView c) => c.Description.Equals(SelectedContactType));

	public Array AccountTypes => Enum.GetValues(typeof(AccountType));

	public string AccountNumber
	{
		get
		{
			if (SelectedContactInfo != null)
			{
				return SelectedContactInfo.BillingInformation.AccountNumber;
			}
			return string.Empty;
		}
		set
		{
			// Null input, and edits made while no contact is selected, are ignored and raise no
			// notification.
			if (selectedContactInfo != null && value != null)
			{
				selectedContactInfo.BillingInformation.AccountNumber = value;
				RaisePropertyChangedEvent("AccountNumber");
			}
		}
	}

	public string PurchaseOrder
	{
		get
		{
			return selectedContactInfo?.BillingInformation.PurchaseOrder;
		}
		set
		{
			if (selectedContactInfo != null && selectedContactInfo.BillingInformation.PurchaseOrder != value && value != null)
			{
				// Empty is accepted only when the account is not a customer or dealer; otherwise
				// the value must be 1 to 50 ASCII letters or digits. Example: "PO1234" is stored,
				// while "PO-1234", or "" for a dealer, throws NotSupportedException with the
				// localized message.
				if (!IsUSCanadianDealer && string.IsNullOrEmpty(value) || (Regex.IsMatch(value, "^[a-zA-Z0-9]+$", RegexOptions.NonBacktracking) && value.Length <= 50))
				{
					selectedContactInfo.BillingInformation.PurchaseOrder = value;
					RaisePropertyChangedEvent("PurchaseOrder");
					return;
				}
				throw new NotSupportedException(VisualIdManager.GetManager().GetString(I18NStringKey.BILLING_DETAILS_PO_VALIDATION_MSG));
			}
		}
	}

	public AccountType AccountType
	{
		get
		{
			if (selectedContactInfo == null)
			{
				return AccountType.NONE;
			}
			return selectedContactInfo.BillingInformation.AccountType;
		}
		set
		{
			if (selectedContactInfo != null)
			{
				selectedContactInfo.BillingInformation.AccountType = value;
				RaisePropertyChangedEvent("AccountType");
				// Only CUSTOMER and DEALER keep the strict purchase order check; any other type
				// turns it off, which clears the purchase order.
				if (selectedContactInfo.BillingInformation.AccountType == AccountType.CUSTOMER || selectedContactInfo.BillingInformation.AccountType == AccountType.DEALER)
				{
					IsUSCanadianDealer = true;
				}
				else
				{
					IsUSCanadianDealer = false;
				}
				// Each time the account type is set, country, state and city are reset to the
				// project's selected city.
				LoadLocationPreferences();
			}
		}
	}

	public bool IsUSCanadianDealer
	{
		get
		{
			return isUSCanadianDealer;
		}
		set
		{
			if (isUSCanadianDealer != value)
			{
				isUSCanadianDealer = value;
				RaisePropertyChangedEvent("IsUSCanadianDealer");
				if (!isUSCanadianDealer)
				{
					// Empty passes the PurchaseOrder check here because the flag is already false.
					PurchaseOrder = string.Empty;
				}
			}
		}
	}

	public ContactInformationModelView SelectedContactInfo
	{
		get
		{
			// Lazily picks the first contact of the current type; this also sets the project's
			// engraving order contact and, through AccountType, reloads the location, so reading
			// this property can change state.
			if (selectedContactInfo == null)
			{
				selectedContactInfo = ContactInfoList.FirstOrDefault();
				projectModelView.EngravingOrderContactInfo = selectedContactInfo?.ContactInfo;
				AccountType = ((selectedContactInfo == null) ? AccountType.NONE : selectedContactInfo.AccountType);
			}
			return selectedContactInfo;
		}
		set
		{
			selectedContactInfo = value;
			if (selectedContactInfo != null)
			{
				if (selectedContactInfo.ShippingInfo == null)
				{
					// Location preferences are loaded in this setter only for a contact that has
					// no shipping info yet.
					loadContactInfo = true;
				}
				projectModelView.EngravingOrderContactInfo = selectedContactInfo.ContactInfo;
				if (loadContactInfo)
				{
					LoadLocationPreferences();
					loadContactInfo = false;
				}
			}
			else
			{
				projectModelView.EngravingOrderContactInfo = null;
			}
			RaisePropertyChangedEvent("SelectedContactInfo");
			// When ProductType.IsQuantumResiOrRadioRa3() is false, the account type is forced to
			// CUSTOMER; otherwise the contact's own type is used, and a null contact keeps the
			// current one.
			if (!GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
			{
				AccountType = AccountType.CUSTOMER;
			}
			else if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3() && selectedContactInfo != null)
			{
				AccountType = selectedContactInfo.AccountType;
			}
			// Raised in every case because all three billing fields read from the newly selected
			// contact.
			RaisePropertyChangedEvent("AccountNumber");
			RaisePropertyChangedEvent("PurchaseOrder");
			RaisePropertyChangedEvent("AccountType");
		}
	}

	public IEnumerable<string> ContactTypes
	{
		get
		{
			if (contactTypes == null)
			{
				contactTypes = new Collection<string>();
				contactTypes.Add(BelridorEnum.GetValueString((Enum)ContactDescriptionType.INSTALLERSITE));
				contactTypes.Add(BelridorEnum.GetValueString((Enum)ContactDescriptionType.OWNERSITE));
				contactTypes.Add(BelridorEnum.GetValueString((Enum)ContactDescriptionType.BILLING));
			}
			return contactTypes;
		}
	}

	public string SelectedContactType
	{
		get
		{
			return selectedContactType;
		}
		set
		{
			if (selectedContactType != value)
			{
				selectedContactType = value;
				RaisePropertyChangedEvent("SelectedContactType");
				RaisePropertyChangedEvent("ContactInfoList");
				// Switching type drops the previous contact and selects the first contact of the
				// new type, or null when no contact has that type.
				SelectedContactInfo = ContactInfoList.FirstOrDefault();
			}
		}
	}

	private void AddNewContact(object parameter)
	{
		// The new contact is tagged with the current type so it passes the ContactInfoList filter;
		// the list is refreshed before the contact is selected.
		ContactInformationModelView contactInformationModelView = projectModelView.AddNewContactInformation();
		if (contactInformationModelView != null)
		{
			contactInformationModelView.Description = SelectedContactType;
		}
		RaisePropertyChangedEvent("ContactInfoList");
		SelectedContactInfo = contactInformationModelView;
	}

	private void ContactInformationModelViewCollection_CollectionChanged(CollectionChangeEventArgs e)
	{
		// Only the first old or new item is handled, so a change carrying several items updates
		// the listeners for just one of them.
		if (e.Value.Action == NotifyCollectionChangedAction.Remove && e.Value.OldItems != null)
		{
			ContactInformationModelView contactInformationModelView = e.Value.OldItems[0] as ContactInformationModelView;
			RemovePropertyChangeListener(contactInformationModelView, contactInformationModelView_PropertyChanged);
			// Removing the selected contact falls back to the first remaining contact of the same
			// type.
			if (contactInformationModelView == SelectedContactInfo)
			{
				SelectedContactInfo = ContactInfoList.FirstOrDefault();
			}
		}
		else if (e.Value.Action == NotifyCollectionChangedAction.Add && e.Value.NewItems != null)
		{
			ContactInformationModelView contactInformationModelView2 = e.Value.NewItems[0] as ContactInformationModelView;
			AddPropertyChangeListener(contactInformationModelView2, contactInformationModelView_PropertyChanged);
			// When nothing is selected, the first contact of the current type is chosen, which
			// need not be the added one.
			if (SelectedContactInfo == null)
			{
				SelectedContactInfo = ContactInfoList.FirstOrDefault();
			}
		}
		RaisePropertyChangedEvent("ContactInfoList");
	}

	private void contactInformationModelView_PropertyChanged(PropertyChangeEventArgs e)
	{
		// A changed Description can move a contact into or out of the current type's list, so
		// every binding that depends on it is refreshed.
		if (e.Value.PropertyName == "Description")
		{
			RaisePropertyChangedEvent("ContactInfoList");
			RaisePropertyChangedEvent("SelectedContactInfo");
			RaisePropertyChangedEvent("AccountNumber");
			RaisePropertyChangedEvent("PurchaseOrder");
		}
	}

	private void LoadLocationPreferences()
	{
		// Finds the city in the project's selected state whose display name matches the project's
		// selected city name; with no match, all three selections get null.
		LocationCityModelView locationCityModelView = projectModelView.SelectedState.LocationCityModelViewCollection.FirstOrDefault((LocationCityModelView p) => p.DisplayName == projectModelView.SelectedCityName);
		// Country is set before state because the country setter preselects its first state; the
		// next line replaces that choice with the city's own state.
		SelectedCountry = locationCityModelView?.LocationStateModelView?.ParentModelView as LocationCountryModelView;
		SelectedState = locationCityModelView?.LocationStateModelView;
		SelectedCity = locationCityModelView?.DisplayName;
	}

	public override void Initialize()
	{
		base.Initialize();
		// projectModelView must be assigned before the next line, since ContactInfoList and the
		// contact setter both read it.
		projectModelView = ProjectModelView.GetInstance;
		SelectedContactInfo = ContactInfoList.FirstOrDefault();
		// Attached after the first contact is chosen; later additions and removals keep the
		// selection and the per-contact Description listeners in step.
		AddCollectionChangeListener(projectModelView.ContactInformationModelViewCollection, ContactInformationModelViewCollection_CollectionChanged);
		foreach (ContactInformationModelView contactInformationModelView in projectModelView.ContactInformationModelViewCollection)
		{
			AddPropertyChangeListener(contactInformationModelView, contactInformationModelView_PropertyChanged);
		}
	}
}

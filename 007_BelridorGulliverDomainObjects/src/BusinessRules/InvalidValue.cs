/*
 * Holds two pre-validation business rules. InvalidValueRule rejects a property value that converts
 * to one forbidden value: it either leaves the result to the base validation or, when its message
 * has tokens, throws with the property name and that value. IPAddressAndPortNumberShouldBeUnique
 * rejects a third-party device whose IP address and port pair is already used by another device.
 * It runs both when one of those two properties is edited and when a device is assigned to a
 * processor in a HyperionOne product. Its search covers the device's processor for HyperionOne,
 * and every enclosure device under the project's root area otherwise.
 */
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace Belridor.Gulliver.DomainObjects.BusinessRules;

/// <summary>
/// Business Rule to check if value is invalid
/// </summary>
/// <typeparam name="T"></typeparam>
internal class InvalidValueRule<T> : PreValidationBusinessRuleBase
{
	/// <summary>
	/// When true, a match throws a PreValidationException carrying tokens instead of returning
	/// false, and Validate bypasses the base class.
	/// </summary>
	private bool errorStringHasTokens = false;
	/// <summary>
	/// The one value the property must not take, compared with Equals after the incoming value is
	/// converted to T.
	/// </summary>
	private T invalidValue;
	private string propertyName;

	/// <summary>
	/// Initializes a new instance of the <see cref="InvalidValueRule{T}"/> class.
	/// </summary>
	/// <param name="domainObjectType">The domain object type.</param>
	/// <param name="propertyName">The propertyName value to be used.</param>
	/// <param name="errorMessageStringKey">The error message string key.</param>
	private InvalidValueRule(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey, T invalidValue, bool errorStringHasTokens)
		: base(domainObjectType, propertyName, errorMessageStringKey)
	{

		this.propertyName = propertyName;
		this.invalidValue = invalidValue;
		this.errorStringHasTokens = errorStringHasTokens;
	}

    /// <summary>
    /// Initializes a new instance of the <see cref="InvalidValueRule{T}"/> class.
    /// </summary>
    /// <param name="domainObjectType">The domain object type.</param>
    /// <param name="propertyName">The propertyName value to be used.</param>
    /// <param name="errorMessageStringKey">The error message string key.</param>
    /// <param name="invalidValue">Cannot set property value.</param>
    private InvalidValueRule(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey, T invalidValue)
        : this(domainObjectType, propertyName, errorMessageStringKey, invalidValue, errorStringHasTokens: false)
    {
    }

    /// <summary>
    /// Creates the specified domain object type.
    /// </summary>
    /// <param name="domainObjectType">The domain object type.</param>
    /// <param name="propertyName">The propertyName value to be used.</param>
    /// <param name="errorMessageStringKey">The error message string key.</param>
    /// <param name="invalidValue">Cannot set property value.</param>
    /// <returns></returns>
    public static InvalidValueRule<T> Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey, T invalidValue, bool errorStringHasTokens)
	{
		return new InvalidValueRule<T>(domainObjectType, propertyName, errorMessageStringKey, invalidValue, errorStringHasTokens);
	}

    /// <summary>
    /// Creates the specified domain object type.
    /// </summary>
    /// <param name="domainObjectType">The domain object type.</param>
    /// <param name="propertyName">The propertyName value to be used.</param>
    /// <param name="errorMessageStringKey">The error message string key.</param>
    /// <param name="invalidValue">Cannot set property value.</param>
    /// <returns></returns>
    public static InvalidValueRule<T> Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey, T invalidValue)
    {
        return new InvalidValueRule<T>(domainObjectType, propertyName, errorMessageStringKey, invalidValue);
    }

    /// <summary>
    /// Validates the rule.
    /// </summary>
    /// <param name="target">The target object(<see cref="DomainObject"/>).</param>
    /// <param name="propertyValue">The property value valid value.</param>
    /// <returns>
    /// True if property valid value else false
    /// </returns>
    public override bool Validate(IDomainObject target, object propertyValue)
	{
		// Without tokens the outcome is left to the base class's Validate; with tokens
		// ValidateRule is called directly, and its exception carries the property name and the
		// invalid value.
		if (!this.errorStringHasTokens)
		{
			return base.Validate(target, propertyValue);
		}

		return this.ValidateRule(target, propertyValue);
	}

	/// <summary>
	/// Validates the rule.
	/// </summary>
	/// <param name="target">The target object(<see cref="DomainObject"/>).</param>
	/// <param name="propertyValue">The property value valid value.</param>
	/// <returns>True if property valid value else false</returns>
	protected override bool ValidateRule(IDomainObject target, object propertyValue)
	{
		// The incoming value is converted to T using the invariant culture, not the user's current
		// culture, before it is compared with the forbidden value.
		if (Belridor.Gulliver.Infrastructure.Converter.General.Convert<T>(propertyValue, I18NManager.InvariantCulture).Equals(this.invalidValue))
		{
			if (!this.errorStringHasTokens)
			{
				return false;
			}
			// The tokens are the property name and the forbidden value, for messages that name
			// both.
			throw new PreValidationException(this.errorMessageStringKey, this.propertyName, this.invalidValue);

		}
		else
		{
			return true;
		}
	}
}

/// <summary>
/// Business Rule to check if IPAddress and Port is unique
/// </summary>
internal class IPAddressAndPortNumberShouldBeUnique : PreValidationBusinessRuleBase
{
	#region Constructor

	/// <summary>
	/// Initializes a new instance of the <see cref="IPAddressAndPortNumberShouldBeUnique"/> class.
	/// </summary>
	/// <param name="domainObjectType">The domain object type.</param>
	/// <param name="propertyName">The propertyName value to be used.</param>
	/// <param name="errorMessageStringKey">The error message string key.</param>
	private IPAddressAndPortNumberShouldBeUnique(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
		: base(domainObjectType, propertyName, errorMessageStringKey)
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="IPAddressAndPortNumberShouldBeUnique"/> class.
	/// </summary>
	/// <param name="domainObjectType">The domain object type.</param>
	/// <param name="commandType">Type of the command.</param>
	/// <param name="errorMessageStringKey">The error message string key.</param>
	private IPAddressAndPortNumberShouldBeUnique(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
		: base(commandType, domainObjectType, errorMessageStringKey)
	{
	}

	#endregion Constructor

	/// <summary>
	/// Creates the specified domain object type.
	/// </summary>
	/// <param name="domainObjectType">The domain object type.</param>
	/// <param name="propertyName">The propertyName value to be used.</param>
	/// <param name="errorMessageStringKey">The error message string key.</param>
	/// <returns></returns>
	public static IPAddressAndPortNumberShouldBeUnique Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
	{
		return new IPAddressAndPortNumberShouldBeUnique(domainObjectType, propertyName, errorMessageStringKey);
	}

	/// <summary>
	/// Creates the specified domain object type.
	/// </summary>
	/// <param name="domainObjectType">The domain object type.</param>
	/// <param name="commandType">Type of the command.</param>
	/// <param name="errorMessageStringKey">The error message string key.</param>
	/// <returns></returns>
	public static IPAddressAndPortNumberShouldBeUnique Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
	{
		return new IPAddressAndPortNumberShouldBeUnique(domainObjectType, commandType, errorMessageStringKey);
	}

	#region BusinessRuleBase Implementation (Template method pattern)

	/// <summary>
	/// Validates the rule
	/// </summary>
	/// <param name="target">The target object</param>
	/// <param name="propertyValue">The property value being updated.</param>
	/// <returns>True if valid</returns>
	protected override bool ValidateRule(IDomainObject target, object propertyValue)
	{
		// These defaults apply when the rule's property is neither IPAddress nor PortNumber; the
		// search then still runs, with no address and port 0.
		IPAddress ipAddress = null;
		ushort portNumber = 0;
		var device = target as ThirdPartyDevice;
		bool isIPAddressAndPortNumberUnique = true;
		// Targets that are not a ThirdPartyDevice always pass.
		if (device is not null)
		{
			// The pair tested is the incoming value for the edited property plus the device's
			// current value for the other one, since the new value is not yet on the device.
			if (this.PropertyName.Equals("IPAddress", StringComparison.Ordinal))
			{
				ipAddress = propertyValue as IPAddress;
				portNumber = device.PortNumber;
			}
			else if (this.PropertyName.Equals("PortNumber", StringComparison.Ordinal))
			{
				// Convert.ToUInt16 throws for a value outside 0 to 65535, so such a port fails
				// here before any search.
				portNumber = Convert.ToUInt16(propertyValue);
				ipAddress = device.IPAddress;
			}

			isIPAddressAndPortNumberUnique = this.IsIPAddressAndPortNumberUnique(device, ipAddress, portNumber);
		}

		return isIPAddressAndPortNumberUnique;
	}

	/// <summary>
	/// Validates the rule
	/// </summary>
	/// <param name="command">The <see cref="ICommand"/> that triggers the business rule.</param>
	/// <param name="target">The target object</param>
	/// <returns>True if valid</returns>
	protected override bool ValidateRule(ICommand command, IDomainObject target)
	{
		// Assignment check: it runs only for an AssignItemCommand on a Processor in a HyperionOne
		// product, where the uniqueness scope is one processor; every other command passes.
		if (command is AssignItemCommand && target is Processor && GulliverConfiguration.Instance.ProductType == ProductType.HyperionOne)
		{
			var processor = target as Processor;
			var thirdPartyDevice = (command as AssignItemCommand).Child as ThirdPartyDevice;

			// A child that is not a ThirdPartyDevice passes. Otherwise each device already
			// assigned to the processor, except the child itself, is compared with the child's
			// current address and port, and the first clash throws.
			if (thirdPartyDevice is not null && processor.GetAssignedThirdPartyDevices().Any(
				device => thirdPartyDevice != device
					   && VerifyUniqueIPAddressAndPortNumber(device, thirdPartyDevice.IPAddress, thirdPartyDevice.PortNumber)))
			{
				throw new PreValidationException(I18NStringKey.IPAddressPortNumberShouldBeUnique);
			}
		}

		return true;
	}

	#endregion BusinessRuleBase Implementation (Template method pattern)

	/// <summary>
	/// Determines whether [is ip address and port number unique] [the specified selected third party device].
	/// </summary>
	/// <param name="selectedThirdPartyDevice">The selected third party device.</param>
	/// <param name="ipAddress">The ip address.</param>
	/// <param name="portNumber">The port number.</param>
	/// <returns>
	/// <c>true</c> if [is ip address and port number unique] [the specified selected third party device]; otherwise, <c>false</c>.
	/// </returns>
	private bool IsIPAddressAndPortNumberUnique(ThirdPartyDevice selectedThirdPartyDevice, IPAddress ipAddress, ushort portNumber)
	{
		List<ThirdPartyDevice> thirdPartyDevices;
		// In HyperionOne only devices on the same processor are compared, and a clash throws; in
		// other products every third-party device in the project is compared, and a clash returns
		// false.
		if (GulliverConfiguration.Instance.ProductType == ProductType.HyperionOne)
		{
			// A device not yet assigned to a processor has nothing to clash with, so it passes.
			if (selectedThirdPartyDevice.ProcessorAssignedTo is not null)
			{
				thirdPartyDevices = selectedThirdPartyDevice.ProcessorAssignedTo.GetAssignedThirdPartyDevices().ToList();
				if (thirdPartyDevices.Any(thirdParty => thirdParty != selectedThirdPartyDevice && VerifyUniqueIPAddressAndPortNumber(thirdParty, ipAddress, portNumber)))
				{
					throw new PreValidationException(I18NStringKey.IPAddressPortNumberShouldBeUnique);
				}
			}
			else
			{
				return true;
			}
		}
		else
		{
			thirdPartyDevices = this.GetListOfThirdPartyDevices();
		}

		// In the HyperionOne branch a clash has already thrown, so this returns true there;
		// elsewhere it is false when any other device uses the same address and port.
		return !thirdPartyDevices.Any(thirdParty => thirdParty != selectedThirdPartyDevice && VerifyUniqueIPAddressAndPortNumber(thirdParty, ipAddress, portNumber));
	}

	/// <summary>
	/// Gets the list of third party devices.
	/// </summary>
	/// <returns></returns>
	private List<ThirdPartyDevice> GetListOfThirdPartyDevices()
	{
		Area rootAreaOfSystem;

		// Processor-system hierarchies start from the first processor system of the first domain,
		// others from the first domain's root area; ElementAt(0) throws if the project has no
		// domain or processor system.
		if (GulliverConfiguration.Instance.ProductType.IsProcessorSystemBasedHierarchy())
		{
			ProcessorSystem processorSystem = Project.Fetch().GetDomains().ElementAt(0).GetChildProcessorSystems().ElementAt(0);
			rootAreaOfSystem = processorSystem.RootArea;
		}
		else
		{
			rootAreaOfSystem = Project.Fetch().GetDomains().ElementAt(0).RootArea;
		}

		// Enclosures from all leaf areas are gathered, and only devices whose ObjectType is
		// ThirdPartyDevice are kept.
		IEnumerable<Area> leafAreas = rootAreaOfSystem.GetAllLeafAreas(false);
		IEnumerable<Enclosure> allEnlosures = leafAreas.SelectMany(area => area.ObservableEnclosures);

		var enclosureDevices = allEnlosures.SelectMany<Enclosure, EnclosureDevice>(enclosure => enclosure.GetEnclosureDevices().
																Where(device => device.ObjectType == ObjectType.ThirdPartyDevice)).ToList();
		// Cast relies on every device tagged ThirdPartyDevice being a ThirdPartyDevice instance;
		// any other instance would make Cast throw InvalidCastException.
		var thirdPartyDevices = enclosureDevices.Cast<ThirdPartyDevice>().ToList();

		return thirdPartyDevices;
	}

	/// <summary>
	/// Method to determine ipaddress and port number uniqueness
	/// </summary>
	/// <param name="device">Third party device</param>
	/// <param name="ipAddress">ip address of the third party device</param>
	/// <param name="portNumber">port number of the third party device</param>
	/// <returns>returns boolean value based on uniqueness</returns>
	private static bool VerifyUniqueIPAddressAndPortNumber(ThirdPartyDevice device, IPAddress ipAddress, ushort portNumber)
	{
		// Returns true for a clash, not for uniqueness: the port is the same and the address
		// equals the given one; a device with no address never clashes.
		return device.PortNumber == portNumber && device.IPAddress != null && device.IPAddress.Equals(ipAddress);
	}

}

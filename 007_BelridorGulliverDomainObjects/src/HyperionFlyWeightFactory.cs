/*
 * Shares one stored settings object of type HOS among all owners whose override parameters are
 * equal, using HyperionOverrideParameters as the key. The per-type dictionary is filled lazily
 * from the first domain's existing settings. It grows when an owner asks for values that no object
 * has yet, and it drops an entry when that object reports IsDeleted. The dictionary and the
 * constants are static per closed generic type, so each HOS type keeps its own cache. CleanUp
 * empties the cache so that the next access reloads it.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace Belridor.Gulliver.DomainObjects
{
	/// <summary>
	/// This class is a factory in the flyweight pattern for DomainObjects that contain the HyperionOverrideParameters - common
	/// settings shared by different Hyperion features like Hyperion Override Settings and Hyperion Hold Override Settings
	/// Additionally it managed the hyperionoverrideparameters and populate the default values based on the different HOS types.
	/// </summary>
	internal static class HyperionFlyWeightFactory<HOS> where HOS : HyperionOverrideSettings
	{
		#region Fields

		/// <summary>
		/// Maintains a reference of the corresponding HyperionOverrideConstants to parameterize the factory with minimal if-else statements.
		/// </summary>
		private static HyperionOverrideConstants hyperionOverrideConstants;

		/// <summary>
		/// A values holder for flyweight pattern. This will contain a unique set of values for HOS types.
		/// </summary>
		private static Dictionary<HyperionOverrideParameters, HOS> values;

		#endregion Fields

		#region Properties

		/// <summary>
		/// On first access the dictionary is built from the domain's existing children of type HOS,
		/// and each one is subscribed for deletion. Later accesses return the same dictionary until
		/// CleanUp sets it back to null.
		/// </summary>
		internal static Dictionary<HyperionOverrideParameters, HOS> Values
		{
			get
			{
				if (HyperionFlyWeightFactory<HOS>.values == null)
				{
					//Since we know that all the HyperionOverrideSettings HAVE to be direct children of domain (but to get
					//the type of HyperionOverrideSettings interface has to be provide to get the collection)
					//To keep the messages as low as possible, get the first 'Domain' instead of enumerating all children (both DB calls)
					HyperionFlyWeightFactory<HOS>.values = new Dictionary<HyperionOverrideParameters, HOS>();
					// The field is assigned before this loop because AddHyperionOverrideSettings
					// reads Values. Assigning it first stops that call from re-entering this
					// loader. Two stored objects with equal parameters would make Dictionary.Add
					// throw here.
					foreach (HyperionOverrideSettings hyperionOverrideSetting in Project.Fetch().GetDomains()[0].GetChildHyperionOverrideSettings())
					{
						if (hyperionOverrideSetting is HOS)
							HyperionFlyWeightFactory<HOS>.AddHyperionOverrideSettings((HOS)hyperionOverrideSetting);
					}
				}

				return HyperionFlyWeightFactory<HOS>.values;
			}
		}

		private static HyperionOverrideConstants HyperionOverrideConstants
		{
			get
			{
				// Cached after the first lookup; a null result is looked up again on the next
				// access.
				if (HyperionFlyWeightFactory<HOS>.hyperionOverrideConstants == null)
					HyperionFlyWeightFactory<HOS>.hyperionOverrideConstants = HyperionOverrideConstants.GetHyperionOverrideConstants(typeof(HOS));
				return HyperionFlyWeightFactory<HOS>.hyperionOverrideConstants;
			}
		}

		#endregion Properties

		#region Methods

		/// <summary>
		/// Makes the owner share the stored settings whose parameters equal the given values. A new
		/// settings object is created under the first domain only when none match. If the owner
		/// already holds equal parameters, nothing changes. Example: two owners that both ask for
		/// threshold 500 and delay 10, with the rest equal, end up holding the same object.
		/// </summary>
		internal static void UpdateHyperionOverrideSettings(uint lightLevelThreshold, uint timeUntilOverride, uint hysteresis,
			uint visorPosition, RampSlopeParameters rampSlopeParameter, IHyperionOverrideSettingsRealOwner<HOS> hyperionOverrideSettingsOwner)
		{
			// The hysteresis type comes from the HOS constants, not from the caller, so it is part
			// of every key built here.
			HyperionOverrideParameters tempParametersHolder = new HyperionOverrideParameters(lightLevelThreshold, timeUntilOverride, hysteresis,
				visorPosition, rampSlopeParameter, HyperionFlyWeightFactory<HOS>.HyperionOverrideConstants.HysteresisType);

			// A null Settings means the owner has no settings yet, so it always takes the update
			// path below.
			HyperionOverrideSettings currentHyperionOverrideSettings = (HyperionOverrideSettings)hyperionOverrideSettingsOwner.Settings;

			// Update the flyweight with new values only if the new hyperionOverrideParameters differs from the current one
			if (currentHyperionOverrideSettings == null || !currentHyperionOverrideSettings.Parameters.Equals(tempParametersHolder))
			{
				// In a flyweight if you do not have the values with you, you need create the values.
				if (HyperionFlyWeightFactory<HOS>.Values.ContainsKey(tempParametersHolder) == false)
				{
					// The new object gets its parameters before it is cached, because
					// AddHyperionOverrideSettings uses Parameters as the dictionary key.
					HOS newHyperionOverrideSettings = (HOS)Project.Fetch().GetDomains()[0].AddNewHyperionOverrideSettings<HOS>();
					newHyperionOverrideSettings.Parameters = tempParametersHolder;
					HyperionFlyWeightFactory<HOS>.AddHyperionOverrideSettings(newHyperionOverrideSettings);
				}

				// Share the Override Settings with the indicated owner.
				HyperionFlyWeightFactory<HOS>.Values[tempParametersHolder].AssignHyperionOverrideSettingsOwner(hyperionOverrideSettingsOwner);
			}
		}

		/// <summary>
		/// Stores the object under its current Parameters and subscribes to its changes so that
		/// deletion removes the entry. A second object with equal parameters makes Dictionary.Add
		/// throw ArgumentException.
		/// </summary>
		internal static void AddHyperionOverrideSettings(HOS hyperionOverrideSettings)
		{
			HyperionFlyWeightFactory<HOS>.Values.Add(hyperionOverrideSettings.Parameters, hyperionOverrideSettings);
			hyperionOverrideSettings.PropertyChanged += new PropertyChangedEventHandler(hyperionOverrideSettings_PropertyChanged);
		}

		private static void hyperionOverrideSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			HyperionOverrideSettings hyperionOverrideSettings = sender as HyperionOverrideSettings;
			// Only the IsDeleted notification counts, and other property changes are ignored. The
			// entry is removed by the object's Parameters at the time of deletion.
			if ((hyperionOverrideSettings != null) && (e.PropertyName == "IsDeleted"))
				HyperionFlyWeightFactory<HOS>.Values.Remove(hyperionOverrideSettings.Parameters);
		}

		internal static void UpdateWithDefaultValues(IHyperionOverrideSettingsRealOwner<HOS> realOwner)
		{
			// The default threshold level is turned into a number first, because the valid default
			// hysteresis is chosen from that number and the configured default hysteresis.
			uint defaultLightLevelThreshold = HyperionFlyWeightFactory<HOS>.HyperionOverrideConstants.DefaultLightLevelThreshold.GetNumericValue<HOS>();
			HyperionFlyWeightFactory<HOS>.UpdateHyperionOverrideSettings(defaultLightLevelThreshold,
				HyperionFlyWeightFactory<HOS>.HyperionOverrideConstants.DefaultTimeUntilOverride,
				Belridor.Gulliver.DomainObjects.HyperionOverrideConstants.GetValidDefaultHysteresis<HOS>(defaultLightLevelThreshold,
					HyperionFlyWeightFactory<HOS>.HyperionOverrideConstants.DefaultHysteresis),
				HyperionFlyWeightFactory<HOS>.HyperionOverrideConstants.DefaultVisorPosition,
				HyperionFlyWeightFactory<HOS>.HyperionOverrideConstants.DefaultRampSlopeParameter, realOwner);
		}

		/// <summary>
		/// Both clears and nulls the cache, so the next Values access reloads it from the project.
		/// </summary>
		internal static void CleanUp()
		{
			if (HyperionFlyWeightFactory<HOS>.values != null && HyperionFlyWeightFactory<HOS>.values.Count > 0)
				HyperionFlyWeightFactory<HOS>.values.Clear();

			HyperionFlyWeightFactory<HOS>.values = null;
		}

		/// <summary>
		/// Rewrites the threshold inside the matching keys in place. Example: with oldValue 500 and
		/// updatedValue 800, every key at 500 becomes 800, and all other keys are untouched.
		/// </summary>
		internal static void UpdateLightLevelThresholdForAllParameters(uint oldValue, uint updatedValue)
		{
			foreach (HyperionOverrideParameters parameters in HyperionFlyWeightFactory<HOS>.Values.Keys)
			{
				if (parameters.LightLevelThresholdValue == oldValue)
					parameters.LightLevelThresholdValue = updatedValue;
			}
		}

		#endregion Methods
	}
}

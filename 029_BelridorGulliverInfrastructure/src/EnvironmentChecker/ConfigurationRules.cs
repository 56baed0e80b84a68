/*
 * Holds the registry of configuration rules, keyed by app setting name, where each key maps to a
 * list with one rule object per application it covers. The Add helpers build these lists from an
 * application array or from a per-application default table. They store the lists with
 * Dictionary.Add, so registering the same key twice throws ArgumentException.
 * ConfigurationRuleManager fills the registry once and then reads it through Keys and Value.
 */
using System;
using System.Collections.Generic;

using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.Infrastructure.EnvironmentChecker
{
	internal class ConfigurationRules
	{
		/// <summary>
		/// A dictionary storing the rules - the key is the app setting key, and the value is a list of
		/// configuration rules with ruleset defined for several <see cref="GulliverApplicationId" />.
		/// </summary>
		Dictionary<string, List<ConfigurationRule>> configurationRules = new Dictionary<string, List<ConfigurationRule>>();

		public ConfigurationRules()
		{
		}

		public List<string> Keys
		{
			get
			{
				// Returns a copy, so callers can filter or change the list without touching the
				// registry.
				List<string> keys = new List<string>(configurationRules.Keys);
				return keys;
			}
		}

		public List<ConfigurationRule> Value(string key)
		{
			// An unregistered key leaves rules null, and callers receive that null.
			List<ConfigurationRule> rules = null;
			configurationRules.TryGetValue(key, out rules);
			return rules;
		}

		public void Add(string key, List<ConfigurationRule> rules)
		{
			configurationRules.Add(key, rules);
		}
		public void AddSimpleRule(string key, GulliverApplicationId[] applications, bool isVital)
		{
			List<ConfigurationRule> rules = new List<ConfigurationRule>();
			foreach (GulliverApplicationId application in applications)
			{
				// No default is supplied by this overload, so each rule gets an empty string.
				rules.Add(new SimpleConfigurationRule(application, isVital, string.Empty));
			}
			configurationRules.Add(key, rules);
		}
		public void AddSimpleRule(string key, GulliverApplicationId[] applications, bool isVital, string defaultValue)
		{
			List<ConfigurationRule> rules = new List<ConfigurationRule>();
			foreach (GulliverApplicationId application in applications)
			{
				rules.Add(new SimpleConfigurationRule(application, isVital, defaultValue));
			}
			configurationRules.Add(key, rules);
		}
		public void AddSimpleRule(string key, Dictionary<GulliverApplicationId, string> defaultValues, bool isVital)
		{
			List<ConfigurationRule> rules = new List<ConfigurationRule>();
			// Only applications present in the table get a rule; any other application has no rule
			// for this key, and the manager skips the key for it.
			foreach (GulliverApplicationId application in defaultValues.Keys)
			{
				rules.Add(new SimpleConfigurationRule(application, isVital, defaultValues[application]));
			}
			configurationRules.Add(key, rules);
		}

		public void AddListBasedRule(string key, GulliverApplicationId[] applications, string[] expectedValues, string defaultValue, bool isVital)
		{
			List<ConfigurationRule> rules = new List<ConfigurationRule>();
			foreach (GulliverApplicationId application in applications)
			{
				// Every rule in the list shares the same expectedValues array instance.
				rules.Add(new ListBasedConfigurationRule(application, isVital, expectedValues, defaultValue));
			}
			configurationRules.Add(key, rules);
		}

        public void AddAbsoluteValueBasedRule(string key, GulliverApplicationId[] applications, string expectedValue, string defaultValue,
            bool isVital)
        {
            List<ConfigurationRule> rules = new List<ConfigurationRule>();
            foreach (GulliverApplicationId application in applications)
            {
                rules.Add(new AbsoluteValueConfigurationRule(application, isVital, expectedValue));
            }
            configurationRules.Add(key, rules);
        }

		/// <summary>
		/// Arguments arrive as default, max, min but are passed on as min, max, default. The rule
		/// covers every application in allApplications, and no vital flag is passed here.
		/// </summary>
		public void AddRangeBasedRule<T>(string key, T defaultValue, T maxValue, T minValue) where T : IComparable<T>, IConvertible
		{
			List<ConfigurationRule> rules = new List<ConfigurationRule>();
			foreach (GulliverApplicationId application in ConfigurationRule.allApplications)
			{
				rules.Add(new NumericRangeConfigurationRule<T>(application, minValue, maxValue, defaultValue));
			}
			configurationRules.Add(key, rules);
		}
	}
}

/*
 * Picks the data template for each item in the project migration information list by its
 * ProjectMigrationInformationViewModel.SettingsVisibility value. Each of five values maps to its
 * own template property, which is assigned wherever the selector is declared.
 */
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Common
{
    public class ProjectMigrationInformationTemplateSelector : DataTemplateSelector
    {
        public DataTemplate PrivacySettingsItemTemplate
        {
            get;
            set;
        }
        public DataTemplate DeviceAutoUpgradeSettingsItemTemplate
        {
            get;
            set;
        }
        public DataTemplate EsnReplacementMessageTemplate
        {
            get;
            set;
        }
        public DataTemplate DaliSchedulesRemovedMessageTemplate
        {
            get;
            set;
        }
        public DataTemplate TimeZoneConfigurationTemplate
        {
            get;
            set;
        }
        /// <summary>
        /// A new SettingsVisibility value needs both a template property and a branch here, or
        /// items with that value get null.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Items that are not SettingsVisibility values fall through to null, as do values
            // without a branch; a template property that was never assigned also yields null.
            if (item is ProjectMigrationInformationViewModel.SettingsVisibility)
            {
                var settingsVisibility = (ProjectMigrationInformationViewModel.SettingsVisibility)item;
                if (settingsVisibility == ProjectMigrationInformationViewModel.SettingsVisibility.PrivacySettings)
                {
                    return PrivacySettingsItemTemplate;
                }

                if (settingsVisibility == ProjectMigrationInformationViewModel.SettingsVisibility.DeviceAutoUpdateSettings)
                {
                    return DeviceAutoUpgradeSettingsItemTemplate;
                }

                if (settingsVisibility == ProjectMigrationInformationViewModel.SettingsVisibility.EsnReplacementMessage)
                {
                    return EsnReplacementMessageTemplate;
                }

                if (settingsVisibility == ProjectMigrationInformationViewModel.SettingsVisibility.DaliSchedulesRemovedMessage)
                {
                    return DaliSchedulesRemovedMessageTemplate;
                }

                if (settingsVisibility == ProjectMigrationInformationViewModel.SettingsVisibility.TimeZoneConfigurationSettings)
                {
                    return TimeZoneConfigurationTemplate;
                }
            }
            return null;
        }
    }
}

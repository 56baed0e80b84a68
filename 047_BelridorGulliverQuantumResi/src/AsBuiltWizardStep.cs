/*
 * Models one step of the as-built wizard as a bindable object. The step type fixes the step
 * number, the localized header and the name of the region where the step's UI is loaded. The
 * status, enabled and expanded flags raise change notifications only when their value actually
 * changes. The extension class maps each step type to a header string and a region name, returning
 * an empty string for any type it does not list.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Text;

namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    /// Represents each step in the As-Built Wizard
    /// </summary>
    public class AsBuiltWizardStep : INotifyPropertyChanged
    {

        /// <summary>
        /// Backing field for AsBuiltStepStatus. Assigning the same value again raises no
        /// notification.
        /// </summary>
        ActionStatus asBuiltStepStatus;

        /// <summary>
        /// Type of the As-Built Wizard step
        /// </summary>
        public AsBuiltStepType AsBuiltStepType { get; private set; }

        /// <summary>
        /// Status of the step(RollUp status of actions inside this region)
        /// </summary>
        public ActionStatus AsBuiltStepStatus
        {
            get
            {
                return asBuiltStepStatus;
            }
            set
            {
                if(asBuiltStepStatus != value)
                {
                    asBuiltStepStatus = value;
                    OnPropertyChanged(nameof(AsBuiltStepStatus));
                }
            }
        }

        /// <summary>
        /// Step Number
        /// </summary>
        public int StepNumber { get => (int)AsBuiltStepType; }

        /// <summary>
        /// Localized Header string for the step
        /// </summary>
        public string HeaderString
        {
            get
            {
                // The header is looked up on every read, so it follows the current language. No
                // notification is raised when the language changes, which is why the view
                // refreshes the binding itself.
                return AsBuiltStepType.GetHeaderString();
            }
        }

        bool isEnabled;
        /// <summary>
        /// Indicates if this step is enabled(True) or disabled.(False)
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return isEnabled;
            }
            set
            {
                if (isEnabled != value)
                {
                    isEnabled = value;
                    OnPropertyChanged(nameof(IsEnabled));
                }
            }
        }

        bool isExpanded;
        /// <summary>
        /// True if this step is expanded, False if this step is collapsed.
        /// </summary>
        public bool IsExpanded
        {
            get
            {
                return isExpanded;
            }
            set
            {
                if (isExpanded != value)
                {
                    isExpanded = value;
                    OnPropertyChanged(nameof(IsExpanded));
                }
            }
        }

        /// <summary>
        /// Indicates the name of the region in which the step UI needs to be loaded.
        /// </summary>
        public string ContainerRegionName { get => AsBuiltStepType.GetRegionName(); }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="asBuildStepType">Type of the As-Built Wizard step</param>
        /// <param name="isEnabled">indicates if the step should be in enabled/disabled</param>
        /// <param name="isExpended">indicates if the step should be in Expanded/collapsed</param>
        public AsBuiltWizardStep(AsBuiltStepType asBuildStepType, bool isEnabled, bool isExpended)
        {
            // The type is set before the flags. The setters run, but no handler can be attached
            // yet, so no notifications fire during construction.
            this.AsBuiltStepType = asBuildStepType;
            this.IsEnabled = isEnabled;
            this.IsExpanded = isExpended;
        }

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Raises nothing when no handler is attached.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion INotifyPropertyChanged
    }

    /// <summary>
    /// As Build Wizard Step extension.
    /// </summary>
    public static class AsBuildWizardStepExtension
    {
        /// <summary>
        /// Extension method to get the header string for respective step type.
        /// </summary>
        /// <param name="asBuiltStepType"> Step type</param>
        /// <returns>it returns the localized string for header based on asBuiltSteptype</returns>
        public static string GetHeaderString(this AsBuiltStepType asBuiltStepType)
        {
            // A reader is fetched on each call. LoadLDFile maps to the Screen_LoadDFile_Body key.
            var reader = BelridorI18NReader.GetReader().GetInstance();
            switch (asBuiltStepType)
            {
                case AsBuiltStepType.LoadQFile:
                    return reader.GetString(I18NStringKey.Screen_LoadQFile_Body);
                case AsBuiltStepType.LoadLDFile:
                    return reader.GetString(I18NStringKey.Screen_LoadDFile_Body);
                case AsBuiltStepType.MapFloors:
                    return reader.GetString(I18NStringKey.Screen_MapFloors_Body);
                case AsBuiltStepType.MergeFile:
                    return reader.GetString(I18NStringKey.Screen_MergeFiles_Body);
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Extension method to get the Region name for respective step type.
        /// </summary>
        /// <param name="asBuiltStepType"> Step type</param>
        /// <returns> Region name of step type</returns>
        public static string GetRegionName(this AsBuiltStepType asBuiltStepType)
        {
            // The returned name is bound as the RegionManager region of each step's ContentControl
            // and is reported in ViewLoaded. Changing it changes where the step's UI is loaded.
            switch (asBuiltStepType)
            {
                case AsBuiltStepType.LoadQFile:
                    return "LoadQFileRegion";
                case AsBuiltStepType.LoadLDFile:
                    return "LoadLDFileRegion";
                case AsBuiltStepType.MapFloors:
                    return "MapFloorRegion";
                case AsBuiltStepType.MergeFile:
                    return "MergeProjectRegion";
                default:
                    return string.Empty;
            }
        }
    }
}

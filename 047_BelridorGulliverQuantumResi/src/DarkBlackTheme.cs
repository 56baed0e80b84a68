/*
 * Lists the resource dictionary paths that make up the dark theme: five files under the theme's
 * own folder plus six shared paths that DefaultTheme lists too. ThemeManager.GetTheme returns an
 * instance of this class when the selected theme is Themes.DarkBlack.
 */
using System.Collections.Generic;
using System.IO;

namespace Belridor.Gulliver.QuantumResi
{
    public class DarkBlackTheme : IThemeResources
    {
        /// <summary>
        /// The folder constant is declared below, but as a compile-time constant it is already set
        /// when these instance initializers run. Path.Combine adds no extra separator because the
        /// folder ends in '/', giving Resources/DarkBlackTheme/BrushResources.xaml.
        /// </summary>
        private readonly string brushResourceDictionaryName = Path.Combine(DarkBlackThemePath, "BrushResources.xaml");
        private readonly string textResourceDictionaryName = Path.Combine(DarkBlackThemePath, "TextResources.xaml");
        private readonly string iconResourceDictionaryName = Path.Combine(DarkBlackThemePath, "IconResources.xaml");
        private readonly string controlResourceDictionaryName = Path.Combine(DarkBlackThemePath, "ControlResources.xaml");

        private readonly string scalingResourceDictionaryName = Path.Combine(DarkBlackThemePath, "ScalingResources.xaml");

        private const string DarkBlackThemePath = "Resources/DarkBlackTheme/";
        private const string converterResourceDictionaryName = @"Resources/ConverterResources.xaml";
        private const string projectsettingResourceDictionaryName = @"Resources/ProjectSettingsResources.xaml";
        private const string reportResourceDictionaryName = @"Resources/ReportResources.xaml";
        private const string assignableObjecttreeviewResourceDictionaryName = @"Programming/AssignableObjectTreeViewResources.xaml";
        private const string presetResourceDictionaryName = @"Common/PresetAssignmentTreeAndGrid/PresetAssignmentGrid/Resources.xaml";
        private const string switchlegResourceDictionaryName = "Design/Loads/SwitchLegsView/LoadResources.xaml";

        public List<string> GetResources()
        {
            // Every call builds a new list of eleven paths. Its order differs from DefaultTheme's,
            // which puts the scaling dictionary before the converter and control entries.
            return new List<string> { brushResourceDictionaryName, textResourceDictionaryName, iconResourceDictionaryName, converterResourceDictionaryName, controlResourceDictionaryName, scalingResourceDictionaryName, projectsettingResourceDictionaryName, reportResourceDictionaryName, assignableObjecttreeviewResourceDictionaryName , presetResourceDictionaryName, switchlegResourceDictionaryName};
        }
    }
}

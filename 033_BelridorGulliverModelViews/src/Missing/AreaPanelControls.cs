/*
 * Declared nowhere in the first commit; written from their caller, AreaModelView
 * (AreaModelView.17.cs): the canvas editor's menu items that the area's panel-control and export
 * menus place themselves by (a menu's z-order is its rank cast to int), the numbering setup that
 * the area's alter hooks receive, the service whose kind and processor decide DisableRDB, the data
 * of one third-party shade group, and the attribute that puts a property into a property-grid
 * category.
 */
using System;

namespace Belridor.Gulliver.ModelViews
{
    public enum CanvasEditorMenuItemRank
    {
        PanelControlsAlphabet = 0,
        PanelControlsNumbering = 1,
        PanelControlsNumberingFormatting = 2,
        PanelControlsNumberingSetup = 3,
        PanelControlsNumberingSkips = 4,
        ExportToLEAPFormat = 5,
    }

    public class PanelControlsNumberingSetupViewModel
    {
    }

    public interface IService
    {
        bool IsLightAppliance { get; }

        Processor Processor { get; }
    }

    public class ThirdPartyShadeGroupData
    {
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class PropertyGridPropertyForCategoryAttribute : Attribute
    {
        public PropertyGridPropertyForCategoryAttribute(string category, string displayNameKey)
        {
            Category = category;
            DisplayNameKey = displayNameKey;
        }

        public string Category { get; }

        public string DisplayNameKey { get; }
    }
}

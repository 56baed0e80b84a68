/*
 * Exposes a manual-control template setting to bound views. Each property reads from the wrapped
 * setting or writes back to it. Button-count and raise/lower writes go through the setting's
 * update call rather than being assigned directly. The allowable lists and the raise/lower flag
 * are worked out from the setting's current state on every read, so setters and the domain-change
 * handler raise notifications for them. That keeps bound lists in step with whichever button group
 * info is now selected.
 */
namespace Belridor.Gulliver.ModelViews;

using System.Collections.ObjectModel;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure.Configuration;

public class ManualControlTemplateSettingModelView : DomainObjectModelViewBase, IParentModelViewType<AreaTemplateModelView, AreaTemplate>
{
    /// <summary>
    /// Hard cast of the base DomainObject, so the wrapped object must be a
    /// ManualControlTemplateSetting or every property read throws InvalidCastException.
    /// </summary>
    internal ManualControlTemplateSetting ManualControlTemplateSetting
    {
        get
        {
            return (ManualControlTemplateSetting)this.DomainObject;
        }
    }

    /// <summary>
    /// Gets or sets ControlType of template
    /// </summary>
    public ManualControlType ControlType
    {
        get
        {
            return this.ManualControlTemplateSetting.ControlType;
        }
        set
        {
            this.ManualControlTemplateSetting.ControlType = value;
        }
    }
    /// <summary>
    /// Gets or sets NumberOfButtons
    /// </summary>
    public int? NumberOfButtons
    {
        get
        {
            return this.ManualControlTemplateSetting.StandAloneQSTemplateButtonGroupInfo.NumberOfButtons;
        }
        set
        {
            // Nullable comparison: two nulls count as equal. An unchanged value, for example
            // setting 4 when the count is already 4, skips both the update and the notifications.
            if (this.ManualControlTemplateSetting.StandAloneQSTemplateButtonGroupInfo.NumberOfButtons != value)
            {
                // The setting receives the property name and new value and picks the matching
                // group info itself. The getter then reports whatever group info results, which
                // may not echo the value written.
                this.ManualControlTemplateSetting.UpdateStandAloneQSTemplateButtonGroupInfo(new ManualControlSettingsPropertyChangedArguement("NumberOfButtons", value));
                // Allowable group infos and the raise/lower eligibility both depend on the button
                // count, so bound lists and enablement are told to re-read.
                this.RaisePropertyChangedEvent("AllowableTemplateButtonGroupInfos");
                this.RaisePropertyChangedEvent("CanChangeRaiseLower");
            }
        }
    }
    /// <summary>
    /// Gets or sets HasRaiseLower
    /// </summary>
    public bool? HasRaiseLower
    {
        get
        {
            return this.ManualControlTemplateSetting.StandAloneQSTemplateButtonGroupInfo.HasRaiseLower;
        }
        set
        {
            if (this.ManualControlTemplateSetting.StandAloneQSTemplateButtonGroupInfo.HasRaiseLower != value)
            {
                // Same update path as the button count. Here only the allowable group list is
                // re-announced, because this setter raises no CanChangeRaiseLower notification.
                this.ManualControlTemplateSetting.UpdateStandAloneQSTemplateButtonGroupInfo(new ManualControlSettingsPropertyChangedArguement("HasRaiseLower", value));
                this.RaisePropertyChangedEvent("AllowableTemplateButtonGroupInfos");
            }
        }
    }
    /// <summary>
    /// Gets or sets StandAloneQSTemplateButtonGroupInfo
    /// </summary>
    public StandAloneQSTemplateButtonGroupInfo StandAloneQSTemplateButtonGroupInfo
    {
        get
        {
            return this.ManualControlTemplateSetting.StandAloneQSTemplateButtonGroupInfo;
        }
        set
        {
            // A null from the binding is dropped, leaving the current group info in place.
            if (value != null)
            {
                this.ManualControlTemplateSetting.StandAloneQSTemplateButtonGroupInfo = value;
            }
        }
    }
    /// <summary>
    /// These three are recomputed by the setting on each read with no caching, which is why the
    /// change notifications above and below are what refresh the UI.
    /// </summary>
    public ReadOnlyCollection<int> AllowableNumberOfButtons => this.ManualControlTemplateSetting.GetAllowableNumberOfButtons();

    public ReadOnlyCollection<StandAloneQSTemplateButtonGroupInfo> AllowableTemplateButtonGroupInfos => this.ManualControlTemplateSetting.GetAllowableTemplateButtonGroupInfos();

    public bool CanChangeRaiseLower => this.ManualControlTemplateSetting.CanChangeRaiseLower();

    protected override void DomainObject_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        switch (e.PropertyName)
        {
            // Replacing the whole group info can change its count and raise/lower values at once,
            // so every property derived from it is re-announced.
            case "StandAloneQSTemplateButtonGroupInfo":
                this.RaisePropertyChangedEvent("NumberOfButtons");
                this.RaisePropertyChangedEvent("HasRaiseLower");
                this.RaisePropertyChangedEvent("AllowableTemplateButtonGroupInfos");
                this.RaisePropertyChangedEvent("CanChangeRaiseLower");
                this.RaisePropertyChangedEvent("StandAloneQSTemplateButtonGroupInfo");
                break;
            // A new control type changes which button counts and groups are allowed and whether
            // raise/lower can change.
            case "ControlType":
                this.RaisePropertyChangedEvent("AllowableNumberOfButtons");
                this.RaisePropertyChangedEvent("AllowableTemplateButtonGroupInfos");
                this.RaisePropertyChangedEvent("CanChangeRaiseLower");
                break;
            default:
                break;
        }
        // The base handler runs for every property name, including those handled above and those
        // falling through to default.
        base.DomainObject_PropertyChanged(sender, e);
    }
}

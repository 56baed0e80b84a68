/*
 * Wraps a room template's HyperionTemplateSettings and combines it with the morning and evening
 * shade events of the parent AreaTemplateModelView. TimeClockTemplateSettings rebuilds a list of
 * at most two events from the parent each time it is read. A change to the parent's
 * AutoControlShadeTemplateType triggers that rebuild. HyperionSummary builds localized text from
 * both events, the union of their weekdays and the override flag, and recomputes it on every read.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace Belridor.Gulliver.ModelViews;

public class HyperionTemplateSettingModelView : DomainObjectModelViewBase, IParentModelViewType<AreaTemplateModelView, AreaTemplate>
{
    /// <summary>
    /// One instance lasts for the model view's whole life. The getter clears and refills it instead
    /// of replacing it, so bindings keep the same collection and receive its change notifications.
    /// </summary>
    ObservableCollection<TimeClockEventTemplateModelView> timeClockTemplateSettings = new ObservableCollection<TimeClockEventTemplateModelView>();

    protected override void InitializeMyself(DomainObjectBase domainObject)
    {
        base.InitializeMyself(domainObject);
        // ParentModelView must be non-null here. This subscription is what lets the parent's
        // AutoControlShadeTemplateType changes refresh the event list.
        ParentModelView.PropertyChanged += new PropertyChangedEventHandler(this.parentModelView_PropertyChanged);
    }

    private void parentModelView_PropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == "AutoControlShadeTemplateType")
        {
            // Bound views then read TimeClockTemplateSettings again, which rebuilds the list from
            // the parent's current events.
            OnPropertyChanged("TimeClockTemplateSettings");
        }
    }

    private string CalculateHyperionSummary()
    {
        StringBuilder summaryText = new StringBuilder();
        StringBuilder tempText = new StringBuilder();

        AreaTemplateModelView? areaTemplateModelView = ParentModelView as AreaTemplateModelView;


        // The parent must be an AreaTemplateModelView, or the null-forgiving read below throws
        // NullReferenceException. A missing event adds no days and no summary text. Only the
        // first match of each command type is used.
        TimeClockEventTemplateModelView? morningEvent = areaTemplateModelView!.TimeClockEventTemplateCollection.FirstOrDefault(TCEtemplateModelView => TCEtemplateModelView.CommandType == TimeClockEventCommandType.ShadeEventMorning);
        TimeClockEventTemplateModelView ? eveningEvent = areaTemplateModelView.TimeClockEventTemplateCollection.FirstOrDefault(TCEtemplateModelView => TCEtemplateModelView.CommandType == TimeClockEventCommandType.ShadeEventEvening);

        DayOfWeekTypes weekDays = 0;

        if ((morningEvent?.DaysOfWeek ?? DayOfWeekTypes.None) != 0 || (eveningEvent?.DaysOfWeek ?? DayOfWeekTypes.None) != 0)
        {
            // Takes the union of both events' day flags, so a day set on either event is listed
            // once. For example, morning days {A, B} and evening {B, C} give A, B, C.
            weekDays = (morningEvent?.DaysOfWeek ?? DayOfWeekTypes.None) | (eveningEvent?.DaysOfWeek ?? DayOfWeekTypes.None);

            summaryText.Append(" ");
            Array allDayOfWeekEnums = Enum.GetValues(typeof(DayOfWeekTypes));
            foreach (DayOfWeekTypes dayOfWeek in allDayOfWeekEnums)
            {
                // None is skipped, and every other enum value is listed when all its bits are in
                // the union, in the order Enum.GetValues returns.
                if (dayOfWeek != DayOfWeekTypes.None && (weekDays & dayOfWeek) == dayOfWeek)
                {
                    summaryText.Append(((DayOfWeekTypes)dayOfWeek).GetValueString() + BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.UIStrings_Comma) + " ");
                }
            }
            // Drops the final two characters, trimming the separator text appended after the last
            // day.
            summaryText.Remove(summaryText.Length - 2, 2);
        }

        // This is non-empty only when some day is set, because the days block always starts with a
        // space. Otherwise the format without days is used.
        if (summaryText.Length > 0)
        {
            tempText.Append(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.UIStrings_HyperionShortSummaryTextMorningEveningWithDays,
                morningEvent?.TimeClockEventSummaryText, eveningEvent?.TimeClockEventSummaryText, summaryText.ToString()));
        }
        else
        {
            tempText.Append(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.UIStrings_HyperionShortSummaryTextMorningEvening,
                morningEvent?.TimeClockEventSummaryText, eveningEvent?.TimeClockEventSummaryText));
        }
        if (this.HyperionOverride)
        {
            // Every ')' in the text so far becomes a space, including any inside the event
            // summaries. The override text is then appended, followed by " )" to close it again.
            tempText.Replace(")", " ");
            tempText.Append(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.UIStrings_OverrideEnabled)
                + " )").ToString();
        }
        return tempText.ToString();
    }

    internal HyperionTemplateSettings HyperionTemplateSetting { get { return (HyperionTemplateSettings)DomainObject; } }

    public ushort FacadeAngle { get => HyperionTemplateSetting.FacadeAngle; set => HyperionTemplateSetting.FacadeAngle = value; }

    public ushort MaxSunlightPenetration { get => HyperionTemplateSetting.MaxSunlightPenetration; set => HyperionTemplateSetting.MaxSunlightPenetration = value; }

    public ushort MinInterval { get => HyperionTemplateSetting.MinInterval; set => HyperionTemplateSetting.MinInterval = value; }

    public ushort OverrideTime { get => HyperionTemplateSetting.OverrideTime; set => HyperionTemplateSetting.OverrideTime = value; }

    public ushort ShadeOpenHeight { get => HyperionTemplateSetting.ShadeOpenHeight; set => HyperionTemplateSetting.ShadeOpenHeight = value; }

    public ushort ShadeClosedHeight { get => HyperionTemplateSetting.ShadeClosedHeight; set => HyperionTemplateSetting.ShadeClosedHeight = value; }

    public bool HyperionOverride { get => HyperionTemplateSetting.HyperionOverride; set => HyperionTemplateSetting.HyperionOverride = value; }

    public ushort WorkSurfaceHeight { get => HyperionTemplateSetting.WorkSurfaceHeight; set => HyperionTemplateSetting.WorkSurfaceHeight = value; }

    public ObservableCollection<TimeClockEventTemplateModelView> TimeClockTemplateSettings
    {
        get
        {
            // When the parent is not an AreaTemplateModelView, the collection is returned
            // unchanged from its last fill.
            if (ParentModelView is AreaTemplateModelView)
            {
                AreaTemplateModelView? areaTemplateModelView = ParentModelView as AreaTemplateModelView;
                timeClockTemplateSettings.Clear();
                // The morning event is always added before the evening one. A missing event is
                // simply left out, so the list holds zero, one or two items.
                TimeClockEventTemplateModelView? objMorningEvent = areaTemplateModelView?.TimeClockEventTemplateCollection.FirstOrDefault(TCEtemplateModelView => TCEtemplateModelView.CommandType == TimeClockEventCommandType.ShadeEventMorning);
                if (objMorningEvent is not null)
                {
                    timeClockTemplateSettings.Add(objMorningEvent);
                }
                TimeClockEventTemplateModelView? objEveningEvent = areaTemplateModelView?.TimeClockEventTemplateCollection.FirstOrDefault(TCEtemplateModelView => TCEtemplateModelView.CommandType == TimeClockEventCommandType.ShadeEventEvening);
                if (objEveningEvent is not null)
                {
                    timeClockTemplateSettings.Add(objEveningEvent);
                }
            }
            return timeClockTemplateSettings;

        }
    }


    public String HyperionSummary { get => CalculateHyperionSummary(); }
}

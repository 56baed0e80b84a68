/*
 * Presents one leaf condition of a conditional action: its operand property, comparison operator
 * and value choices, plus time and third-operand fields for range-based conditions. Getters read
 * through to the domain Condition. Range fields fall back to defaults when the condition is not
 * range-based. Intensity choices are converted to and from the stored second operand using the
 * first operand's control type. Edits that may replace the condition call back into the owning
 * ConditionalActionModelView, which rebuilds its flattened condition list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.ModelViews;

public class ConditionModelView : EvaluationBaseModelView
{
    internal Condition Condition => (Condition)DomainObject;

    /// <summary>
    /// Walks up the ancestors to the enclosing conditional action, whose condition list this
    /// condition rebuilds.
    /// </summary>
    public ConditionalActionModelView ParentConditionalActionModelView => (ConditionalActionModelView)GetAncestorObject(ObjectType.ConditionalAction);

    /// <summary>
    /// Null when the domain object is a plain Condition; the range and time members below test this
    /// and use fallbacks.
    /// </summary>
    internal RangeBasedCondition RangeBasedCondition => DomainObject as RangeBasedCondition;

    public int SortOrder => Condition.SortOrder;

    public ConditionObjectWrapper ConditionObjectWrapper => Condition.ConditionObjectWrapper;

    public RuntimePropertyNumberEnum FirstOperandProperty
    {
        get { return Condition.FirstOperandProperty; }
        set
        {
            // After the property is set, the parent action may be rebuilt, but that hook acts only
            // once this condition is deleted.
            Condition.FirstOperandProperty = value;
            UpdateParentConditionalActionWhenConditionReplaced();
        }
    }

    public IList<KeyValuePair<RuntimePropertyNumberEnum, string>> FirstOperandProperties
    {
        get
        {
            // Pairs each allowed runtime property with its display text. GET_SET_POINT on an
            // HVACZone that supports a single set point gets a dedicated localized label, and
            // every other property uses its enum display string.
            List<KeyValuePair<RuntimePropertyNumberEnum, string>> FirstOperands = new List<KeyValuePair<RuntimePropertyNumberEnum, string>>();

            foreach (RuntimePropertyNumberEnum runtimeProperty in Condition.FirstOperandProperties)
            {
                string displayValue;
                if (runtimeProperty == RuntimePropertyNumberEnum.GET_SET_POINT &&
                    Condition.FirstOperandObject is HVACZone &&
                    (Condition.FirstOperandObject as HVACZone).DoesSupportSingleSetPoint)
                {
                    displayValue = VisualIdManager.GetManager().GetString(I18NStringKey.HVAC_Single_SetPoint);
                }
                else
                {
                    displayValue = BelridorEnum.GetValueString(runtimeProperty);
                }

                FirstOperands.Add(new KeyValuePair<RuntimePropertyNumberEnum, string>(runtimeProperty, displayValue));
            }

            return FirstOperands;
        }
    }

    public IList<KeyValuePair<EvaluationOperator, string>> EvaluationOperators
    {
        get
        {
            ConditionObjectWrapper conditionObjectWrapper = Condition.ConditionObjectWrapper;
            IList<KeyValuePair<EvaluationOperator, string>> evaluationOperators;
            // Grouped as (LightingZone with VaseTable control) or Receptacles, and these allow
            // only Equal. Other types get operators by condition type and the current first
            // operand property, so changing that property changes this list.
            if (conditionObjectWrapper.ConditionType.Equals(ConditionType.LightingZone) && ((Zone)conditionObjectWrapper.ConditionObject).ControlType.Equals(ControlType.VaseTable) ||
                conditionObjectWrapper.ConditionType.Equals(ConditionType.Receptacles))
            {
                evaluationOperators = new List<KeyValuePair<EvaluationOperator, string>>() {new KeyValuePair<EvaluationOperator, string>(EvaluationOperator.Equal, BelridorEnum.GetValueString(EvaluationOperator.Equal))};
            }
            else
            {
                evaluationOperators = ConditionInfo.GetEvaluationOperatorsWithDisplayString(new ConditionInfo.ConditionTypeAndRuntimeProperty(conditionObjectWrapper.ConditionType, FirstOperandProperty));
            }

            return evaluationOperators;
        }
    }

    /// <summary>
    /// Rebuilt on every read from the wrapper's possible second-operand values for the current
    /// first operand property.
    /// </summary>
    public System.Collections.IList ValueList => ConditionObjectWrapper.GetSecondOperandValues(FirstOperandProperty).GetAllPossibleValueList().ToList();

    public IConditionObject FirstOperandObject => Condition.FirstOperandObject;

    public uint SecondOperand => Condition.SecondOperand;

    public uint ThirdOperand
    {
        // Returns 0 for a condition that is not range-based, and the setter then ignores the
        // value.
        get { return RangeBasedCondition?.ThirdOperand ?? 0; }
        set
        {
            if (RangeBasedCondition != null)
            {
                RangeBasedCondition.ThirdOperand = value;
            }
        }
    }

    public Enum SelectedIntensityValue
    {
        get { return GetSelectedIntensityValue(); }
        set
        {
            // Custom intensity choices leave the stored second operand untouched; only non-custom
            // choices are converted and stored. Both notifications fire either way, so the enum
            // and percent views both re-read.
            if (!IsCustomIntensityValue(value))
            {
                Condition.SecondOperand = GetIntegervalueOfIntensity(value);
            }

            OnPropertyChanged("SelectedIntensityValue");
            OnPropertyChanged("SelectedIntensityValueAsText");
        }
    }

    public string SelectedIntensityValueAsText
    {
        // Shows the stored second operand as a percent string. The setter parses the text back,
        // passing the custom-intensity string key to the parser.
        get { return SecondOperand.ConvertToPercentString(false); }
        set
        {
            Condition.SecondOperand = (uint)value.GetIntegerValueFromPercentString(I18NStringKey.ReferenceInfo_InterpreterChannel_CustomIntensity);
            OnPropertyChanged("SelectedIntensityValueAsText");
        }
    }

    private bool IsCustomIntensityValue(Enum value)
    {
        // Stays custom unless the first operand is a DomainDeviceBase; then the device's control
        // type and the command type derived from FirstOperandProperty decide.
        bool isCustom = true;

        if (FirstOperandObject is DomainDeviceBase domainDevice)
        {
            isCustom = InfoObjects.ReferenceInfo.IntensityHelperMethods.IsCustomIntensity(Convert.ToInt32(value), InfoObjects.ReferenceInfo.IntensityHelperMethods.GetAssignmentCommandType(FirstOperandProperty), domainDevice.ControlType);
        }

        return isCustom;
    }

    private uint GetIntegervalueOfIntensity(Enum value)
    {
        // Stays 0 when the first operand is not a DomainDeviceBase, so such a condition stores 0.
        uint integerValue = 0;
        if (FirstOperandObject is DomainDeviceBase domainDevice)
        {
            integerValue = (uint)InfoObjects.ReferenceInfo.IntensityHelperMethods.GetIntensityValue(
                                                            value,
                                                            InfoObjects.ReferenceInfo.IntensityHelperMethods.GetAssignmentCommandType(FirstOperandProperty),
                                                            domainDevice.ControlType);
        }

        return integerValue;
    }

    private Enum GetSelectedIntensityValue()
    {
        // Null when the first operand is not a DomainDeviceBase; otherwise the stored second
        // operand is mapped back to an intensity enum.
        Enum selectedValue = null;
        if (FirstOperandObject is DomainDeviceBase domainDevice)
        {
            selectedValue = InfoObjects.ReferenceInfo.IntensityHelperMethods.GetIntensityEnum(
                                                    (int)SecondOperand,
                                                    InfoObjects.ReferenceInfo.IntensityHelperMethods.GetAssignmentCommandType(FirstOperandProperty),
                                                    domainDevice.ControlType
                                                    );
        }

        return selectedValue;
    }

    public Belridor.Gulliver.DomainObjects.BelridorTime StartTimeType => RangeBasedCondition?.StartTimeType;

    public Belridor.Gulliver.DomainObjects.BelridorTime EndTimeType => RangeBasedCondition?.EndTimeType;

    /// <summary>
    /// For conditions that are not range-based, both clock event types default to Clock24Hr, and
    /// the offsets and times below default to 0.
    /// </summary>
    public TimeStandard StartTimeClockEventType => RangeBasedCondition?.StartTimeClockEventType ?? TimeStandard.Clock24Hr;

    public TimeStandard EndTimeClockEventType => RangeBasedCondition?.EndTimeClockEventType ?? TimeStandard.Clock24Hr;

    /// <summary>
    /// The offset and time setters write only for range-based conditions and drop the value
    /// otherwise.
    /// </summary>
    public int StartTimeOffset
    {
        get { return RangeBasedCondition?.StartTimeOffset ?? 0; }
        set
        {
            if (RangeBasedCondition != null)
            {
                RangeBasedCondition.StartTimeOffset = value;
            }
        }
    }

    public int EndTimeOffset
    {
        get { return RangeBasedCondition?.EndTimeOffset ?? 0; }
        set
        {
            if (RangeBasedCondition != null)
            {
                RangeBasedCondition.EndTimeOffset = value;
            }
        }
    }

    public uint StartTime
    {
        get { return RangeBasedCondition?.StartTime ?? 0; }
        set
        {
            if (RangeBasedCondition != null)
            {
                RangeBasedCondition.StartTime = value;
            }
        }
    }

    public uint EndTime
    {
        get { return RangeBasedCondition?.EndTime ?? 0; }
        set
        {
            if (RangeBasedCondition != null)
            {
                RangeBasedCondition.EndTime = value;
            }
        }
    }

    internal override void GetInOrderConditionList(ThreadSafeObservableCollection<ConditionModelView> conditionsInOrder)
    {
        // A leaf adds only itself. Relationships recurse through their children, so the parent's
        // list ends up holding the leaves in order.
        conditionsInOrder.Add(this);
    }

    protected override void DomainObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        base.DomainObject_PropertyChanged(sender, e);
        // A new first operand property changes both the allowed operators and the value list. A
        // new wrapper changes the value list and the second operand.
        switch (e.PropertyName)
        {
            case "FirstOperandProperty":
                RaisePropertyChangedEvent("EvaluationOperators");
                RaisePropertyChangedEvent("ValueList");
                break;
            case "ConditionObjectWrapper":
                RaisePropertyChangedEvent("ValueList");
                RaisePropertyChangedEvent("SecondOperand");
                break;
        }
    }

    public void UpdateCondition(ConditionObjectWrapper conditionObjectWrapper)
    {
        // Rewrites the domain condition from the wrapper, then lets the parent rebuild if the
        // condition ended up deleted.
        Condition.UpdateConditionUsingConditionObjectWrapper(conditionObjectWrapper);
        UpdateParentConditionalActionWhenConditionReplaced();
    }

    protected override void UpdateParentConditionalActionWhenConditionReplaced()
    {
        // Rebuilds the parent's flattened list only when this condition is deleted, so it stops
        // being listed; otherwise it does nothing.
        if (IsDeleted)
        {
            ParentConditionalActionModelView.PrepareConditionCollection();
        }
    }
}

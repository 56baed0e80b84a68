/*
 * Extends the preset assignment with its parameter behaviour. Every parameter read and write goes
 * through ChildAssignmentCommandParameterList, and this class re-exposes that list's change and
 * cleared events. HVAC helpers snap stored setpoints and drift offsets to whole converted degrees
 * while validations are suspended. The assignment subscribes to the objects its parameter values
 * point at (scenes, sequence steps, variable states, integration commands, color swatches and
 * natural shows). When one of them is deleted, renumbered or renamed, it deletes itself, rewrites
 * its parameters or falls back to unaffected programming. For time clock presets in supported
 * product types, it also forwards the assigned object's area association changes to the owning
 * time clock event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using BelridorDataReader = Belridor.PCDesigner.DatabaseAccessServices.IBelridorDataReader;

namespace Belridor.Gulliver.DomainObjects
{
    public partial class PresetAssignment : ProjectDomainObjectBase, IAssignmentCommandParameterOwner
    {
        /// <summary>
        /// Both overloads answer from the child parameter list; the array overload passes the
        /// candidate types through unchanged.
        /// </summary>
        public AssignmentCommandParameter GetAssignmentCommandParameter(Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignmentCommandParameterType parameterType)
        {
            return ChildAssignmentCommandParameterList.GetAssignmentCommandParameter(parameterType);
        }

        public AssignmentCommandParameter GetAssignmentCommandParameter(
                                                                        Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignmentCommandParameterType[]
                                                                            typesToLookFor)
        {
            return ChildAssignmentCommandParameterList.GetAssignmentCommandParameter(typesToLookFor);
        }

        /// <summary>
        /// Returns true for every command other than GoToLoadState. For GoToLoadState, the parameter is
        /// allowed only when the reference map lists it, keyed first by the assigned object's
        /// control type and then by the command type; a parameter type missing from that GoToLoadState
        /// entry yields false.
        /// </summary>
        public bool CanGoToLoadStateParameterBeUpdated(Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignmentCommandParameterType parameterType)
        {
            return AssignmentCommandType != Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignmentCommandType.GoToLoadState ||
                   Belridor.Gulliver.InfoObjects.ReferenceInfo.ControlTypeCommandTypeParameterTypeReference.Instance.
                       ControlCommandParameterReferenceMap[AssignableObject.ControlType][
                                                           AssignmentCommandType].Contains(parameterType);
        }

        /// <summary>
        /// Snaps the target setpoint first and then both drift values. Both steps run inside the
        /// block returned by SuspendValidationsBlock, which the using disposes when they finish or
        /// when one throws.
        /// </summary>
        internal void AdjustSetpointsToSingleSetPointHVACZone()
        {
            using (BusinessRuleManager.GetInstance().SuspendValidationsBlock())
            {
                AdjustTargetSetPointToIntegerValue();
                AdjustDriftValuesToIntegerValue();
            }
        }

        /// <summary>
        /// Writes 0 to HVACSingleSetPoint only when the assignment already has that parameter; no
        /// parameter is created otherwise.
        /// </summary>
        internal void UpdateHVACZoneTargetPointToUnffacted()
        {
            Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignmentCommandParameterType targetSetPointParameterType = Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignmentCommandParameterType.HVACSingleSetPoint;
            if(ObservableAssignmentCommandParameters.Any(acp => acp.ParameterType == targetSetPointParameterType))
            {
                UpdateParameter(targetSetPointParameterType, 0);
            }
        }

        /// <summary>
        /// Hands the whole assignment to AdjustSetpointsToIntegerValueCommand and runs it
        /// immediately.
        /// </summary>
        private void AdjustSetPoints()
        {
            new Commands.AdjustSetpointsToIntegerValueCommand(this).Execute();
        }

        /// <summary>
        /// Sends HVACTargetSetPoint through UpdateSetPointValue, which rounds a half step up;
        /// nothing happens when the parameter is absent.
        /// </summary>
        private void AdjustTargetSetPointToIntegerValue()
        {
            AssignmentCommandParameter assignmentCommandParameter = ObservableAssignmentCommandParameters.
                FirstOrDefault(x => x.ParameterType == Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignmentCommandParameterType.HVACTargetSetPoint);
            if (assignmentCommandParameter != null)
            {
                UpdateSetPointValue(Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignmentCommandParameterType.HVACTargetSetPoint,
                                    assignmentCommandParameter.ParameterValue);
            }
        }

        /// <summary>
        /// Sends both drift parameters through UpdateDeltaValue, which rounds a half step down.
        /// Each is looked up on its own, so a missing high drift does not stop the low one.
        /// </summary>
        private void AdjustDriftValuesToIntegerValue()
        {
            AssignmentCommandParameter assignmentCommandParameter = ObservableAssignmentCommandParameters.
                FirstOrDefault(x => x.ParameterType == Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignmentCommandParameterType.HVACHighSpareDrift);
            if (assignmentCommandParameter != null)
            {
                UpdateDeltaValue(Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignmentCommandParameterType.HVACHighSpareDrift,
                                 assignmentCommandParameter.ParameterValue);
            }

            assignmentCommandParameter = ObservableAssignmentCommandParameters.FirstOrDefault(
                x => x.ParameterType == Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignmentCommandParameterType.HVACLowSpareDrift);
            if (assignmentCommandParameter != null)
            {
                UpdateDeltaValue(Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignmentCommandParameterType.HVACLowSpareDrift,
                                 assignmentCommandParameter.ParameterValue);
            }
        }

        /// <summary>
        /// Counterpart of the single-setpoint adjustment for dual-setpoint zones. The heat and cool
        /// setpoints are each snapped with UpdateSetPointValue under suspended validation, and a
        /// missing one is skipped.
        /// </summary>
        internal void AdjustSetpointsToDualSetPointHVACZone()
        {
            using (BusinessRuleManager.GetInstance().SuspendValidationsBlock())
            {
                AssignmentCommandParameter assignmentCommandParameter =
                    ObservableAssignmentCommandParameters.FirstOrDefault(
                                                                         x =>
                                                                         x.ParameterType ==
                                                                         Belridor.Gulliver.InfoObjects.ReferenceInfo.
                                                                             AssignmentCommandParameterType.
                                                                             HVACHeatSetPoint);
                if (assignmentCommandParameter != null)
                {
                    UpdateSetPointValue(Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignmentCommandParameterType.HVACHeatSetPoint,
                                        assignmentCommandParameter.ParameterValue);
                }

                assignmentCommandParameter =
                    ObservableAssignmentCommandParameters.FirstOrDefault(
                                                                         x =>
                                                                         x.ParameterType ==
                                                                         Belridor.Gulliver.InfoObjects.ReferenceInfo.
                                                                             AssignmentCommandParameterType.
                                                                             HVACCoolSetPoint);
                if (assignmentCommandParameter != null)
                {
                    UpdateSetPointValue(Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignmentCommandParameterType.HVACCoolSetPoint,
                                        assignmentCommandParameter.ParameterValue);
                }
            }
        }

        /// <summary>
        /// Stored values are in tenths, so deltaValue is divided by 10 before the relative
        /// conversion, then rounded to the nearest half by doubling, rounding and halving. Only a
        /// half-step result is written back: it is floored, converted back, rounded to one decimal
        /// and stored times 10. Example: if the converter returns 1.3, doubling gives 2.6, rounding
        /// gives 3 and halving gives 1.5; the floor is 1, whose converted value times 10 is stored.
        /// A result that is already whole leaves the parameter untouched.
        /// </summary>
        private void UpdateDeltaValue(Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignmentCommandParameterType parameterType,
                                      int deltaValue)
        {
            double newDeltaValue = Math.Round(
                                              (double)
                                              TemperatureConverter.GetRelativeCelsius((deltaValue / 10.0)) *
                                              2.0) / 2.0;
            // After half-step rounding, a nonzero remainder can only be 0.5 or -0.5, because %
            // keeps the sign of the dividend.
            if (newDeltaValue % 1 != 0.0)
            {
                // For negative values the floor moves away from zero, so -1.5 becomes -2.
                newDeltaValue = Math.Floor(newDeltaValue);
                int newDelta = (int)(Math.Round((double)TemperatureConverter.GetRelativeFahrenheit(newDeltaValue), 1) * 10);

                UpdateParameter(parameterType, newDelta);
            }
        }

        /// <summary>
        /// Same scheme as UpdateDeltaValue, but with the absolute conversion and Math.Ceiling, so a
        /// half step goes up. Example: if GetAbsoluteCelsius returns 22.6, doubling gives 45.2,
        /// rounding gives 45 and halving gives 22.5; the ceiling 23 is converted back and stored in
        /// tenths. Math.Round rounds midpoints to even by default, so a doubled 45.5 becomes 46 and
        /// 44.5 becomes 44.
        /// </summary>
        private void UpdateSetPointValue(Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignmentCommandParameterType parameterType, int setPoint)
        {
            double setPointValue = Math.Round(
                                              Convert.ToDouble(
                                                               TemperatureConverter.
                                                                   GetAbsoluteCelsius(((double)setPoint / 10))) * 2.0) /
                                   2.0;
            if (setPointValue % 1 != 0.0)
            {
                setPointValue = Math.Ceiling(setPointValue);
                int newSetPoint = (int)
                (Math.Round(
                            Convert.ToDouble(
                                             TemperatureConverter.GetAbsoluteFahrenheit((setPointValue))), 1) * 10);
                UpdateParameter(parameterType, newSetPoint);
            }
        }

        /// <summary>
        /// Returns the parameter of that type only when its stored value equals value, otherwise
        /// null. The property-changed handler relies on this to act only when the sender is the
        /// object this assignment still references.
        /// </summary>
        private AssignmentCommandParameter GetAssignmentCommandParameterEntity(
                                                                               Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignmentCommandParameterType
                                                                                   parameterType,
                                                                               uint value)
        {
            AssignmentCommandParameter assignmentCommandParameter =
                ChildAssignmentCommandParameterList.
                    GetAssignmentCommandParameter(parameterType);

            if (assignmentCommandParameter != null && (assignmentCommandParameter.ParameterValue == value))
            {
                return assignmentCommandParameter;
            }

            return null;
        }

        /// <summary>
        /// Refreshes the dimmer-local-load flag first, because the rest depends on it. When the
        /// flag is set, the preset values are updated for the local load, and the child list gets
        /// GetIsDimmerLoadAssignmentCommandParameterEntity as its fetch delegate.
        /// </summary>
        internal void UpdateAssignmnentCommandParameterForDimmerLocalLoad()
        {
            SetPresetAssignmentAsDimmerLocalLoad();

            if (IsDimmerLocalLoad)
            {
                UpdatePresetAssignmentForDimmerLocalLoad();
                ChildAssignmentCommandParameterList.UpdateAssignmentCommandParameterFetchDelegate(
                    GetIsDimmerLoadAssignmentCommandParameterEntity);
            }
        }

        /// <summary>
        /// Removing the handler before adding it keeps exactly one subscription, even when this is
        /// called repeatedly for the same value, so one change never runs the handler twice. Values
        /// that resolve to no object are ignored.
        /// </summary>
        private void AddParameterValuePropertyChangedHandler(
                                                             Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignmentCommandParameterType parameterType,
                                                             int parameterValue)
        {
            ProjectDomainObjectBase projectDomainObjectBase =
                GetParameterValueObject(parameterType, parameterValue);
            if (projectDomainObjectBase != null)
            {
                projectDomainObjectBase.PropertyChanged -= ParameterValue_PropertyChanged;
                projectDomainObjectBase.PropertyChanged += ParameterValue_PropertyChanged;
            }
        }

        /// <summary>
        /// Looks the object up again instead of remembering it, so it needs the same type and value
        /// that were used when subscribing.
        /// </summary>
        private void RemoveParameterValuePropertyChangedHandler(
                                                                Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignmentCommandParameterType
                                                                    parameterType,
                                                                int parameterValue)
        {
            ProjectDomainObjectBase projectDomainObjectBase =
                GetParameterValueObject(parameterType, parameterValue);
            if (projectDomainObjectBase != null)
            {
                projectDomainObjectBase.PropertyChanged -= ParameterValue_PropertyChanged;
            }
        }

        /// <summary>
        /// Resolves a parameter value to the domain object it refers to. It returns null when the
        /// type has no linked object, the assigned object is the wrong kind or nothing matches.
        /// Scenes are found by number through the SceneController of an Area or ShadeGroup, and
        /// steps by scanning the sequence. The other types are fetched by id. int.MinValue is
        /// skipped for swatches and shows because this class writes it when it cuts those links.
        /// </summary>
        private ProjectDomainObjectBase GetParameterValueObject(
                                                                Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignmentCommandParameterType
                                                                    parameterType,
                                                                int parameterValue)
        {
            if (parameterType == Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignmentCommandParameterType.Scene)
            {
                if (AssignableObject is Area)
                {
                    Area area = AssignableObject as Area;
                    if (area.SceneController != null)
                    {
                        return area.SceneController.GetChildSceneByNumber(parameterValue);
                    }
                }
                else if (AssignableObject is ShadeGroup)//Scene keypad assignment to Shade
                {
                    ShadeGroup shadeGroup = AssignableObject as ShadeGroup;
                    if (shadeGroup.SceneController != null)
                    {
                        return shadeGroup.SceneController.GetChildSceneByNumber(parameterValue);
                    }
                }
            }
            else if (parameterType == Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignmentCommandParameterType.SequenceStep)
            {
                if (AssignableObject is Sequence)
                {
                    Sequence sequence = AssignableObject as Sequence;
                    // Linear scan; the first step with a matching number wins.
                    foreach (SequenceStep step in sequence.GetChildSequenceSteps())
                    {
                        if (step.StepNumber == parameterValue)
                        {
                            return step;
                        }
                    }
                }
            }
            else if (parameterType == Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignmentCommandParameterType.VariableState)
            {
                if (AssignableObject is Variable)
                {
                    return VariableState.Fetch((uint)parameterValue);
                }
            }
            else if (parameterType == Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignmentCommandParameterType.IntegrationCommand)
            {
                if (AssignableObject is ThirdPartyDevice)
                {
                    return IntegrationCommand.Fetch((uint)parameterValue);
                }
            }
            else if (parameterType == Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignmentCommandParameterType.ColorSwatch && parameterValue != int.MinValue)
            {
                if (AssignableObject is ChromaZone)
                {
                    return ColorSwatchTemplate.Fetch((uint)parameterValue);
                }
            }
            else if (parameterType == Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignmentCommandParameterType.NaturalShow && parameterValue != int.MinValue)
            {
                // Unlike the other branches, this fetch does not check what kind of object is
                // assigned.
                return NaturalShow.Fetch((uint)parameterValue);
            }

            return null;
        }

        /// <summary>
        /// Handles changes on objects that this assignment's parameter values point at. Each
        /// property name is handled in its own case, and names not listed are ignored.
        /// </summary>
        private void ParameterValue_PropertyChanged(object sender,
                                                    System.ComponentModel.PropertyChangedEventArgs e)
        {
            AssignmentCommandParameter assignmentCommandParameter = null;
            switch (e.PropertyName)
            {
                // For scenes, steps, variable states and integration commands, a deletion only
                // counts when the parameter still holds the sender's number or id. The swatch and
                // show branches do their own work and leave the parameter null, so the common
                // block below skips them.
                case "IsDeleted":
                    bool isAssociatedValueEntityDeleted = false;
                    if (sender is Scene)
                    {
                        assignmentCommandParameter = GetAssignmentCommandParameterEntity(
                                                                                         Belridor.Gulliver.InfoObjects.ReferenceInfo.
                                                                                             AssignmentCommandParameterType
                                                                                             .Scene,
                                                                                         ((Scene)sender).Number);
                    }
                    else if (sender is SequenceStep)
                    {
                        assignmentCommandParameter = GetAssignmentCommandParameterEntity(
                                                                                         Belridor.Gulliver.InfoObjects.ReferenceInfo.
                                                                                             AssignmentCommandParameterType
                                                                                             .SequenceStep,
                                                                                         ((SequenceStep)sender)
                                                                                             .StepNumber);
                    }
                    else if (sender is VariableState)
                    {
                        assignmentCommandParameter = GetAssignmentCommandParameterEntity(
                                                                                         Belridor.Gulliver.InfoObjects.ReferenceInfo.
                                                                                             AssignmentCommandParameterType
                                                                                             .VariableState,
                                                                                         ((VariableState)sender).Id);
                    }
                    else if (sender is IntegrationCommand)
                    {
                        assignmentCommandParameter = GetAssignmentCommandParameterEntity(
                                                                                     Belridor.Gulliver.InfoObjects.ReferenceInfo.
                                                                                         AssignmentCommandParameterType
                                                                                         .IntegrationCommand,
                                                                                     ((IntegrationCommand)sender).
                                                                                         Id);

                        // A command whose parent is an IntegrationCommandSet causes the whole
                        // assignment to be deleted instead of being switched to ADJ.
                        if (((IntegrationCommand)sender).BelridorParent is IntegrationCommandSet)
                        {
                            isAssociatedValueEntityDeleted = true;
                        }
                    }
                    else if (sender is ColorSwatchTemplate)
                    {
                        // Copies the swatch's current values into the explicit color parameters so
                        // the color survives the lost link. ColorSwatch is then set to
                        // int.MinValue, which GetParameterValueObject ignores, and the handler is
                        // detached from the deleted swatch.
                        ColorSwatchTemplate colorSwatchTemplate = sender as ColorSwatchTemplate;
                        SetAssignmentCommandParameter(Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignmentCommandParameterType.ColorSwatchCIE1931X, Utilities.GetCIE1931DatabaseFriendlyValue(colorSwatchTemplate.CIE1931X));
                        SetAssignmentCommandParameter(Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignmentCommandParameterType.ColorSwatchCIE1931Y, Utilities.GetCIE1931DatabaseFriendlyValue(colorSwatchTemplate.CIE1931Y));
                        SetAssignmentCommandParameter(Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignmentCommandParameterType.ColorSwatchVibrancy, colorSwatchTemplate.Vibrancy);
                        SetAssignmentCommandParameter(Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignmentCommandParameterType.AutoVibrancyMode, Convert.ToInt32(colorSwatchTemplate.IsAutoVibrancyOn));
                        SetAssignmentCommandParameter(Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignmentCommandParameterType.ColorSwatch, int.MinValue);
                        SetAssignmentCommandParameter(Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignmentCommandParameterType.ColorZoneTuningMode, colorSwatchTemplate.CCTColor);
                        colorSwatchTemplate.PropertyChanged -= ParameterValue_PropertyChanged;
                        isAssociatedValueEntityDeleted = false;
                    }
                    else if (sender is NaturalShow)
                    {
                        (sender as NaturalShow).PropertyChanged -= ParameterValue_PropertyChanged;
                        // Runs after unsubscribing from the deleted show and resets all color
                        // parameters to int.MinValue.
                        SetToUnaffectedOblaniaColorProgramming();
                    }

                    if (assignmentCommandParameter != null)
                    {
                        if (isAssociatedValueEntityDeleted)
                        {
                            Delete();
                        }
                        else
                        {
                            // When the assignment sits under Preset, then ProgrammingModel, then
                            // NaturalLightOptimizerStage, the stage default is updated and the
                            // handler returns without switching to ADJ. This path casts the
                            // assigned object to ShadeGroup, so under such a stage the assigned
                            // object must be one.
                            if (BelridorParent is Preset preset)
                            {
                                if (preset.BelridorParent is ProgrammingModel progModel)
                                {
                                    if (progModel.BelridorParent is NaturalLightOptimizerStage stage)
                                    {
                                        UpdateNLODefaultSetting(stage, (ShadeGroup)assignableObject);
                                        return;
                                    }
                                }
                            }

                            // Any other owner drops the reference by switching the command type to
                            // ADJ through SetProperty.
                            SetProperty("AssignmentCommandType", Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignmentCommandType.ADJ);
                        }
                    }
                    break;
                case "StepNumber":
                    // Writes the step's new number into the SequenceStep parameter whenever one
                    // exists, so the stored number follows a renumbered step.
                    if (sender is SequenceStep)
                    {
                        assignmentCommandParameter =
                            GetAssignmentCommandParameter(
                                                          Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignmentCommandParameterType.SequenceStep);

                        if (assignmentCommandParameter != null)
                        {
                            SetAssignmentCommandParameter(Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignmentCommandParameterType.SequenceStep,
                                                          (int)((SequenceStep)sender).StepNumber);
                        }
                    }
                    break;

                // A rename does not change the stored id, so only a change notification is raised,
                // letting listeners pick up the new name.
                case "VariableStateName":
                    assignmentCommandParameter = GetAssignmentCommandParameter(
                                                                               Belridor.Gulliver.InfoObjects.ReferenceInfo
                                                                                   .AssignmentCommandParameterType
                                                                                   .VariableState);

                    if (assignmentCommandParameter != null)
                    {
                        ((IAssignmentCommandParameterOwner)this).RaiseAssignmentCommandPropertyChanged(assignmentCommandParameter);
                    }

                    break;
                case "IntegrationCommandName":
                    assignmentCommandParameter = GetAssignmentCommandParameter(
                                                                               Belridor.Gulliver.InfoObjects.ReferenceInfo
                                                                                   .AssignmentCommandParameterType
                                                                                   .IntegrationCommand);

                    if (assignmentCommandParameter != null)
                    {
                        ((IAssignmentCommandParameterOwner)this).RaiseAssignmentCommandPropertyChanged(assignmentCommandParameter);
                    }

                    break;
            }
        }

        /// <summary>
        /// Calls MarkDirty(false) on the assignment, then forwards to the child list. The list
        /// raises AssignmentCommandParameterChanged to the handlers attached through the event
        /// below.
        /// </summary>
        void IAssignmentCommandParameterOwner.RaiseAssignmentCommandPropertyChanged(
                                                                                    AssignmentCommandParameter
                                                                                        assignmentCommandParameter)
        {
            MarkDirty(false);
            ((IAssignmentCommandParameterOwner)
             ChildAssignmentCommandParameterList).
                RaiseAssignmentCommandPropertyChanged(assignmentCommandParameter);
        }

        /// <summary>
        /// Handlers are stored on the child list rather than on this object, so a handler added
        /// here is raised by that list.
        /// </summary>
        public event AssignmentCommandParameterChangedEventHandler AssignmentCommandParameterChanged
        {
            add
            {
                ChildAssignmentCommandParameterList.AssignmentCommandParameterChanged += value;
            }
            remove
            {
                ChildAssignmentCommandParameterList.AssignmentCommandParameterChanged -= value;
            }
        }

        /// <summary>
        /// Forwards to the child list, which raises AssignmentCommandParameterListCleared to the
        /// handlers added through the event below.
        /// </summary>
        void IAssignmentCommandParameterOwner.RaiseAssignmentCommandParameterListCleared()
        {
            ((IAssignmentCommandParameterOwner)ChildAssignmentCommandParameterList).
                RaiseAssignmentCommandParameterListCleared();
        }

        public event EventHandler AssignmentCommandParameterListCleared
        {
            add
            {
                ChildAssignmentCommandParameterList.AssignmentCommandParameterListCleared += value;
            }
            remove
            {
                ChildAssignmentCommandParameterList.AssignmentCommandParameterListCleared -= value;
            }
        }

        /// <summary>
        /// Fetch delegate installed for dimmer local loads. While IsDimmerLocalLoad is set, it
        /// returns the local-load value for the type instead of the stored value; otherwise it
        /// returns parameterValue unchanged.
        /// </summary>
        private int GetIsDimmerLoadAssignmentCommandParameterEntity(
                                                                    Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignmentCommandParameterType
                                                                        parameterType, int parameterValue)
        {
            int output = parameterValue;

            if (IsDimmerLocalLoad)
            {
                output = GetPresetAssignmentValueForLocalLoad(parameterType);
            }

            return output;
        }

        /// <summary>
        /// LoadState and TurnOn both end up as LoadState. The command type is set before the loop
        /// because the loop reads it to pick the LoadState entry of the reference map. Every
        /// parameter type listed there is written with its database unaffected value, so a TurnOn
        /// assignment becomes LoadState with each of those parameters at that value. Any other
        /// command type becomes ADJ, and its parameters are left as they are.
        /// </summary>
        public void SetToUnaffectedProgramming()
        {
            if (AssignmentCommandType == Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignmentCommandType.LoadState
                || AssignmentCommandType == Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignmentCommandType.TurnOn)
            {
                AssignmentCommandType = Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignmentCommandType.LoadState;

                foreach (
                    Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignmentCommandParameterType assignmentCommandParameterType in
                        Belridor.Gulliver.InfoObjects.ReferenceInfo.ControlTypeCommandTypeParameterTypeReference.Instance.
                            ControlCommandParameterReferenceMap[AssignableObject.ControlType]
                            [
                                AssignmentCommandType])
                {
                    SetAssignmentCommandParameter(assignmentCommandParameterType,
                                                  assignmentCommandParameterType.
                                                      GetDatabaseUnaffectedValue());
                }
            }
            else
            {
                AssignmentCommandType = Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignmentCommandType.ADJ;
            }
        }

        // Oblania: Reusing the existing unaffected states of color swatch of chromazone for Natural Show, since Automation team did not do UDM changes (W=-1 to support unused value for NS).
        private void SetToUnaffectedOblaniaColorProgramming()
        {
            // Switches to LoadState and writes int.MinValue to six color parameters, including
            // ColorSwatch, so GetParameterValueObject no longer resolves a swatch for this
            // assignment.
            AssignmentCommandType = Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignmentCommandType.LoadState;
            SetAssignmentCommandParameter(Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignmentCommandParameterType.ColorSwatchCIE1931X, int.MinValue);
            SetAssignmentCommandParameter(Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignmentCommandParameterType.ColorSwatchCIE1931Y, int.MinValue);
            SetAssignmentCommandParameter(Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignmentCommandParameterType.ColorSwatchVibrancy, int.MinValue);
            SetAssignmentCommandParameter(Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignmentCommandParameterType.ColorSwatch, int.MinValue);
            SetAssignmentCommandParameter(Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignmentCommandParameterType.WarmDimMode, int.MinValue);
            SetAssignmentCommandParameter(Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignmentCommandParameterType.ColorZoneTuningMode, int.MinValue);
        }

        /// <summary>
        /// Reports invalid only when the assignment has a SingleActionProgrammingModel ancestor and
        /// that model rejects the assigned object's control type. An OpenStopCloseStop sequence is
        /// always accepted, and without such an ancestor the result is false.
        /// </summary>
        public bool IsShadeTogglePresetAssignmentInvalid()
        {
            SingleActionProgrammingModel parentSingleActionProgrammingModel =
                GetAncestorObject(ObjectType.SingleActionProgrammingModel)
                    as SingleActionProgrammingModel;

            if (parentSingleActionProgrammingModel != null
                && !(AssignableObject is Sequence sequence &&
                     sequence.SequenceType == SequenceType.OpenStopCloseStop))
            {
                return !parentSingleActionProgrammingModel.IsControlTypeCompatibleWithProgrammingModel(
                                                                                        assignableObject.ControlType);
            }

            return false;
        }

        /// <summary>
        /// Adds the area to the tracker of the nearest TimeClockEvent ancestor. It is registered
        /// only for assignments whose parent is a time clock preset, where that ancestor is
        /// expected.
        /// </summary>
        private void PresetAssignment_AreaAssociated(Area area)
        {
            IAreaBasedProgrammingTracker objectToAddAssiciation =
                GetAncestorObject(ObjectType.TimeClockEvent) as IAreaBasedProgrammingTracker;
            objectToAddAssiciation.Add(area);
        }

        /// <summary>
        /// Removes the area from the same ancestor's tracker.
        /// </summary>
        private void PresetAssignment_AreaUnAssociated(Area area)
        {
            IAreaBasedProgrammingTracker objectToRemoveAssiciation =
                GetAncestorObject(ObjectType.TimeClockEvent) as IAreaBasedProgrammingTracker;
            objectToRemoveAssiciation.Remove(area);
        }

        /// <summary>
        /// Attaches both area handlers only when three conditions hold: the product type check
        /// passes, the assigned object is area based, and the parent is a time clock preset. The
        /// unregister method tests the same three conditions, so it undoes this only while they
        /// still hold.
        /// </summary>
        private void RegisterAreaAssociatedAndAreaUnAssociatedEvents()
        {
            // see if we need to run for Reston flavour
            if (TorlanorConfiguration.Instance.ProductType.IsOfTypeIAreaTimeClockEventWrapper())
            {
                if (AssignableObject is IAreaBasedAssignableObject)
                {
                    Preset preset = BelridorParent as Preset;
                    if (preset != null && preset.IsTimeClockPreset)
                    {
                        ((IAreaBasedAssignableObject)assignableObject).AreaAssociatedEvent
                            += PresetAssignment_AreaAssociated;
                        ((IAreaBasedAssignableObject)assignableObject).AreaUnAssociatedEvent
                            += PresetAssignment_AreaUnAssociated;
                    }
                }
            }
        }

        /// <summary>
        /// Detaches the handlers under exactly the registration conditions, so it must be called
        /// before the parent or the assigned object changes.
        /// </summary>
        private void UnRegisterAreaAssociatedAndAreaUnAssociatedEvents()
        {
            // see if we need to run for Reston flavour
            if (TorlanorConfiguration.Instance.ProductType.IsOfTypeIAreaTimeClockEventWrapper())
            {
                if (AssignableObject is IAreaBasedAssignableObject)
                {
                    Preset preset = BelridorParent as Preset;
                    if (preset != null && preset.IsTimeClockPreset)
                    {
                        ((IAreaBasedAssignableObject)assignableObject).AreaAssociatedEvent
                            -= PresetAssignment_AreaAssociated;
                        ((IAreaBasedAssignableObject)assignableObject).AreaUnAssociatedEvent
                            -= PresetAssignment_AreaUnAssociated;
                    }
                }
            }
        }

        /// <summary>
        /// Under the same three conditions, registers the assigned object itself with the
        /// TimeClockEvent ancestor. The direct cast requires that ancestor to implement
        /// IAreaBasedProgrammingTracker.
        /// </summary>
        private void CreateAreaTCEventMappingList()
        {
            if (TorlanorConfiguration.Instance.ProductType.IsOfTypeIAreaTimeClockEventWrapper())
            {
                if (AssignableObject is IAreaBasedAssignableObject)
                {
                    Preset preset = BelridorParent as Preset;
                    if (preset != null && preset.IsTimeClockPreset)
                    {
                        ((IAreaBasedProgrammingTracker)
                         GetAncestorObject(ObjectType.TimeClockEvent)).AddAssignableObject
                            ((IAreaBasedAssignableObject)assignableObject);
                    }
                }
            }
        }
    }
}

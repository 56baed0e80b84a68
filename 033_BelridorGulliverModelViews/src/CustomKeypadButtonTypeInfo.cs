/*
 * Tracks the button type chosen for one component slot of a custom keypad and keeps the owning
 * device's buttons in step with it. Setting CurrentComponentNumber works out an initial type and
 * visibility without touching the device, from the parent device's existing buttons or, with no
 * parent, from the model's required button list; for components 3, 7 and 6 it also tries an
 * alternative slot. Setting SelectedCustomButtonType later records which component numbers to
 * remove and add, hands this object to the parent device's UpdateButtonsForCustomKeypad and
 * reverts the choice if that returns false. The remove and add lists are rebuilt on each change
 * and exposed through RemovingButtonComponentNumbers and NewButtonComponentNumbers.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.UIFramework;

namespace Belridor.Gulliver.ModelViews
{
    public class CustomKeypadButtonTypeInfo : NotifiableDependencyObjectBase
    {
        private int currentComponentNumber;
        private CustomKeypadButtonType selectedCustomButtonType;
        private bool isVisible;
        private ModelInfo modelInfo;
        /// <summary>
        /// Options offered for selection, replaced as a whole by AddAvailableButtonTypeOptions.
        /// </summary>
        private IList<CustomKeypadButtonType> availableButtonTypes = new List<CustomKeypadButtonType>();
        /// <summary>
        /// Component numbers the previous type occupied and the ones the new type needs.
        /// UpdateDeviceOnButtonTypeChanged rebuilds both on every type change, sometimes by
        /// swapping in a new list rather than clearing this one.
        /// </summary>
        private IList<int> removingButtonComponentNumbers = new List<int>();
        private IList<int> newButtonComponentNumbers = new List<int>();

        public IEnumerable<CustomKeypadButtonType> AvailableButtonTypes
        {
            get { return this.availableButtonTypes; }
        }

        public IEnumerable<int> RemovingButtonComponentNumbers
        {
            get { return this.removingButtonComponentNumbers; }
        }

        public IEnumerable<int> NewButtonComponentNumbers
        {
            get { return this.newButtonComponentNumbers; }
        }

        public CustomKeypadButtonType SelectedCustomButtonType
        {
            get { return selectedCustomButtonType; }
            set
            {
                // The previous type is recorded before the change so it can be restored. If
                // UpdateDeviceOnButtonTypeChanged returns false, the field goes back to it, and
                // PreviousSelectedCustomButtonType keeps that same value. Visibility is recomputed
                // and the change is announced at Render priority in both cases, so the UI re-reads
                // the value even after a revert.
                if (selectedCustomButtonType != value)
                {
                    this.PreviousSelectedCustomButtonType = selectedCustomButtonType;
                    this.selectedCustomButtonType = value;
                    if (!this.UpdateDeviceOnButtonTypeChanged())
                    {
                        this.selectedCustomButtonType = this.PreviousSelectedCustomButtonType;
                    }

                    SetVisiblity();
                    RaisePropertyChangedEventAsync("SelectedCustomButtonType", System.Windows.Threading.DispatcherPriority.Render);
                }
            }
        }

        /// <summary>
        /// True when any button covered by the selected type has programming. Line covers the
        /// button at CurrentComponentNumber, RaiseLowerLine the pair from
        /// GetCounterpartComponentNumbersForRaiseLower, and IRLine every IR button. Any other type
        /// gathers no buttons and gives false. ParentDevice must be set for the three covered
        /// types.
        /// </summary>
        public bool IsProgrammed
        {
            get
            {
                bool isButtonProgrammed = false;
                IList<KeypadButtonModelView> modifiedButtons = new List<KeypadButtonModelView>();
                switch (this.SelectedCustomButtonType)
                {
                    case CustomKeypadButtonType.Line:
                        var line = ParentDevice.KeypadButtonModelViewCollection.FirstOrDefault(x => x.ComponentNumber == this.CurrentComponentNumber);
                        if (line != null)
                            modifiedButtons.Add(line);
                        break;
                    case CustomKeypadButtonType.RaiseLowerLine:
                        // For component 7, for example, this checks buttons 18 and 19; a number
                        // with no button is skipped.
                        foreach (var componentNumber in this.GetCounterpartComponentNumbersForRaiseLower())
                        {
                            var raiseLowerLine = ParentDevice.KeypadButtonModelViewCollection.FirstOrDefault(x => x.ComponentNumber == componentNumber);
                            if (raiseLowerLine != null)
                                modifiedButtons.Add(raiseLowerLine);
                        }
                        break;
                    case CustomKeypadButtonType.IRLine:
                        modifiedButtons = ParentDevice.IRKeypadButtonModelViewCollection.ToList();
                        break;
                }
                foreach (var btn in modifiedButtons)
                {
                    if (btn != null && btn.ProgrammingModelView != null && btn.ProgrammingModelView.IsProgrammed())
                    {
                        isButtonProgrammed = true;
                        break;
                    }
                }
                return isButtonProgrammed;
            }
        }

        public bool IsVisible
        {
            get { return isVisible; }
            set
            {
                if (isVisible != value)
                {
                    isVisible = value;
                    this.OnPropertyChanged("IsVisible");
                }
            }
        }
        public ModelInfo ModelInfo
        {
            get { return modelInfo; }
            // Stored without notification. It is read only while ParentDevice is null, by the
            // CurrentComponentNumber setter and SetModelInfoCustomButtonType.
            set
            {
                if (this.modelInfo != value)
                {
                    this.modelInfo = value;
                }
            }
        }

        public ControlStationDeviceModelView ParentDevice { get; set; }

        /// <summary>
        /// Set only by the SelectedCustomButtonType setter; it holds the type in place before the
        /// latest change, even when that change was rolled back.
        /// </summary>
        public CustomKeypadButtonType PreviousSelectedCustomButtonType { get; private set; }

        public int CurrentComponentNumber
        {
            get { return currentComponentNumber; }
            set
            {
                // Picks the type for the new slot by writing the backing field directly, so no
                // device update, revert or SelectedCustomButtonType notification happens here;
                // only IsVisible may change. With a parent device, an existing button at this
                // number gives Line, or RaiseLowerLine for Sixteen to Nineteen, or IRLine for
                // TwentySeven. Otherwise the alternative-slot lookup runs, and if it finds
                // nothing, both the type and IsVisible keep their earlier values.
                if (currentComponentNumber != value)
                {
                    currentComponentNumber = value;
                    if (ParentDevice != null)
                    {
                        var updatebtn = ParentDevice.KeypadButtonModelViewCollection.Any((btnMV) =>
                        {
                            return btnMV.ComponentNumber == currentComponentNumber;
                        });
                        if (updatebtn)
                        {
                            selectedCustomButtonType = CustomKeypadButtonType.Line;
                            switch (currentComponentNumber)
                            {
                                case (int)ComponentNumbers.Sixteen:
                                case (int)ComponentNumbers.Seventeen:
                                case (int)ComponentNumbers.Eighteen:
                                case (int)ComponentNumbers.Nineteen:
                                    selectedCustomButtonType = CustomKeypadButtonType.RaiseLowerLine;
                                    break;
                                case (int)ComponentNumbers.TwentySeven:
                                    selectedCustomButtonType = CustomKeypadButtonType.IRLine;
                                    break;
                            }
                            this.IsVisible = true;
                        }
                        else
                        {
                            this.SetControlStationCustomButtonType();
                        }
                    }
                    else
                    {
                        // Without a parent device, ModelInfo must be set and only non-optional
                        // buttons count. In this branch only Eighteen and Nineteen map to
                        // RaiseLowerLine, not Sixteen or Seventeen.
                        if (ModelInfo.ButtonInfoList.Any((btnMV) =>
                        {
                            return btnMV.ComponentNumber == currentComponentNumber && btnMV.IsOptional == false;
                        }))
                        {
                            selectedCustomButtonType = CustomKeypadButtonType.Line;
                            if (currentComponentNumber == (int)ComponentNumbers.Eighteen || currentComponentNumber == (int)ComponentNumbers.Nineteen)
                            {
                                selectedCustomButtonType = CustomKeypadButtonType.RaiseLowerLine;
                            }
                            else if (currentComponentNumber == (int)ComponentNumbers.TwentySeven)
                            {
                                selectedCustomButtonType = CustomKeypadButtonType.IRLine;
                            }
                            this.IsVisible = true;
                        }
                        else
                        {
                            this.SetModelInfoCustomButtonType();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Visible only when the parent device already has a keypad button at the current number,
        /// and hidden when there is no parent device; the selected type plays no part.
        /// </summary>
        private void SetVisiblity()
        {
            var isBtnVisible = false;
            if (this.ParentDevice != null)
            {
                var updatebtn = this.ParentDevice.KeypadButtonModelViewCollection.Any((btnMV) =>
                {
                    return btnMV.ComponentNumber == currentComponentNumber;
                });
                if (updatebtn)
                {
                    isBtnVisible = true;
                }
            }
            this.IsVisible = isBtnVisible;
        }

        /// <summary>
        /// Requires ParentDevice; true only on a QS custom keypad that already has a button with
        /// the given number.
        /// </summary>
        private bool IsComponentNumberExistForSeeTouch(int componentNumber)
        {
            return ParentDevice.IsQSCustomKeypad() && this.ParentDevice.KeypadButtonModelViewCollection.Any((btnMV) =>
            {
                return btnMV.ComponentNumber == componentNumber;
            });
        }

        /// <summary>
        /// Fills the two lists and lets the parent device's answer decide whether the new type
        /// stands. RaiseLowerLine stands for its counterpart pair, any other type except None for
        /// the current number alone, and None adds nothing. Example: on component 3, going from
        /// Line to RaiseLowerLine gives removing [3] and new [16, 17]; on a QS custom keypad the
        /// top raise/lower update then runs before UpdateButtonsForCustomKeypad.
        /// </summary>
        protected bool UpdateDeviceOnButtonTypeChanged()
        {
            this.removingButtonComponentNumbers.Clear();
            this.newButtonComponentNumbers.Clear();
            if (this.PreviousSelectedCustomButtonType != CustomKeypadButtonType.None)
            {
                if (this.PreviousSelectedCustomButtonType == CustomKeypadButtonType.RaiseLowerLine)
                {
                    this.removingButtonComponentNumbers = this.GetCounterpartComponentNumbersForRaiseLower();
                }
                else
                {
                    this.removingButtonComponentNumbers.Add(this.CurrentComponentNumber);
                }
            }
            if (this.SelectedCustomButtonType != CustomKeypadButtonType.None)
            {
                if (this.SelectedCustomButtonType == CustomKeypadButtonType.RaiseLowerLine)
                {
                    this.newButtonComponentNumbers = this.GetCounterpartComponentNumbersForRaiseLower();
                }
                else
                {
                    this.newButtonComponentNumbers.Add(this.CurrentComponentNumber);
                }
            }
            if (currentComponentNumber == 3 && ParentDevice.IsQSCustomKeypad())
            {
                if (SelectedCustomButtonType == CustomKeypadButtonType.RaiseLowerLine || PreviousSelectedCustomButtonType == CustomKeypadButtonType.RaiseLowerLine)
                {
                    ParentDevice.UpdateCustomKeypadModelOnTopRaiseLowerChange();
                }
            }

            return this.ParentDevice.UpdateButtonsForCustomKeypad(this);
        }

        /// <summary>
        /// ToList copies the sequence into a new list, so later changes to the caller's collection
        /// don't reach AvailableButtonTypes; no change notification is raised.
        /// </summary>
        public void AddAvailableButtonTypeOptions(IEnumerable<CustomKeypadButtonType> buttonTypes)
        {
            this.availableButtonTypes = buttonTypes.ToList();
        }

        /// <summary>
        /// For slots 3, 7 and 6, checks whether the alternative slot (Seventeen, Nineteen or
        /// TwentySeven) exists on a QS custom keypad. If it does, this selects IRLine for
        /// TwentySeven or RaiseLowerLine for the others and shows the slot. Any other number, or a
        /// missing alternative, changes nothing.
        /// </summary>
        private void SetControlStationCustomButtonType()
        {
            if (IsAlternativeButtons())
            {
                var alternativeComponentNumbers = GetAlternativeComponentNumbers();
                if (this.IsComponentNumberExistForSeeTouch((int)alternativeComponentNumbers))
                {
                    if (alternativeComponentNumbers == ComponentNumbers.TwentySeven)
                    {
                        selectedCustomButtonType = CustomKeypadButtonType.IRLine;
                    }
                    else
                    {
                        selectedCustomButtonType = CustomKeypadButtonType.RaiseLowerLine;
                    }

                    this.IsVisible = true;
                }
            }
        }

        /// <summary>
        /// Same mapping as SetControlStationCustomButtonType, but it checks the model's
        /// non-optional buttons instead of the device's keypad buttons.
        /// </summary>
        private void SetModelInfoCustomButtonType()
        {
            if (IsAlternativeButtons())
            {
                var alternativeComponentNumbers = GetAlternativeComponentNumbers();
                if (ModelInfo.ButtonInfoList.Any((btnMV) =>
                {
                    return btnMV.ComponentNumber == (int)alternativeComponentNumbers && btnMV.IsOptional == false;
                }))
                {
                    if (alternativeComponentNumbers == ComponentNumbers.TwentySeven)
                    {
                        selectedCustomButtonType = CustomKeypadButtonType.IRLine;
                    }
                    else
                    {
                        selectedCustomButtonType = CustomKeypadButtonType.RaiseLowerLine;
                    }

                    this.IsVisible = true;
                }
            }
        }

        /// <summary>
        /// True only for component numbers 3, 7 and 6, the slots GetAlternativeComponentNumbers
        /// maps.
        /// </summary>
        private bool IsAlternativeButtons()
        {
            bool isAlternativeButtons = false;
            if (this.currentComponentNumber == 3)
            {
                isAlternativeButtons = true;
            }
            else if (this.currentComponentNumber == 7)
            {
                isAlternativeButtons = true;
            }
            else if (this.currentComponentNumber == 6)
            {
                isAlternativeButtons = true;
            }
            return isAlternativeButtons;
        }

        /// <summary>
        /// Maps 3 to Seventeen, 7 to Nineteen and 6 to TwentySeven. Any other number gives None,
        /// which callers avoid by checking IsAlternativeButtons first.
        /// </summary>
        private ComponentNumbers GetAlternativeComponentNumbers()
        {
            var alternativeComponentNumbers = ComponentNumbers.None;
            if (this.currentComponentNumber == 3)
            {
                alternativeComponentNumbers = ComponentNumbers.Seventeen;
            }
            else if (this.currentComponentNumber == 7)
            {
                alternativeComponentNumbers = ComponentNumbers.Nineteen;
            }
            else if (this.currentComponentNumber == 6)
            {
                alternativeComponentNumbers = ComponentNumbers.TwentySeven;
            }
            return alternativeComponentNumbers;

        }

        /// <summary>
        /// Returns a new list on each call: 16 and 17 for components 3, 16 and 17, and 18 and 19 for
        /// every other number, so components 7 and 19 both give [18, 19].
        /// </summary>
        private List<int> GetCounterpartComponentNumbersForRaiseLower()
        {
            List<int> counterpartComponentNumbersForRaiseLower = new List<int>();
            if (this.currentComponentNumber == 3 || this.currentComponentNumber == 16 || this.currentComponentNumber == 17)
            {
                counterpartComponentNumbersForRaiseLower.Add(16);
                counterpartComponentNumbersForRaiseLower.Add(17);
            }
            else
            {
                counterpartComponentNumbersForRaiseLower.Add(18);
                counterpartComponentNumbersForRaiseLower.Add(19);
            }
            return counterpartComponentNumbersForRaiseLower;
        }
    }
}

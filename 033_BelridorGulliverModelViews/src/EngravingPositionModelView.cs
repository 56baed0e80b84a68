/*
 * Wraps one EngravingPosition domain object for the engraving views, passing most members straight
 * through and adding side effects on edits. Setting Text or Text2 raises the change and compares
 * old and new text with the shared SpellChecker, so the project's spelling error count can be
 * flagged for recount. Those setters, and IconCharacter, may also request an engraving report
 * refresh. Changes coming from the domain object keep the cached EngravingStyleModelView current,
 * and on GrafikT hybrid keypad devices they make the ancestor device update its engraving rule
 * line. Ancestors are found with GetAncestorObject, and each helper that needs one does nothing or
 * returns false when none is found.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using System.ComponentModel;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Windows;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.ModelViews
{
    public class EngravingPositionModelView : DomainObjectModelViewBase,
                                     IParentModelViewType<ControlStationModelView, ControlStation>,
                                       IParentModelViewType<ControlStationDeviceModelView, ControlStationDevice>,
                                       IParentModelViewType<KeypadButtonModelView, KeypadButton>,
                                       IParentModelViewType<KeypadButtonModelView, DynamicKeypadButton>,
                                       IParentModelViewType<KeypadButtonModelView, PhantomKeypadButton>,
                                       IParentModelViewType<KeypadButtonModelView, VoiceCommandButton>,
                                       IParentModelViewType<ContactClosureInputSensorConnectionModelView, ContactClosureInputSensorConnection>
    {
        /// <summary>
        /// The names of the domain object's properties whose changes this model view follows.
        /// </summary>
        private static class Property
        {
            public const string ButtonEngravingOption = "ButtonEngravingOption";
            public const string EngravingStyle = "EngravingStyle";
            public const string IconCharacter = "IconCharacter";
            public const string Text = "Text";
            public const string Text2 = "Text2";
        }

        private EngravingPosition EngravingPosition
        {
            get
            {
                // Every member reads through this cast, so the wrapped domain object must be an
                // EngravingPosition.
                return (EngravingPosition)this.DomainObject;
            }
        }

        /// <summary>
        /// Property reference
        /// </summary>
        public ButtonEngravingOption ButtonEngravingOption
        {
            get { return EngravingPosition.ButtonEngravingOption; }
            set { this.EngravingPosition.ButtonEngravingOption = value; }
        }

        protected override void InitializeMyself(DomainObjectBase domainObject)
        {
            base.InitializeMyself(domainObject);
            // Resolves the style model view only after the base has attached the domain object,
            // since UpdateEngravingStyleModelView reads the style from it.
            this.UpdateEngravingStyleModelView();
        }

        private static SpellChecker SpellChecker
        {
            get
            {
                // Every position shares the one SpellChecker instance.
                return SpellChecker.Instance;
            }
        }

        /// <summary>
        /// Property reference
        /// </summary>
        public EngravingIconPosition IconPosition
        {
            get { return this.EngravingPosition.IconPosition; }
            set
            {
                this.EngravingPosition.IconPosition = value;
            }
        }

        /// <summary>
        /// Property reference
        /// </summary>
        public char? IconCharacter
        {
            get { return this.EngravingPosition.IconCharacter; }
            set
            {
                this.EngravingPosition.IconCharacter = value;
                // A new icon character may require the engraving report to be rebuilt;
                // RefreshEngravingReport decides when.
                this.RefreshEngravingReport();
            }
        }

        /// <summary>
        /// Property reference
        /// </summary>
        public string IconText
        {
            get { return this.EngravingPosition.IconText; }
            set { this.EngravingPosition.IconText = value; }
        }

        protected override void DomainObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Base handling runs first, then the extra work for the properties below.
            base.DomainObject_PropertyChanged(sender, e);

            switch (e.PropertyName)
            {
                case Property.EngravingStyle:
                    this.UpdateEngravingStyleModelView();
                    break;

                case Property.Text:
                case Property.Text2:
                case Property.IconCharacter:
                    // On a GrafikT hybrid keypad, text and icon changes make the device recompute
                    // its rule line maximum width. Other devices, and positions without a device
                    // ancestor, are skipped.
                    ControlStationDeviceModelView controlStationDeviceModelView = this.GetAncestorObject(ObjectType.ControlStationDevice) as ControlStationDeviceModelView;
                    if (controlStationDeviceModelView != null && controlStationDeviceModelView.IsGrafikTHybridKeypad)
                    {
                        controlStationDeviceModelView.UpdateEngravingRuleLineMaxWidth();
                    }
                    break;
                case Property.ButtonEngravingOption:
                    ControlStationDeviceModelView deviceModelView = this.GetAncestorObject(ObjectType.ControlStationDevice) as ControlStationDeviceModelView;
                    if (deviceModelView != null && deviceModelView.IsGrafikTHybridKeypad)
                    {
                        // On such a keypad, a changed engraving option refreshes the whole rule
                        // line, not just its width.
                        deviceModelView.RefreshEngravingRuleLine();
                    }
                    break;
                default:
                    break;
            }
        }

        private void UpdateEngravingStyleModelView()
        {
            // A null style leaves the previously resolved model view in place. Otherwise the cache
            // supplies the model view for the style object.
            if (this.EngravingPosition.EngravingStyle != null)
            {
                this.EngravingStyleModelView = ModelViewCache.GetModelView<EngravingStyleModelView>(this.EngravingPosition.EngravingStyle);
            }
        }

        /// <summary>
        /// Set only by UpdateEngravingStyleModelView, and the setter raises no change notification
        /// of its own.
        /// </summary>
        public EngravingStyleModelView EngravingStyleModelView { get; private set; }

        /// <summary>
        /// Property reference
        /// </summary>
        public string Text
        {
            get { return this.EngravingPosition.Text; }
            set
            {
                // The old text is captured before assigning so the spell check can compare the
                // text before and after the edit.
                string oldText = this.EngravingPosition.Text;

                this.EngravingPosition.Text = value;
                this.OnPropertyChanged(Property.Text);

                // Compares against the stored text read back from the domain object rather than
                // against value.
                VerifyIfTextIsSpelledCorrectly(oldText, this.EngravingPosition.Text);
                this.RefreshEngravingReport();
            }
        }

        public string UserEngravedText
        {
            get { return this.EngravingPosition.UserEngravedText; }
        }

        public string CompleteUserEngravedText
        {
            get { return this.EngravingPosition.CompleteUserEngravedText; }
        }

        /// <summary>
        /// Property reference
        /// </summary>
        public string Text2
        {
            get { return this.EngravingPosition.Text2; }
            set
            {
                string oldText = this.EngravingPosition.Text2;

                this.EngravingPosition.Text2 = value;
                this.OnPropertyChanged(Property.Text2);

                VerifyIfTextIsSpelledCorrectly(oldText, this.EngravingPosition.Text2);
                this.RefreshEngravingReport();
            }
        }

        private static void VerifyIfTextIsSpelledCorrectly(string oldText, string newText)
        {
            // Checks the old text first; if the checker rejects any of its words, the project flag
            // is set without looking at the new text. Example: old text with one rejected word
            // sets the flag at once; old text all accepted and new text with a rejected word sets
            // it in the second pass. When both are accepted, the flag is left as it was and is
            // never cleared here.
            var wordsBefore =
                    StringUtilities.GetPositionAndWordPairsFromSentence(oldText).Where(indexWordPair => !SpellChecker.SpelledCorrectly(indexWordPair.Value));

            if (wordsBefore.Count() > 0)
            {
                ProjectModelView.GetInstance.DoesSpellingErrorsCountNeedToBeUpdated = true;
            }
            else
            {
                var wordsAfter =
                    StringUtilities.GetPositionAndWordPairsFromSentence(newText).Where(indexWordPair => !SpellChecker.SpelledCorrectly(indexWordPair.Value));

                if (wordsAfter.Count() > 0)
                {
                    ProjectModelView.GetInstance.DoesSpellingErrorsCountNeedToBeUpdated = true;
                }
            }
        }

        private void RefreshEngravingReport()
        {
            ControlStationModelView controlStationModelView = GetAncestorObject(ObjectType.ControlStation) as ControlStationModelView;

            // A refresh is requested only when the control station's support for the engraving
            // view differs from whether it is currently shown there. A position with no control
            // station ancestor is ignored.
            if (controlStationModelView != null && controlStationModelView.IsSupportedForEngravingView != controlStationModelView.IsControlStationShownInEngravingView)
            {
                ProjectModelView.GetInstance.RefreshEngravingReport = true;
            }
        }

        public bool IsEngraved
        {
            get { return this.EngravingPosition.IsEngraved; }
        }

        public bool HasTextEngraving
        {
            get { return this.EngravingPosition.HasTextEngraving; }
        }

        public EngravingPositionInfo PositionInfo
        {
            get { return this.EngravingPosition.PositionInfo; }
        }

        public bool HasIconEngraving
        {
            get { return this.EngravingPosition.HasIconEngraving; }
        }

        public bool IsIconEngravingSupported
        {
            get { return this.EngravingPosition.IsIconEngravingSupported; }
        }

        public bool IsPalladiomKeypadEngraving
        {
            get
            {
                // Returns false when there is no device ancestor.
                ControlStationDeviceModelView controlStationDeviceModelView = this.GetAncestorObject(ObjectType.ControlStationDevice) as ControlStationDeviceModelView;

                if (controlStationDeviceModelView != null)
                {
                    return controlStationDeviceModelView.IsPalladiomKeypad;
                }

                return false;
            }
        }

        /// <summary>
        /// Property reference
        /// </summary>
        public EngravingContentPosition ContentPosition
        {
            get { return this.EngravingPosition.ContentPosition; }
            set
            {
                this.EngravingPosition.ContentPosition = value;
                // Raised with a literal property name.
                this.OnPropertyChanged("ContentPosition");
            }
        }

        public IEnumerable<EngravingContentPosition> ValidContentPositionsList
        {
            get { return this.EngravingPosition.ValidContentPositionsList; }
        }

        public bool IsSingleLineOfText
        {
            get
            {
                ControlStationDeviceModelView controlStationDeviceModelView = this.GetAncestorObject(ObjectType.ControlStationDevice) as ControlStationDeviceModelView;
                // True only for a PalladiomKeypadWithAdvancedEngraving device whose option is
                // TextOnly or OneLineOfText and whose second line is null or empty. Example:
                // OneLineOfText with an empty Text2 gives true; the same option with Text2 set to
                // "Room" gives false. Every other case, including no device ancestor, is false.
                if (controlStationDeviceModelView != null && controlStationDeviceModelView.ControlStationDevice.IsPalladiomKeypadWithAdvancedEngraving())
                {
                    if (this.ButtonEngravingOption == ButtonEngravingOption.TextOnly ||
                        this.ButtonEngravingOption == ButtonEngravingOption.OneLineOfText)
                    {
                        return string.IsNullOrEmpty(this.Text2);
                    }
                }

                return false;
            }
        }

		public uint EngravingSlotNumber
        {
            // Slot number held on the position itself; PositionIndependentEngravingSlotNumber
            // below reads it from PositionInfo instead.
            get { return EngravingPosition.EngravingSlotNumber; }
        }

	    public uint PositionIndependentEngravingSlotNumber
	    {
			get { return EngravingPosition.PositionInfo.EngravingSlotNumber; }
		}

        /// <summary>
        /// Delegates the check to the domain object without changing the text.
        /// </summary>
        public bool CanSetText(string text)
        {
            return this.EngravingPosition.CanSetText(text);
        }

        public void SetButtonEngravingOption()
        {
            this.EngravingPosition.SetButtonEngravingOption();
        }
        public void SetDefaultEngravingAccordingToButtonEngravingOption()
        {
            this.EngravingPosition.SetDefaultEngravingAccordingToButtonEngravingOption();
        }
    }
}

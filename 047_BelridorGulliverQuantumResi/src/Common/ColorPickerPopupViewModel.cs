/*
 * Backs the colour-picker popup. An InitializeColorPicker UI event fills its colour options,
 * selection, name, label and change callbacks from a keyed dictionary, and edits made in the popup
 * are passed back through those callbacks. CleanUp runs when the popup closes and again at the
 * start of every initialisation, so values and callbacks do not carry over between uses.
 * UsedColorOptions tracks which options are taken, and the current selection counts as one of
 * them.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.Common
{
    public class ColorPickerPopupViewModel : ViewModelBase
    {
        private List<string> allColorOptions = new List<string>();
        private List<string> usedColorOptions = new List<string>();
        private string selectedColorOption =string.Empty;
        private bool showName;
        private string name =string.Empty;
        private string label =string.Empty;

        /// <summary>
        /// Callbacks supplied by the initialising caller; each one receives the new value of its
        /// property.
        /// </summary>
        private Action<string> OnSelectedColorOptionChanged;
        private Action<string> OnNameChanged;
        private Action<string> OnLabelChanged;

        public ColorPickerPopupViewModel()
        {
            
        }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();

            // Only InitializeColorPicker events whose UIContext is AreaFunction or Riser reach the
            // handler; all others are ignored.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(
                (args) => OnInitializeColorPicker(args),
                (UICommunicationType)QuantumResiUICommunicationType.InitializeColorPicker, (args) => args.UIContext == QuantumResiUIContext.AreaFunction || args.UIContext == QuantumResiUIContext.Riser);
        }

        public ICommand ClosPupupViewCommand { get; private set; }

        /// <summary>
        /// Closes the popup by its view name, then resets state so the callbacks from this use are
        /// not called by a later edit.
        /// </summary>
        private void OnClosePopupView(object parameter)
        {
            ClosePopupView(nameof(ColorPickerPopupView));
            CleanUp();
        }

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();

            ClosPupupViewCommand = new DelegateCommand<object>(OnClosePopupView);
        }

        public List<string> UsedColorOptions
        {
            get { return usedColorOptions; }
            private set
            {
                allColorOptions = value;
                RaisePropertyChangedEvent(nameof(UsedColorOptions));
            }
        }

        public List<string> AllColorOptions
        {
            get { return allColorOptions; }
        }

        public string SelectedColorOption
        {
            get { return selectedColorOption; }
            set
            {
                SetSelectedColorOption(value);
            }
        }

        public bool ShowName
        {
            get { return showName; }
            set
            {
                showName = value;
                RaisePropertyChangedEvent(nameof(ShowName));
            }
        }

        public string Name
        {
            get { return name; }
            set
            {
                // The callback runs before the field changes, so during the call Name still
                // returns the previous value.
                if(OnNameChanged != null)
                {
                    OnNameChanged(value);
                }
                name = value;
                RaisePropertyChangedEvent(nameof(Name));
            }
        }

        public string Label
        {
            get { return label; }
            set
            {
                // Same order as Name: the callback runs before the new label is stored.
                if (OnLabelChanged != null)
                {
                    OnLabelChanged(value);
                }
                label = value;
                RaisePropertyChangedEvent(nameof(Label));
            }
        }

        /// <summary>
        /// Swaps the old selection for the new one in the used list, then stores the value, raises
        /// the change and calls the callback. An unchanged value does nothing. Example: used holds
        /// Red and Blue and the selection is Red, so the new value Green leaves Blue and Green. The
        /// new value is appended without a check, so it appears twice if it was already listed.
        /// </summary>
        private void SetSelectedColorOption(string newValue)
        {
            if (selectedColorOption != newValue)
            {
                if (UsedColorOptions != null)
                {
                    if (UsedColorOptions.Contains(selectedColorOption))
                    {
                        UsedColorOptions.Remove(selectedColorOption);
                    }
                    UsedColorOptions.Add(newValue);

                    RaisePropertyChangedEvent(nameof(UsedColorOptions));
                }

                selectedColorOption = newValue;
                RaisePropertyChangedEvent(nameof(SelectedColorOption));

                if (OnSelectedColorOptionChanged != null)
                {
                    OnSelectedColorOptionChanged(selectedColorOption);
                }
            }
        }

        /// <summary>
        /// Resets first, then reads each dictionary entry by its exact key, skipping null values
        /// and unknown keys. Fields are written directly, so the name and label callbacks are not
        /// called during setup and the order of the keys does not matter.
        /// </summary>
        private void OnInitializeColorPicker(UICommunicationEventArgs obj)
        {
            CleanUp();

            if (obj != null && obj.Data != null)
            {
                Dictionary<string, object> data = obj.Data as Dictionary<string, object>;
                if(data != null)
                {
                    foreach (var entry in data)
                    {
                        if (entry.Value != null)
                        {
                            switch (entry.Key)
                            {
                                case "AllColorOptions":
                                    allColorOptions = new();
                                    // The value must be a sequence of strings; the list is rebuilt
                                    // from it rather than keeping the caller's collection.
                                    allColorOptions.AddRange(entry.Value as IEnumerable<string>);
                                    RaisePropertyChangedEvent(nameof(AllColorOptions));
                                    break;
                                case "UsedColorOptions":
                                    usedColorOptions = new();
                                    usedColorOptions.AddRange(entry.Value as IEnumerable<string>);
                                    RaisePropertyChangedEvent(nameof(UsedColorOptions));
                                    break;
                                case "SelectedColorOption":
                                    selectedColorOption = entry.Value as string;
                                    RaisePropertyChangedEvent(nameof(SelectedColorOption));
                                    break;
                                case "OnSelectedColorOptionChanged":
                                    OnSelectedColorOptionChanged = entry.Value as Action<string>;
                                    break;
                                case "ShowName":
                                    // Unboxed directly, so this value must be a bool.
                                    showName = (bool)entry.Value;
                                    RaisePropertyChangedEvent(nameof(ShowName));
                                    break;
                                case "Name":
                                    name = entry.Value as string;
                                    RaisePropertyChangedEvent(nameof(Name));
                                    break;
                                case "Label":
                                    label = entry.Value as string;
                                    RaisePropertyChangedEvent(nameof(Label));
                                    break;
                                case "OnNameChanged":
                                    OnNameChanged = entry.Value as Action<string>;
                                    break;
                                case "OnLabelChanged":
                                    OnLabelChanged = entry.Value as Action<string>;
                                    break;
                            }
                        }
                    }
                }                
            }
        }

        /// <summary>
        /// The selection field is reset without a notification or callback. The Name and Label
        /// fields are reset directly with a notification, so no name or label callback is called
        /// before the delegates are dropped.
        /// </summary>
        private void CleanUp()
        {
            allColorOptions.Clear();
            usedColorOptions.Clear();
            selectedColorOption = string.Empty;
            name = string.Empty;
            RaisePropertyChangedEvent(nameof(Name));
            ShowName = false;
            label = string.Empty;
            RaisePropertyChangedEvent(nameof(Label));
            if (OnSelectedColorOptionChanged != null)
            {
                // Every delegate in the multicast list is unsubscribed before the field is set to
                // null.
                foreach (var action in OnSelectedColorOptionChanged.GetInvocationList())
                {
                    OnSelectedColorOptionChanged -= (Action<string>)action;
                }
                OnSelectedColorOptionChanged = null;
            }
            if (OnNameChanged != null)
            {
                foreach (var action in OnNameChanged.GetInvocationList())
                {
                    OnNameChanged -= (Action<string>)action;
                }
                OnNameChanged = null;
            }
            if (OnLabelChanged != null)
            {
                foreach (var action in OnLabelChanged.GetInvocationList())
                {
                    OnLabelChanged -= (Action<string>)action;
                }
                OnLabelChanged = null;
            }
        }
    }
}

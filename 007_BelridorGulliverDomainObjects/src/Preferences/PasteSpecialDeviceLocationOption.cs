/*
 * Presents each device paste-special option as a bindable object with two flags, selected and
 * append mode, each persisted as a bit in its own integer preference in the shared device
 * preference group. The list builder creates one instance per option type and seeds both flags
 * from those preferences. It caches the collection statically, so every caller binds to the same
 * instances. Toggling a flag flips only that type's bit, so the stored masks follow the
 * checkboxes, and clearing the list makes the next build read the preferences again.
 */
using System;
using System.Collections.ObjectModel;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.GuiFramework;

namespace Belridor.Gulliver.DomainObjects.Preferences
{
    public class PasteSpecialDeviceLocationOption : PasteSpecialDeviceOption
    {
        /// <summary>
        /// Preference key for the mask of selected options; the mode key below holds a separate
        /// mask of the options pasted in append mode.
        /// </summary>
        private const string PasteSpecialDeviceLocationPreferencOption = "PasteSpecialDeviceLocationOption";
        private const string PasteSpecialDeviceLocationPreferenceOptionMode = "PasteSpecialDeviceLocationOptionMode";
        private static ObservableCollection<PasteSpecialOption> PasteSpecialDeviceLocationOptionsList;

        /// <summary>
        /// Passing false for setPreference gives an instance whose flag changes update only its
        /// fields and notify, leaving the stored masks untouched; the list builder always uses the
        /// default true.
        /// </summary>
        public PasteSpecialDeviceLocationOption(PasteSpecialDeviceOptionType pasteSpecialDeviceOptionType, bool setPreference = true) : base(pasteSpecialDeviceOptionType)
        {
            this.pasteSpecialDeviceOptionType = pasteSpecialDeviceOptionType;
            this.setPreference = setPreference;
        }

        public override PasteTypes PasteType { get => PasteTypes.DeviceLocation; }

        private bool setPreference;
        public override bool IsPasteModeAppend
        {
            get => base.isPasteModeAppend;
            set
            {
                if (base.isPasteModeAppend != value)
                {
                    base.isPasteModeAppend = value;
                    if (setPreference)
                    {
                        if (value)
                        {
                            // OR keeps the other types' append choices, e.g. a mask holding
                            // Outputs gains WiredInputs without losing Outputs, and the AND-NOT
                            // branch clears only this type's bit.
                            PasteSpecialModeUserOptions = PasteSpecialModeUserOptions | GetUserOptionFromPasteSpecialDeviceOptionType(base.pasteSpecialDeviceOptionType);
                        }
                        else
                        {
                            PasteSpecialModeUserOptions = PasteSpecialModeUserOptions & ~GetUserOptionFromPasteSpecialDeviceOptionType(base.pasteSpecialDeviceOptionType);
                        }
                    }
                    OnPropertyChanged("IsPasteModeAppend");
                }
            }
        }

        public override bool IsOptionSelected
        {
            get => base.isOptionSelected;
            set
            {
                if (base.isOptionSelected != value)
                {
                    base.isOptionSelected = value;
                    if (setPreference)
                    {
                        if (value)
                        {
                            PasteSpecialUserOptions = PasteSpecialUserOptions | GetUserOptionFromPasteSpecialDeviceOptionType(base.pasteSpecialDeviceOptionType);
                        }
                        else
                        {
                            PasteSpecialUserOptions = PasteSpecialUserOptions & ~GetUserOptionFromPasteSpecialDeviceOptionType(base.pasteSpecialDeviceOptionType);
                        }
                    }
                    OnPropertyChanged("IsOptionSelected");
                }
            }
        }

        /// <summary>
        /// Reads and writes the whole append-mode mask on every access, so each toggle is a
        /// read-modify-write against the preference manager and nothing is held locally.
        /// </summary>
        private PasteSpecialDeviceUserOptions PasteSpecialModeUserOptions
        {
            get
            {
                return (PasteSpecialDeviceUserOptions)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PasteSpecialDevicePreferenceGroup, PasteSpecialDeviceLocationPreferenceOptionMode);
            }
            set
            {
                Singleton<PreferenceManager>.Instance.SetPreferenceValue(PasteSpecialDevicePreferenceGroup, PasteSpecialDeviceLocationPreferenceOptionMode, (int)value);
            }
        }

        private PasteSpecialDeviceUserOptions PasteSpecialUserOptions
        {
            get
            {
                return (PasteSpecialDeviceUserOptions)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PasteSpecialDevicePreferenceGroup, PasteSpecialDeviceLocationPreferencOption);
            }
            set
            {
                Singleton<PreferenceManager>.Instance.SetPreferenceValue(PasteSpecialDevicePreferenceGroup, PasteSpecialDeviceLocationPreferencOption, (int)value);
            }
        }

        public static ObservableCollection<PasteSpecialOption> GetAllDeviceLocationOptions()
        {
            // An empty list is treated like a missing one, so after
            // ClearPasteSpecialDeviceLocationOptions the next call rebuilds from current
            // preferences.
            if (PasteSpecialDeviceLocationOptionsList == null || PasteSpecialDeviceLocationOptionsList.Count == 0)
            {
                PasteSpecialDeviceLocationOptionsList = new ObservableCollection<PasteSpecialOption>();
                foreach (PasteSpecialDeviceOptionType type in Enum.GetValues(typeof(PasteSpecialDeviceOptionType)))
                {
                    // None never gets an entry, and Functions is left out for product types the
                    // configuration check excludes, so the list length depends on the configured
                    // product.
                    if (type != PasteSpecialDeviceOptionType.None && !(type == PasteSpecialDeviceOptionType.Functions && GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3()))
                    {
                        var pasteSpecialAreaOption = new PasteSpecialDeviceLocationOption(type);
                        // A type counts as set only when its whole bit is in the stored mask, e.g.
                        // Outputs|Functions marks Outputs true and WiredInputs false. A new
                        // instance starts false, so the setter only runs when the bit is already
                        // set and writes back an unchanged mask.
                        pasteSpecialAreaOption.IsPasteModeAppend = (((PasteSpecialDeviceUserOptions)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PasteSpecialDevicePreferenceGroup, PasteSpecialDeviceLocationPreferenceOptionMode)) & GetUserOptionFromPasteSpecialDeviceOptionType(pasteSpecialAreaOption.PasteSpecialItem)) == GetUserOptionFromPasteSpecialDeviceOptionType(pasteSpecialAreaOption.PasteSpecialItem);
                        pasteSpecialAreaOption.IsOptionSelected = (((PasteSpecialDeviceUserOptions)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PasteSpecialDevicePreferenceGroup, PasteSpecialDeviceLocationPreferencOption)) & GetUserOptionFromPasteSpecialDeviceOptionType(pasteSpecialAreaOption.PasteSpecialItem)) == GetUserOptionFromPasteSpecialDeviceOptionType(pasteSpecialAreaOption.PasteSpecialItem);
                        PasteSpecialDeviceLocationOptionsList.Add(pasteSpecialAreaOption);
                    }
                }
            }
            return PasteSpecialDeviceLocationOptionsList;
        }

        /// <summary>
        /// Empties the existing collection in place, so views bound to it see the items removed;
        /// the next GetAllDeviceLocationOptions call then builds a new collection.
        /// </summary>
        public static void ClearPasteSpecialDeviceLocationOptions()
        {
            if (PasteSpecialDeviceLocationOptionsList != null)
            {
                PasteSpecialDeviceLocationOptionsList.Clear();
            }
        }
    }
}

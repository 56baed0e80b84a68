/*
 * Models a device paste-special option whose selected state is kept as one bit of a single integer
 * preference, and builds a static, shared list of these options. Each enum value except None maps
 * to a matching user-option flag. The list builder uses that mapping to test each type's bit in
 * the stored mask, and the IsOptionSelected setter uses it to set or clear the same bit. The
 * device-location subclass reuses the protected group name and mapping helper and keeps its own
 * keys in the same group.
 */
using System;
using System.Collections.ObjectModel;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.DomainObjects.Preferences
{
    public class PasteSpecialDeviceOption : PasteSpecialOption
    {
        /// <summary>
        /// Holds the option's enum value; it is exposed boxed through PasteSpecialItem and passed
        /// to the mapping helper whenever a bit must be set, cleared or tested.
        /// </summary>
        protected PasteSpecialDeviceOptionType pasteSpecialDeviceOptionType;
        protected const string PasteSpecialDevicePreferenceGroup = "PasteSpecialDevicePreferenceGroup";
        private const string PasteSpecialDevicePreferencOption = "PasteSpecialDeviceOption";
        private static ObservableCollection<PasteSpecialOption> PasteSpecialDeviceOptionsList;

        public PasteSpecialDeviceOption(PasteSpecialDeviceOptionType pasteSpecialDeviceOptionType)
        {
            this.pasteSpecialDeviceOptionType = pasteSpecialDeviceOptionType;
        }

        public override PasteTypes PasteType { get => PasteTypes.Device; }

        /// <summary>
        /// The setter unboxes the value, so anything other than a boxed
        /// PasteSpecialDeviceOptionType throws InvalidCastException.
        /// </summary>
        public override object PasteSpecialItem { get => pasteSpecialDeviceOptionType; set { pasteSpecialDeviceOptionType = (PasteSpecialDeviceOptionType)value; } }

        /// <summary>
        /// For plain device options, append mode is held only in the field: the setter neither
        /// persists it nor raises PropertyChanged.
        /// </summary>
        public override bool IsPasteModeAppend
        {
            get => isPasteModeAppend;
            set
            {
                if (isPasteModeAppend != value)
                {
                    isPasteModeAppend = value;
                }
            }
        }

        public override bool IsOptionSelected
        {
            get => isOptionSelected;
            set
            {
                if (isOptionSelected != value)
                {
                    isOptionSelected = value;
                    // The preference is written before notifying, so a handler reacting to
                    // IsOptionSelected already sees the updated mask.
                    if (value)
                    {
                        PasteSpecialUserOptions = PasteSpecialUserOptions | GetUserOptionFromPasteSpecialDeviceOptionType(pasteSpecialDeviceOptionType);
                    }
                    else
                    {
                        PasteSpecialUserOptions = PasteSpecialUserOptions & ~GetUserOptionFromPasteSpecialDeviceOptionType(pasteSpecialDeviceOptionType);
                    }
                    OnPropertyChanged("IsOptionSelected");
                }
            }
        }

        private PasteSpecialDeviceUserOptions PasteSpecialUserOptions
        {
            get
            {
                return (PasteSpecialDeviceUserOptions)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PasteSpecialDevicePreferenceGroup, PasteSpecialDevicePreferencOption);
            }
            set
            {
                Singleton<PreferenceManager>.Instance.SetPreferenceValue(PasteSpecialDevicePreferenceGroup, PasteSpecialDevicePreferencOption, (int)value);
            }
        }

        /// <summary>
        /// Takes object because callers pass PasteSpecialItem, so the argument must unbox to
        /// PasteSpecialDeviceOptionType. Any type without a case yields None, which the list
        /// builders' whole-bit test always reports as set.
        /// </summary>
        protected static PasteSpecialDeviceUserOptions GetUserOptionFromPasteSpecialDeviceOptionType(object pasteSpecialDeviceOptionType)
        {
            switch ((PasteSpecialDeviceOptionType)pasteSpecialDeviceOptionType)
            {
                case PasteSpecialDeviceOptionType.BallastSensors:
                    return PasteSpecialDeviceUserOptions.BallastSensors;
                case PasteSpecialDeviceOptionType.DeviceLocation:
                    return PasteSpecialDeviceUserOptions.DeviceLocation;
                case PasteSpecialDeviceOptionType.Functions:
                    return PasteSpecialDeviceUserOptions.Functions;
                case PasteSpecialDeviceOptionType.Outputs:
                    return PasteSpecialDeviceUserOptions.Outputs;
                case PasteSpecialDeviceOptionType.WiredInputs:
                    return PasteSpecialDeviceUserOptions.WiredInputs;
                case PasteSpecialDeviceOptionType.WirelessInputs:
                    return PasteSpecialDeviceUserOptions.WirelessInputs;
            }
            return PasteSpecialDeviceUserOptions.None;
        }

        public static ObservableCollection<PasteSpecialOption> GetAllDeviceOptions()
        {
            // Rebuilds when the list is missing or was emptied by ClearPasteSpecialDeviceOptions.
            // Otherwise it returns the same instances, so a selection made through one caller's
            // list is seen by every other caller.
            if (PasteSpecialDeviceOptionsList == null || PasteSpecialDeviceOptionsList.Count == 0)
            {
                PasteSpecialDeviceOptionsList = new ObservableCollection<PasteSpecialOption>();
                foreach (PasteSpecialDeviceOptionType type in Enum.GetValues(typeof(PasteSpecialDeviceOptionType)))
                {
                    if (type != PasteSpecialDeviceOptionType.None)
                    {
                        var pasteSpecialAreaOption = new PasteSpecialDeviceOption(type);
                        // The new instance starts unselected, so the setter only runs when the
                        // stored bit is already present, and it then writes back an unchanged
                        // mask.
                        pasteSpecialAreaOption.IsOptionSelected = (((PasteSpecialDeviceUserOptions)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PasteSpecialDevicePreferenceGroup, PasteSpecialDevicePreferencOption)) & GetUserOptionFromPasteSpecialDeviceOptionType(pasteSpecialAreaOption.PasteSpecialItem)) == GetUserOptionFromPasteSpecialDeviceOptionType(pasteSpecialAreaOption.PasteSpecialItem);
                        PasteSpecialDeviceOptionsList.Add(pasteSpecialAreaOption);
                    }
                }
            }
            return PasteSpecialDeviceOptionsList;
        }

        public static void ClearPasteSpecialDeviceOptions()
        {
            if (PasteSpecialDeviceOptionsList != null)
            {
                PasteSpecialDeviceOptionsList.Clear();
            }
        }
    }
}

/*
 * Represents one area paste-special choice and mirrors its two flags into user preferences as bit
 * masks. Each PasteSpecialAreaOptionType maps to one PasteSpecialAreaUserOptions bit. Setting
 * IsOptionSelected sets or clears that bit in the selection preference, and setting
 * IsPasteModeAppend does the same in the mode preference, both through the shared
 * PreferenceManager. GetAllOptions builds a static list once, with one option per enum value valid
 * for the current product type, initialised from the stored masks. ClearPasteSpecialAreaOptions
 * empties the list so that the next call rebuilds it.
 */
using System;
using System.Collections.ObjectModel;
using System.Reflection;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.DomainObjects.Preferences
{
    public class PasteSpecialAreaOption : PasteSpecialOption
    {
        public PasteSpecialAreaOption(PasteSpecialAreaOptionType pasteSpecialAreaOptionType)
            : base()
        {
            this.pasteSpecialAreaOptionType = pasteSpecialAreaOptionType;
        }

        public override PasteTypes PasteType
        {
            get { return PasteTypes.Area; }
        }

        /// <summary>
        /// Holds a PasteSpecialAreaOptionType; the setter casts the value to that type.
        /// </summary>
        public override object PasteSpecialItem
        {
            get
            {
                return pasteSpecialAreaOptionType;
            }
            set
            {
                pasteSpecialAreaOptionType = (PasteSpecialAreaOptionType)value;
            }
        }

        public override bool IsPasteModeAppend
        {
            get
            {
                return isPasteModeAppend;
            }
            set
            {
                {
                    // Only a real change updates the mask and raises the notification. Setting
                    // true ORs this option's bit into the mode preference, and setting false
                    // clears it with AND NOT. For example, a mask of CreateNewArea and
                    // LoadSchedule becomes CreateNewArea alone when the LoadSchedule option turns
                    // append off.
                    if (isPasteModeAppend != value)
                    {
                        isPasteModeAppend = value;
                        if (value)
                        {
                            PasteSpecialModeUserOptions |= GetUserOptionFromPasteSpecialAreaOptionType(pasteSpecialAreaOptionType);
                        }
                        else
                        {
                            PasteSpecialModeUserOptions &= ~GetUserOptionFromPasteSpecialAreaOptionType(pasteSpecialAreaOptionType);
                        }
                        OnPropertyChanged("IsPasteModeAppend");
                    }
                }
            }
        }

        public override bool IsOptionSelected
        {
            get
            {
                return isOptionSelected;
            }
            set
            {
                // Follows the same pattern as IsPasteModeAppend but uses the selection preference,
                // so selection and append mode are stored as separate masks.
                if (isOptionSelected != value)
                {
                    isOptionSelected = value;
                    if (value)
                    {
                        PasteSpecialUserOptions |= GetUserOptionFromPasteSpecialAreaOptionType(pasteSpecialAreaOptionType);
                    }
                    else
                    {
                        PasteSpecialUserOptions &= ~GetUserOptionFromPasteSpecialAreaOptionType(pasteSpecialAreaOptionType);
                    }
                    OnPropertyChanged("IsOptionSelected");
                }
            }
        }

        /// <summary>
        /// Read and written as a user preference through the shared PreferenceManager, with the
        /// mask stored as an int.
        /// </summary>
        private PasteSpecialAreaUserOptions PasteSpecialModeUserOptions
        {
            get
            {
                {
                    return (PasteSpecialAreaUserOptions)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PasteSpecialAreaPreferenceGroup, PasteSpecialAreaPreferenceOptionMode, PreferenceTypes.User);
                }
            }
            set
            {
                Singleton<PreferenceManager>.Instance.SetPreferenceValue(PasteSpecialAreaPreferenceGroup, PasteSpecialAreaPreferenceOptionMode, (int)value, PreferenceTypes.User);
            }
        }

        private PasteSpecialAreaUserOptions PasteSpecialUserOptions
        {
            get
            {
                return (PasteSpecialAreaUserOptions)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PasteSpecialAreaPreferenceGroup, PasteSpecialAreaPreferencOption, PreferenceTypes.User);
            }
            set
            {
                Singleton<PreferenceManager>.Instance.SetPreferenceValue(PasteSpecialAreaPreferenceGroup, PasteSpecialAreaPreferencOption, (int)value, PreferenceTypes.User);
            }
        }

        /// <summary>
        /// Maps each option type to its mask bit; a type with no mapping gives None.
        /// </summary>
        private static PasteSpecialAreaUserOptions GetUserOptionFromPasteSpecialAreaOptionType(object pasteSpecialAreaOptionType)
        {
            switch ((PasteSpecialAreaOptionType)pasteSpecialAreaOptionType)
            {
                case PasteSpecialAreaOptionType.CreateNewArea: return PasteSpecialAreaUserOptions.CreateNewArea;
                case PasteSpecialAreaOptionType.LoadSchedule: return PasteSpecialAreaUserOptions.LoadSchedule;
                case PasteSpecialAreaOptionType.ShadesSchedule: return PasteSpecialAreaUserOptions.ShadesSchedule;
                case PasteSpecialAreaOptionType.DevicesAndEquipments: return PasteSpecialAreaUserOptions.DevicesAndEquipments;
                case PasteSpecialAreaOptionType.InputOutputAssigned: return PasteSpecialAreaUserOptions.InputOutputAssigned;
                case PasteSpecialAreaOptionType.LineItems: return PasteSpecialAreaUserOptions.LineItems;
                default: return PasteSpecialAreaUserOptions.None;
            }
        }

        public static ObservableCollection<PasteSpecialOption> GetAllOptions()
        {
            // The list is static and shared, and it is rebuilt only when missing or empty.
            // ClearPasteSpecialAreaOptions therefore forces a rebuild, and a product with no valid
            // options rebuilds on every call.
            if (PasteSpecialAreaOptionsList == null || PasteSpecialAreaOptionsList.Count == 0)
            {
                PasteSpecialAreaOptionsList = new ObservableCollection<PasteSpecialOption>();
                foreach (PasteSpecialAreaOptionType option in Enum.GetValues(typeof(PasteSpecialAreaOptionType)))
                {
                    // The enum field's member info carries the attribute checked next; None is
                    // never listed.
                    MemberInfo[] options = option.GetType().GetMember(option.ToString());

                    if ((option != PasteSpecialAreaOptionType.None) && (ValidProductTypesAttribute.IsValidForCurrentProductType(options[0])))
                    {
                        PasteSpecialAreaOption pasteSpecialOption = new PasteSpecialAreaOption(option);
                        // A flag is true when the stored mask contains the option's bit. Assigning
                        // it goes through the setter, which can only set or clear a bit that is
                        // already in that state, so the stored masks stay as they were.
                        pasteSpecialOption.IsPasteModeAppend = ((PasteSpecialAreaUserOptions)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PasteSpecialAreaPreferenceGroup, PasteSpecialAreaPreferenceOptionMode, PreferenceTypes.User) &
                            GetUserOptionFromPasteSpecialAreaOptionType(pasteSpecialOption.PasteSpecialItem)) == GetUserOptionFromPasteSpecialAreaOptionType(pasteSpecialOption.PasteSpecialItem);

                        pasteSpecialOption.IsOptionSelected = ((PasteSpecialAreaUserOptions)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PasteSpecialAreaPreferenceGroup, PasteSpecialAreaPreferencOption, PreferenceTypes.User) &
                            GetUserOptionFromPasteSpecialAreaOptionType(pasteSpecialOption.PasteSpecialItem)) == GetUserOptionFromPasteSpecialAreaOptionType(pasteSpecialOption.PasteSpecialItem);
                        PasteSpecialAreaOptionsList.Add(pasteSpecialOption);
                    }
                }
            }
            return PasteSpecialAreaOptionsList;
        }

        /// <summary>
        /// Clearing the shared ObservableCollection raises its change notification for bound views
        /// and makes the next GetAllOptions call rebuild the list.
        /// </summary>
        public static void ClearPasteSpecialAreaOptions()
        {
            if (PasteSpecialAreaOptionsList != null)
                PasteSpecialAreaOptionsList.Clear();
        }

        #region LocalVariables

        private PasteSpecialAreaOptionType pasteSpecialAreaOptionType;
        private static ObservableCollection<PasteSpecialOption> PasteSpecialAreaOptionsList;
        /// <summary>
        /// These are the preference group and the names under which the selection mask and the
        /// append-mode mask are stored.
        /// </summary>
        private const string PasteSpecialAreaPreferenceGroup = "PasteSpecialAreaPreferenceGroup";
        private const string PasteSpecialAreaPreferencOption = "PasteSpecialAreaOption";
        private const string PasteSpecialAreaPreferenceOptionMode = "PasteSpecialAreaOptionMode";

        #endregion
    }
}

/*
 * Represents a paste-special option that keeps its selection and append-mode flags only in memory
 * and raises a property change when either flag actually changes. Unlike the area option, it
 * writes nothing to user preferences. It reports whatever paste type it was constructed with, and
 * PasteSpecialItem holds a PasteSpecialType.
 */
namespace Belridor.Gulliver.DomainObjects.Preferences
{
    public class PasteSpecialCommonOption : PasteSpecialOption
    {
        public PasteSpecialCommonOption(PasteSpecialType pasteSpecialType, PasteTypes pasteType)
            : base()
        {
            this.pasteSpecialType = pasteSpecialType;
            this.pasteType = pasteType;
        }

        public override object PasteSpecialItem
        {
            get
            {
                return pasteSpecialType;
            }
            set
            {
                pasteSpecialType = (PasteSpecialType)value;
            }
        }

        public override PasteTypes PasteType
        {
            get { return pasteType; }
        }

        public override bool IsPasteModeAppend
        {
            get
            {
                return isPasteModeAppend;
            }
            set
            {
                // Assigning the current value again returns without raising a notification.
                if (isPasteModeAppend != value)
                {
                    isPasteModeAppend = value;
                    OnPropertyChanged("IsPasteModeAppend");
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
                if (isOptionSelected != value)
                {
                    isOptionSelected = value;
                    OnPropertyChanged("IsOptionSelected");
                }
            }
        }

        private PasteSpecialType pasteSpecialType;
        private PasteTypes pasteType;
    }
}

/*
 * Holds one row of an import summary: an item type label with its to-import, successful and failed
 * counts. Each property raises PropertyChanged when it changes, so bound displays refresh. Setters
 * compare first, so assigning an equal value raises nothing. The counts are stored independently,
 * and nothing here keeps TotalSuccessful plus TotalFailed equal to TotalToImport.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using System.ComponentModel;

namespace Belridor.Gulliver.QuantumResi.ProjectSetting.MyProjectsImportSummary
{
    public class MyProjectsImportSummaryCount : INotifyPropertyChanged
    {
        string itemType;
        int totalToImport;
        int totalSuccessful;
        int totalFailed;
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Callers pass nameof of the property, so renaming a property keeps the event name in
        /// step.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        [I18NInformation(TextFlavor.SentenceCase, sharedMessageID: 0x8324)]
        public string ItemType
        {
            get { return itemType; }
            set
            {
                // String inequality is ordinal, and null against null counts as equal, so no event
                // is raised in that case.
                if (itemType != value)
                {
                    itemType = value;
                    OnPropertyChanged(nameof(ItemType));
                }
            }
        }

        [I18NInformation(TextFlavor.SentenceCase, sharedMessageID: 0x8325)]
        public int TotalToImport
        {
            get { return totalToImport; }
            set
            {
                if (totalToImport != value)
                {
                    totalToImport = value;
                    OnPropertyChanged(nameof(TotalToImport));
                }
            }
        }

        [I18NInformation(TextFlavor.SentenceCase, sharedMessageID: 0x807)]
        public int TotalSuccessful
        {
            get { return totalSuccessful; }
            set
            {
                if (totalSuccessful != value)
                {
                    totalSuccessful = value;
                    OnPropertyChanged(nameof(TotalSuccessful));
                }
            }
        }

        [I18NInformation(TextFlavor.SentenceCase, sharedMessageID: 0x8326)]
        public int TotalFailed
        {
            get { return totalFailed; }
            set
            {
                if (totalFailed != value)
                {
                    totalFailed = value;
                    OnPropertyChanged(nameof(TotalFailed));
                }
            }
        }
    }
}

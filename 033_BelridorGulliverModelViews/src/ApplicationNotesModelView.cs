/*
 * Builds the display data for one downloadable application note from an XML element. The
 * constructor reads the name, download path, size, file name and release date. Only the status
 * raises change notification.
 */
using System;
using System.IO;
using System.Xml.Linq;
using Belridor.Gulliver.DomainObjects.ApplicationData;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// This is the model view to display the Application Notes details.
    /// </summary>
    public class ApplicationNotesModelView : ModelViewBase
    {
        #region Private member variables

        private ApplicationNoteStatus noteStatus;
        const string name = "Name";
        const string downloadURL = "DownloadURL";
        const string size = "Size";
        const string releaseDate = "ReleaseDate";
        const string monthS = "Month";
        const string dayS = "Day";
        const string yearS = "Year";

        #endregion Private member variables

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="xmlElement"></param>
        public ApplicationNotesModelView(XElement xmlElement)
        {
            // Each child element must exist, or .Value throws NullReferenceException. Numbers are
            // parsed with the current culture.
            AppNoteName = xmlElement.Element(name).Value;
            DownloadPath = xmlElement.Element(downloadURL).Value;
            NoteSize = Convert.ToDouble(xmlElement.Element(size).Value);
            NoteSizeInByte = Convert.ToDouble(xmlElement.Element(size).Value);
            // The last segment of the download path, escaped with Uri.EscapeDataString, so a space
            // becomes %20.
            FileName = Uri.EscapeDataString(Path.GetFileName(DownloadPath));
            

            //CR-10442 - - Setting size property
            if (NoteSize > (1024 * 1024))
            {
                NoteSize = Math.Round(NoteSize / (1024 * 1024), 2);
                IsSizeInMB = true;
            }
            else
            {
                NoteSize = Math.Round(NoteSize / 1024, 2);
                IsSizeInMB = false;
            }

            //Getting Release Date
            XElement xmlReleaseDate = xmlElement.Element(releaseDate);
            int month = Convert.ToInt32(xmlReleaseDate.Element(monthS).Value);
            int day = Convert.ToInt32(xmlReleaseDate.Element(dayS).Value);
            int year = Convert.ToInt32(xmlReleaseDate.Element(yearS).Value);
            // An impossible month and day combination throws ArgumentOutOfRangeException from the
            // DateTime constructor.
            ReleaseDate = new DateTime(year, month, day);
        }

        #region PublicProperties
        public string AppNoteName { get; set; }

        public ApplicationNoteStatus AppNoteStatus
        {
            get
            {
                return noteStatus;
            }
            set
            {
                // The notification is raised only on an actual change.
                if (noteStatus != value)
                {
                    noteStatus = value;
                    OnPropertyChanged("AppNoteStatus");
                }
            }
        }

        /// <summary>
        /// The numeric form of the status; it raises no notification of its own.
        /// </summary>
        public byte AppNoteStatusValue
        {
            get
            {
                return (byte)noteStatus;
            }
        }

        public ApplicationNoteFailureStatus FailureStatus { get; set; }
        /// <summary>
        /// size in KB or MB, see IsSizeInMB
        /// </summary>
        public double NoteSize { get; set; }
        public DateTime ReleaseDate { get; set; }
        public string DownloadPath { get; set; }
        public bool IsSizeInMB { get; set; }
        /// <summary>
        /// size in bytes
        /// </summary>
        public double NoteSizeInByte { get; set; }
        public string FileName { get; set; }
        #endregion
    }
}

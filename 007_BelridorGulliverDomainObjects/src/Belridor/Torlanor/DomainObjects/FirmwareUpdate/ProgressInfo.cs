/*
 * Base class for progress entries; each entry stamps its creation time as a header and supplies
 * its own localized text.
 */
using System;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.FirmwareUpdate
{
    public abstract class ProgressInfo
    {
        public string DateTimeHeader { get; private set; }

        public FirmwareOperationStatus FirmwareOperationStatus { get; protected set; }

        public string ErrorMessage { get; protected set; }

        protected IBelridorI18NReaderInstance stringManager = 
            BelridorI18NReader.GetReader().GetInstance();

        protected ProgressInfo()
        {
            DateTime now = DateTime.Now;
            // Uses the general date and long time pattern in I18NManager.CurrentCulture, followed
            // by " >> " as a separator.
            this.DateTimeHeader = now.ToString("G", I18NManager.CurrentCulture) + " >> ";
        }

        public abstract string GetProgressInfoAsString();
    }
}

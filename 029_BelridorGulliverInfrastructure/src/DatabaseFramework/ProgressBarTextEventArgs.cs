/*
 * Event data carrying the localization keys for a progress display's caption and label. The
 * one-argument constructor sets only the label and leaves CaptionStringKey at its enum default.
 */
using System;
using Belridor.Gulliver.Infrastructure.I18N;


namespace Belridor.Gulliver.Infrastructure.DatabaseFramework
{
    public class ProgressBarTextEventArgs : EventArgs
    {
        public I18NStringKey CaptionStringKey { get; set; }

        public I18NStringKey LabelStringKey { get; set; }

        public ProgressBarTextEventArgs(I18NStringKey labelStringKey)
        {
            LabelStringKey = labelStringKey;
        }

        public ProgressBarTextEventArgs(I18NStringKey captionStringKey, I18NStringKey labelStringKey)
        {
            CaptionStringKey = captionStringKey;
            LabelStringKey = labelStringKey;
        }
    }
}

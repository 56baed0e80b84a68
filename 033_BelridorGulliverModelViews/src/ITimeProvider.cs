/*
 * Describes a time setting made of a time type and an offset, with an editing mode, a change of
 * time standard and a list of supported time types. TimeType and TimeOffset are read-only, so both
 * change together only through SetTimeProperties. Changes are announced through
 * INotifyPropertyChanged.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using System.Collections.Generic;
using System.ComponentModel;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// This interface provides all the timelaptime related functionality.
    /// </summary>
    public interface ITimeProvider : INotifyPropertyChanged
    {
        /// <summary>
        /// Provides access to the type of the Timelap Time.
        /// </summary>
        BelridorTime TimeType { get; }

        /// <summary>
        /// Provides access to the time offset of Time Type.
        /// </summary>
        int TimeOffset { get; }

        /// <summary>
        /// Provides access to the mode of this modelview.
        /// </summary>
        ModelViewModes Mode { get; set; }

        /// <summary>
        /// Sets the time properties for this modelview.
        /// </summary>
        void SetTimeProperties(int offset, BelridorTime type);

        void ChangeTimeStandard(TimeStandard timeStandard);

        IEnumerable<BelridorTime> GetSupportedTimeTypes();
    }
}

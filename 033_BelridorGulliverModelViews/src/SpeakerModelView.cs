/*
 * Exposes a speaker's level setting to the UI for a speaker that belongs to a control station
 * device.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// Model view for <see cref="Speaker"/>
    /// </summary>
    public class SpeakerModelView : RuntimeDomainObjectModelViewBase, IParentModelViewType<ControlStationDeviceModelView, ControlStationDevice>
    {
        internal Speaker Speaker
        {
            get
            {
                // Casts the base domain object, so it must be a Speaker.
                return (Speaker)base.DomainObject;
            }
        }

        /// <summary>
        /// Gets or Sets the Speaker Setting
        /// </summary>
        public LevelValuesForSpeakerSettings SpeakerSetting
        {
            get
            {
                return Speaker.SpeakerSetting;
            }
            set
            {
                // Writes straight through to the speaker, raising no change notification here.
                Speaker.SpeakerSetting = value;
            }
        }
    }
}

/*
 * Holds the single DisplayComponent of a control-station device. Fetch loads it for a saved device
 * through sel_DisplayComponentOfControlStationDevice and reuses a cached instance. SetNew creates
 * and attaches a fresh component for a device built in code.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Represents the accessor object holding a reference of DisplayComponent
    /// </summary>
    internal class DisplayComponentSingleChild : DomainObjectSingleChildBase<DisplayComponent, ControlStationDevice>
    {
        public DisplayComponentSingleChild(ControlStationDevice parent, string defaultName) : base(parent, defaultName)
        {
        }

        public override void Fetch()
        {
            // A new device has no stored row, so nothing is queried and the slot keeps whatever it
            // holds.
            if (this.Owner.IsNew == false)
            {
                using (IDBProvider dataManager = DataAccessManager.NewProjectProvider("sel_DisplayComponentOfControlStationDevice"))
                {
                    dataManager.Add("@InpParentDeviceId", Owner.Id);

                    var reader = dataManager.ExecuteReader();

                    this.Owner.SuppressListChangedEvent = true;

                    // Only the first row is used, and the owner's list-changed events are off
                    // while it is attached.
                    if (reader.Read())
                    {
                        DisplayComponent displayComponent = DisplayComponent.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        this.Set(displayComponent);
                    }

                    this.Owner.SuppressListChangedEvent = false;
                }
            }
        }

        /// <summary>
        /// Creates a new display component with the default name and sets it.
        /// </summary>
        /// <returns> created display component </returns>
        public DisplayComponent SetNew()
        {
            return this.SetNew(this.DefaultName);
        }

        public DisplayComponent SetNew(string name)
        {
            // Going through Create means the new component receives the project preference
            // defaults from its constructor.
            DisplayComponent displayComponent = DisplayComponent.Create(name, this.Owner);
            this.Set(displayComponent);
            return displayComponent;
        }
    }
}

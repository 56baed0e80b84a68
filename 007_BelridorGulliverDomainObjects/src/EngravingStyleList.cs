/*
 * Loads and creates the engraving styles that belong to an owner in the project database.
 * EngravingStyleList keeps any number of styles for a ControlStation. EngravingStyleSingleChild
 * keeps one style for a ControlStationDevice. Both Fetch methods run the same stored procedure,
 * keyed by the owner's Id, and get each row through the engraving style cache, so a style loaded
 * twice is one shared object. The AddNew, SetNew and ReplaceNew methods create a style that is
 * already bound to the owner, then attach it to the holder.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.InfoObjects.ModelInfo;
    using Belridor.PCDesigner.DatabaseAccessServices;
    /// <summary>
    /// class for EngravingStyle List
    /// </summary>
    internal class EngravingStyleList : DomainObjectListBase<EngravingStyle, ControlStation>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EngravingStyleList"/> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="defaultName">Default Name</param>
        public EngravingStyleList(ControlStation parent, string defaultName) : base(parent, defaultName)
        {
        }
        /// <summary>
        /// Fetches this instance.
        /// </summary>
        public override void Fetch()
        {
            // An owner that is still new has no stored rows, so no query is run and the list stays
            // as it is.
            if (!this.OwnerOfTheList.IsNew)
            {
                // The using block disposes the provider once the rows are read, so the reader is
                // used only inside it.
                using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_EngravingStylesInParent"))
                {
                    dbProvider.Add("@InpParentID", this.OwnerOfTheList.Id);
                    IBelridorDataReader reader = dbProvider.ExecuteReader();
                    while (reader.Read())
                    {
                        // If an object with this row's id is already cached, that instance is
                        // returned, so fetching again does not create a duplicate.
                        EngravingStyle engravingStyle = EngravingStyle.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        this.Add(engravingStyle);
                    }
                }
            }
        }
        /// <summary>
        /// Adds a new engraving style (custom).
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>The new engraving style.</returns>
        public override EngravingStyle AddNew(string name)
        {
            // Each AddNew overload only chooses a Create overload; every one binds the new style
            // to the owning station and then appends it with Add.
            EngravingStyle item = EngravingStyle.Create(name, this.OwnerOfTheList);
            this.Add(item);
            return item;
        }
        /// <summary>
        /// Adds a new item with a new id with the specified name and the indicated engravingstyle type.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="engravingStyleType">Type of the engraving style.</param>
        /// <returns>The new engraving style.</returns>
        public EngravingStyle AddNew(string name, EngravingStyleType engravingStyleType)
        {
            EngravingStyle item = EngravingStyle.Create(name, engravingStyleType, this.OwnerOfTheList);
            this.Add(item);
            return item;
        }
        /// <summary>
        /// Adds a new item with a new id with the specified name, engraving style type and font settings.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="engravingStyleType">Type of the engraving style.</param>
        /// <param name="fontSize">Engraving Style Font Size</param>
        /// <param name="fontType">Engraving text Font</param>
        /// <param name="fontAlignment">Engraving text justification</param>
        /// <returns>The new engraving style.</returns>
        public EngravingStyle AddNew(string name, EngravingStyleType engravingStyleType, int fontSize, EngravingFont fontType, EngravingJustifications fontAlignment)
        {
            // Font size, font and justification are given to Create here, not set after creation.
            EngravingStyle item = EngravingStyle.Create(name, engravingStyleType, fontSize, fontType, fontAlignment, this.OwnerOfTheList);
            this.Add(item);
            return item;
        }
    }
    /// <summary>
    /// class for EngravingStyle Single Child
    /// </summary>
    internal class EngravingStyleSingleChild : DomainObjectSingleChildBase<EngravingStyle, ControlStationDevice>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EngravingStyleSingleChild"/> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="defaultName"> Default Name </param>
        public EngravingStyleSingleChild(ControlStationDevice parent, string defaultName) : base(parent, defaultName)
        {
        }
        /// <summary>
        /// Fetches this instance.
        /// </summary>
        public override void Fetch()
        {
            // Same rule as the list: a new device has nothing stored, so nothing is fetched.
            if (!Owner.IsNew)
            {
                using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_EngravingStylesInParent"))
                {
                    dbProvider.Add("@InpParentID", this.Owner.Id);
                    IBelridorDataReader reader = dbProvider.ExecuteReader();
                    // List-changed events on the device stay off while rows are read and come back
                    // on after the loop, so loading does not look like a user edit.
                    this.Owner.SuppressListChangedEvent = true;
                    while (reader.Read())
                    {
                        EngravingStyle engravingStyle = EngravingStyle.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        // Set is called once for each row read, so when there are several rows
                        // each one is passed to Set in turn.
                        this.Set(engravingStyle);
                    }
                    this.Owner.SuppressListChangedEvent = false;
                }
            }
        }
        /// <summary>
        /// Sets the new.
        /// </summary>
        /// <returns>The new engraving style.</returns>
        public EngravingStyle SetNew()
        {
            // SetNew and ReplaceNew build the same style, named DefaultName; they differ only in
            // passing it to Set or to Replace.
            EngravingStyle item = EngravingStyle.Create(DefaultName, this.Owner);
            this.Set(item);
            return item;
        }
        /// <summary>
        ///  Replace the existing engraving style with new instance.
        /// </summary>
        /// <returns>The new engraving style.</returns>
        public EngravingStyle ReplaceNew()
        {
            EngravingStyle item = EngravingStyle.Create(DefaultName, this.Owner);
            this.Replace(item);
            return item;
        }
        /// <summary>
        /// Copies this child's style onto a ControlStationDevice target. The style values go onto
        /// the target's existing EngravingStyle through CopySingleChildProperty, and a new single
        /// child owned by the target then wraps that same object. Any other target type gets null.
        /// </summary>
        internal EngravingStyleSingleChild CloneInternal(DomainObjectBase target)
        {
            EngravingStyleSingleChild engravingStyleSingleChild = null;
            if (target is ControlStationDevice)
            {
                ControlStationDevice controlStationDevice = (ControlStationDevice)(object)target;
                base.Value.CopySingleChildProperty(controlStationDevice.EngravingStyle);
                engravingStyleSingleChild = new EngravingStyleSingleChild(controlStationDevice, DefaultName);
                engravingStyleSingleChild.Set(controlStationDevice.EngravingStyle);
            }
            return engravingStyleSingleChild;
        }
    }
}

/*
 * Abstract base for the load-type-specific property set attached to a Fixture. Subclasses state
 * their LoadTypePropertiesType, read and write their own database values, and decide whether
 * another set can be merged into the same load, listing the property names that differ. Change
 * notification keeps its handlers in a private delegate through explicit add and remove accessors.
 * LoadTypePropertyHasChanged raises that delegate with this object as sender and does nothing when
 * there are no subscribers.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Belridor.Gulliver.DomainObjects
{
    internal abstract class LoadTypePropertiesBase : INotifyPropertyChanged
    {
        private Fixture ownerFixture;
        public abstract LoadTypePropertiesType LoadTypePropertiesType { get; }

        internal abstract void WriteProperties(IWriter writer);

        internal abstract void InitializeFromDatabase(Belridor.PCDesigner.DatabaseAccessServices.IBelridorDataReader reader);

        internal abstract bool IsValidForMergingInLoad(LoadTypePropertiesBase loadTypePropertiesBase, out IReadOnlyList<string> mismatchedProperties);

        // Each kind of load-type properties compares and copies its own values; the fixture
        // copies them through these when it is cloned or its load type changes.
        public abstract bool IsCloneOf(LoadTypePropertiesBase target);

        public abstract void CopySingleChildProperty(LoadTypePropertiesBase target);

        public abstract void CopyProperties(LoadTypePropertiesBase sourceObject);

        protected LoadTypePropertiesBase(Fixture ownerFixture)
        {
            this.ownerFixture = ownerFixture;
        }

        protected Fixture OwnerFixture
        {
            get
            {
                return ownerFixture;
            }
        }

        /// <summary>
        /// Handlers added through PropertyChanged are stored here, and because the field is
        /// private, LoadTypePropertyHasChanged is the only place that invokes them.
        /// </summary>
        private event PropertyChangedEventHandler loadTypePropertyChanged;
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                loadTypePropertyChanged = Delegate.Combine(loadTypePropertyChanged, value) as PropertyChangedEventHandler;
            }
            remove
            {
                loadTypePropertyChanged = Delegate.Remove(loadTypePropertyChanged, value) as PropertyChangedEventHandler;
            }
        }

        public void LoadTypePropertyHasChanged(string propertyName)
        {
            if (loadTypePropertyChanged != null)
            {
                loadTypePropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}

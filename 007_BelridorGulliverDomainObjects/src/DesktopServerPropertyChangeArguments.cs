/*
 * Immutable carrier of which desktop or server option changed, with its new and old values.
 * GetDesktopModelSolution and GetServerModelSolution cast NewValueForChangedProperty by property:
 * a bool for the third-party, virtual, reliability and accessory flags, an int or ServerType for
 * Type, and ToString for ModelNumber. A value of the wrong boxed type throws InvalidCastException
 * there.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public struct DesktopServerPropertyChangeArguments
    {
        private DesktopServerProperty changedProperty;
        private object newValueForChangedProperty;
        private object oldValueForChangedProperty;
        
        #region Properties
        public DesktopServerProperty ChangedProperty
        {
            get { return changedProperty; }
        }

        public object NewValueForChangedProperty
        {
            get { return newValueForChangedProperty; }
        }

        public object OldValueForChangedProperty
        {
            get { return oldValueForChangedProperty; }
        }
        #endregion
        
        // <summary>
        // Constructor for the 
        // <see cref="DesktopServerPropertyChangeArguments"/> struct.
        // </summary>
        // <param name="propertyChanged">Property changed</param>
        // <param name="newValue">New value for the changed property </param>
        // <param name="oldValue">Old value for the changed property </param>
        public DesktopServerPropertyChangeArguments(DesktopServerProperty propertyChanged, object newValue, object oldValue)
        {
            this.changedProperty = propertyChanged;
            this.newValueForChangedProperty = newValue;
            this.oldValueForChangedProperty = oldValue;
        }
    }
}

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// An enumeration of valid 'Editing' modes for different domain objects.
    /// </summary>
    public enum Mode
    {
        /// <summary>
        /// Read only mode determines the availabiltiy of different controls and 
        /// methods for user uses to edit the properties of different domain objects.
        /// </summary>
        Readonly = 0x01,

        /// <summary>
        /// Edit mode determines the availability of different controls and 
        /// methods for user uses to edit the properties of different domain objects.
        /// </summary>
        Edit,

        // named by 033 (SensorBaseModelView compares BACNetIdManager's mode with it), written here
        AtomicOperation = 3,
        // members named by 047, written here; numbers not in the first commit
        Create = 4
    }
}

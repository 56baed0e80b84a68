/*
 * Base class for mode sequences that writes the startup-sequence fields every mode persists. The
 * state comes from an overridable property, while the step number is always written as zero and
 * the step ID as null.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// This is an abstract that contains functions and data relevenat to both BelridorEntity and InstaTelneria modes.
    /// </summary>
    public abstract class ModeSequence : Sequence
    {
        /// <summary>
        /// The startup sequence status for the current mode.
        /// </summary>
        internal virtual byte StartupSequenceState
        {
            get
            {
                // Derived modes can override this; the base always reports Off, cast to byte to
                // fit the byte-typed property.
                return (byte)SequenceStartupState.Off;
            }
        }

        /// <summary>
        /// This is the constructor.  Nothing special happens here so it is protected.
        /// </summary>
        protected ModeSequence()
            : base()
        {
        }

        /// <summary>
        /// This is the constructor that is used by BelridorEntity and InstaTelneria to create modes and sequences.
        /// </summary>
        /// <param name="name"> the name of the mode to be created. </param>
        /// <param name="objectType"> the object type of the mode to be created. </param>
        /// <param name="sequenceType"> the sequence type of the mode to be created. </param>
        /// <param name="belridorParent"> the belridorParent of the mode to be created. </param>
        protected ModeSequence(string name, ObjectType objectType, SequenceType sequenceType, ProjectDomainObjectBase belridorParent)
            : base(name, objectType, sequenceType, belridorParent)
        {
        }

        protected override void WriteModeSecificProperties(IWriter writer)
        {
            // The three startup keys are written in this fixed order on every call.
            writer.Write("StartupSequenceState", this.StartupSequenceState);
            // The ushort cast and the null as uint? expression give the writer typed values, so
            // overload resolution picks the ushort and nullable uint overloads rather than int or
            // an untyped null.
            writer.Write("StartupSequenceStepNumber", (ushort)0);
            writer.Write("StartupSequenceStepID", null as uint?);            
        }
    }
}

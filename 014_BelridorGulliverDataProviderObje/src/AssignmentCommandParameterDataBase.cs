/*
 * Common base for wrappers that expose a preset assignment's command parameters. It casts the
 * wrapped object to PresetAssignment once and keeps it in a protected field. Derived classes query
 * that field by AssignmentCommandParameterType in their properties, and Dispose clears it for all
 * of them.
 */
using System;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// A wrapper around PresetAssignment that only exposes the specific properties needed for data provider.
    /// </summary>
    public abstract class AssignmentCommandParameterDataBase : DataObjectBase
    {
        #region Private Data Members

        /// <summary>
        /// The pparameter
        /// </summary>
        protected PresetAssignment presetAssignment;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AssignmentCommandParameterDataBase"/> class.
        /// </summary>
        /// <param name="presetAssignment">The pparameter.</param>
        protected AssignmentCommandParameterDataBase(IDomainObject presetAssignment)
            : base(presetAssignment)
        {
            // The explicit cast throws InvalidCastException for anything that is not a
            // PresetAssignment, so derived wrappers can rely on the field being set until
            // disposal.
            this.presetAssignment = (PresetAssignment)presetAssignment;
        }

        #endregion

        #region IDisposable Overrides
        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing">if set to <c>true</c> if we want to dispose managed resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    // Clears the shared reference for every derived wrapper, none of which
                    // override Dispose.
                    presetAssignment = null;
                }
                base.Dispose(disposing);
            }
        }
        #endregion
    }
}

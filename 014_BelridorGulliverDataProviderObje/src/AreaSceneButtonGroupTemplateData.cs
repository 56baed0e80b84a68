/*
 * Exposes a scene button group template's settings as plain numbers. The template button group
 * info reference becomes an ID, two booleans become 0 or 1, and the areas-to-control choice
 * becomes its numeric value. The template is read on each property access and released in Dispose.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Wrapper around AreaSceneButtonGroupTemplate that only exposes the specific properties needed for data provider.
    /// </summary>
    public class AreaSceneButtonGroupTemplateData : DataObjectBase
    {
        #region Private Data Members

        private AreaSceneButtonGroupTemplate areaSceneButtonGroupTemplate;

        #endregion

        #region Constructors

        /// <summary>
        /// Construct a AreaSceneButtonGroupTemplateData around passed areaSceneButtonGroupTemplate
        /// </summary>
        /// <param name="areaSceneButtonGroupTemplate">the area scene button group object to wrap</param>
        public AreaSceneButtonGroupTemplateData(IDomainObject areaSceneButtonGroupTemplate)
            : base(areaSceneButtonGroupTemplate)
        {
            // This wrapper uses an explicit cast, not an as cast. Constructing it around any other
            // domain object type throws InvalidCastException instead of leaving the field null.
            this.areaSceneButtonGroupTemplate = (AreaSceneButtonGroupTemplate)areaSceneButtonGroupTemplate;
        }


        #endregion

        #region Public Methods and Properties

        /// <summary>
        /// Gets the is template button group info ID.
        /// </summary>
        /// <value>
        /// The is template button group info ID.
        /// </value>
        public long TemplateButtonGroupInfoID
        {
            // The referenced info object is reduced to its ID by GetDefaultID from the base class.
            get { return GetDefaultID(areaSceneButtonGroupTemplate.TemplateButtonGroupInfo); }
        }


        /// <summary>
        /// Gets the use scene names for engraving.
        /// </summary>
        /// <value>
        /// The use scene names for engraving.
        /// </value>
        public long UseAreaSceneNamesForEngraving
        {
            // Convert.ToUInt32 turns true into 1 and false into 0, and the result is widened to
            // long.
            get { return Convert.ToUInt32(areaSceneButtonGroupTemplate.UseAreaSceneNamesForEngraving); }
        }

        /// <summary>
        /// Gets the use partition area operation.
        /// </summary>
        /// <value>
        /// The use partition area operation.
        /// </value>
        public long UsePartitionAreaOperation
        {
            // Uses the same 0/1 encoding as UseAreaSceneNamesForEngraving.
            get { return Convert.ToUInt32(areaSceneButtonGroupTemplate.UsePartitionAreaOperation); }
        }
        /// <summary>
        /// Gets areas to control.
        /// </summary>
        /// <returns>Areas to control.</returns>
        public long AreasToControl
        {
            // AreasToControl is cast to int and widened to long, so the data provider receives the
            // underlying numeric value of that choice.
            get { return (int)areaSceneButtonGroupTemplate.AreasToControl; }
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
                    // Once the reference is dropped, any later property read dereferences a null
                    // field.
                    areaSceneButtonGroupTemplate = null;
                }
                base.Dispose(disposing);
            }
        }
        #endregion
    }
}

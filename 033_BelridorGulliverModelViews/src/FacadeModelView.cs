/*
 * Wraps a Facade domain object for display, exposing its description, which also serves as the
 * object's string form.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// FacadeModelView class
    /// </summary>
    public class FacadeModelView : DomainObjectModelViewBase, IParentModelViewType<DomainModelView, Domain>
    {
        #region Properties

        /// <summary>
        /// A direct cast, so a DomainObject of any other type throws InvalidCastException on first
        /// access.
        /// </summary>
        internal Facade Facade
        {
            get
            {
                return (Facade)this.DomainObject;
            }
        }

        /// <summary>
        /// Gets the description for the facade.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        public string Description
        {
            get { return Facade.Description; }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>
        /// A string that represents the current object.
        /// </returns>
        public override string ToString()
        {
            // WPF lists show this text when they fall back to ToString for an item.
            return Description.ToString(I18NManager.InvariantCulture);
        }
        #endregion
    }
}

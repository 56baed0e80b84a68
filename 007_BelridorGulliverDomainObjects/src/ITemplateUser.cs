namespace Belridor.Gulliver.DomainObjects
{
    #region Interface - ITemplateUser

    /// <summary>
    /// A template user interface.
    /// </summary>
    public interface ITemplateUser
    {

        #region Properties

        /// <summary>
        /// The parent in heirarchy.
        /// </summary>
        GraphicalSheet ParentFloorPlan { get; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// deletes a template user.
        /// </summary>
        void Delete();

        #endregion
    }

    #endregion Interface - ITemplateUser
}

using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.ProjectSyncManager
{
    /// <summary>
    /// Named mock object class providing basic access to the derieved classes so that can be used for mapping of the properties.
    /// </summary>
    public abstract class NamedMockObject : MockObject
    {
        #region Properties
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name token.
        /// </value>
        public TweakedProperty Name { get; set; }
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="NamedMockObject"/> class.
        /// </summary>
        /// <param name="objectId">The object identifier.</param>
        /// <param name="objectType">Type of the object.</param>
        /// <param name="parentId">The parent identifier.</param>
        /// <param name="parentObjectType">Type of the parent object.</param>
        public NamedMockObject(uint objectId, ObjectType objectType, uint parentId, ObjectType parentObjectType) : base(objectId, objectType, parentId, parentObjectType)
        {

        }
        #endregion
    }
}

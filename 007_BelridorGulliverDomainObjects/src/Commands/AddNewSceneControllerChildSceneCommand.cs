/*
 * Adds a scene under a scene controller as an undoable command. The constructor records the number
 * of the default scene to copy. ExecuteDo asks the controller to create a Scene child from that
 * number and keeps the result, and UndoDo deletes that scene.
 */
namespace Belridor.Gulliver.DomainObjects.Commands
{
    using Belridor.Gulliver.Infrastructure.CommandFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

    /// <summary>
    /// Command to add Scene as child of SceneController
    /// </summary>
    internal class AddNewSceneControllerChildSceneCommand : CommandBase
    {
        #region Construction
        /// <summary>
        /// ExecuteDo assigns this and UndoDo dereferences it, so it is null until the command has
        /// executed.
        /// </summary>
        Scene child;

        /// <summary>
        /// The controller receives this as the number of the default scene to copy.
        /// </summary>
        uint defaultSceneNumberToCopy;

        /// <summary>
        /// Initializes a new instance of the <see cref="AddNewSceneControllerChildSceneCommand"/> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="defaultSceneNumberToCopy">The default scene number to copy.</param>
        internal AddNewSceneControllerChildSceneCommand(ProjectDomainObjectBase parent, uint defaultSceneNumberToCopy)
            : base(parent)
        {
            this.defaultSceneNumberToCopy = defaultSceneNumberToCopy;
        }
        #endregion

        /// <summary>
        /// virtual method(inherited from CommandBase )
        /// defines the following actions 
        /// 1. Create instance of the child object.
        /// Parent will automatically add the child to its list of
        /// Child Object when this field is created.
        /// </summary>
        protected override void ExecuteDo()
        {
            // The target is cast to SceneController and the result to Scene. If either object has
            // another type, the cast throws InvalidCastException.
            child = (Scene)((SceneController)this.Target).AddNewChildInternal(ObjectType.Scene, defaultSceneNumberToCopy);
        }

        /// <summary>
        /// virtual method(inherited from CommandBase )
        /// defines the following actions 
        ///    Delete the added object
        /// </summary>
        protected override void UndoDo()
        {
            // Deletes the scene that ExecuteDo created.
            child.Delete();
        }

        /// <summary>
        /// Gets the name for this command
        /// </summary>
        protected override string GetName()
        {
            return "AddNewSceneControllerChildSceneCommand";
        }

        public override object[] CommandParameters
        {
            get
            {
                // Holds the target and the scene number, which are the two constructor arguments.
                return new object[] { this.Target, defaultSceneNumberToCopy };
            }
        }
    }
}

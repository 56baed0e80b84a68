/*
 * Adds a new space type with a given colour to a domain, optionally with a name and a position
 * index. Four constructors funnel into one that stores all values. In that constructor, -1 means
 * no index and an empty name means the domain picks the name. ExecuteDo chooses one of four domain
 * overloads from the name and index pair, and stores the result in SpaceType for callers to read
 * afterwards. Undo throws NotSupportedException.
 */
using System;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    /// <summary>
    /// This class is used for add new space type
    /// </summary>
    public class AddNewSpaceTypeCommand : CommandBase
    {
        #region Constants

        private const string UndoDoMethodName = "UndoDo";

        private const string CommandName = "AddNewSpaceTypeCommand";
        private const int errorStringIdForPrevalidationException = 25800;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AddNewSpaceTypeCommand"/> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        public AddNewSpaceTypeCommand(Domain parent, int color) : this(parent, color, string.Empty, index: -1) { }

        /// <summary>
        /// This overload gives an index only. The name stays empty, so the domain chooses it.
        /// </summary>
        public AddNewSpaceTypeCommand(Domain parent, int color, int index) : this(parent, color, string.Empty, index) { }

        public AddNewSpaceTypeCommand(Domain parent, int color, string name) : this(parent, color, name, index: -1) { }

        public AddNewSpaceTypeCommand(Domain parent, int color, string name, int index) : base(parent)
        {
            Name = name;
            Color = color;
            this.index = index;
        }

        #endregion

        #region Public properties

        public string Name { get; private set; }

        public int Color { get; private set; }

        #endregion

        #region Internal properties

        /// <summary>
        /// Null until ExecuteDo runs, then holds the space type the domain created.
        /// </summary>
        internal SpaceType SpaceType { get; private set; }

        #endregion

        #region Private fields declaration

        /// <summary>
        /// -1 is the sentinel for no index. Any other value, including other negatives, is handed
        /// to the domain as a position.
        /// </summary>
        private int index;

        #endregion

        /// <summary>
        /// Performs the actions.
        /// </summary>
        protected override void ExecuteDo()
        {
            // Example: name "Office" with index 2 reaches the last branch and calls
            // AddNewSpaceTypeInternal(2, "Office", Color). A null name with index -1 reaches this
            // first branch. The four branches cover every combination, so SpaceType is always
            // assigned.
            if (string.IsNullOrEmpty(Name) && index == -1)
            {
                SpaceType = ((Domain)Target).AddNewSpaceTypeInternal(Color);
            }
            else if (string.IsNullOrEmpty(Name) && index != -1)
            {
                SpaceType = ((Domain)Target).AddNewSpaceTypeInternal(index, Color);
            }
            else if (!string.IsNullOrEmpty(Name) && index == -1)
            {
                SpaceType = ((Domain)Target).AddNewSpaceTypeInternal(Name, Color);
            }
            else if (!string.IsNullOrEmpty(Name) && index != -1)
            {
                SpaceType = ((Domain)Target).AddNewSpaceTypeInternal(index, Name, Color);
            }
        }

        protected override void UndoDo()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Get the Name of the Command.
        /// </summary>
        /// <returns></returns>
        protected override string GetName()
        {
            return CommandName;
        }
    }
}

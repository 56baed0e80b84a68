/*
 * Base class for the nodes shown by CheckBoxTreeGrid. Each node wraps one object of type T and
 * holds its depth, its child nodes, and its checked and enabled states. The constructor links the
 * node to its parent, then calls the subclass hooks that build the children and read the initial
 * checked and enabled states from the wrapped object. After that, the CheckedState setter passes
 * user changes back through UpdateWrappedObjectBasedOnCheckedStateChange. The grid's item template
 * binds to DisplayName, TreeViewItemIconToDisplay, Children, CheckedState and EnabledState.
 */
using System.Collections.ObjectModel;
using System.Windows.Media;
using Belridor.Gulliver.Infrastructure.GuiFramework;

namespace Belridor.Gulliver.CommonWpfControls
{
    /// <summary>
    /// A <see cref="ITreeViewItemWrapper"/> implementation that can be sub-classed to easily create the individual 
    ///   wrapper classes for use with the <see cref="CheckBoxTreeGrid"/>.
    /// </summary>
    /// <typeparam name="T">
    /// The type of the object to be wrapped and represented in the Tree
    /// </typeparam>
    public abstract class TreeViewItemWrapperBase<T> : ITreeViewItemWrapper
    {
        #region Fields

        /// <summary>
        /// Depth from the root: 0 for a node built without a parent, otherwise one more than the
        /// parent; set only in the constructor.
        /// </summary>
        private int hierarchyLevel;
        protected bool isEnabled = true;
        /// <summary>
        /// Subclasses may set these fields directly; doing so skips the CheckedState setter, so
        /// UpdateWrappedObjectBasedOnCheckedStateChange is not called.
        /// </summary>
        protected bool isChecked;
        protected T wrappedObject;
        private ObservableCollection<ITreeViewItemWrapper> children;
        private ReadOnlyObservableCollection<ITreeViewItemWrapper> observableChildren;
        #endregion

        #region Constructor

        // Initializes a new instance of the TreeViewItemWrapperBase class.
        public TreeViewItemWrapperBase(T objectToWrap, TreeViewItemWrapperBase<T> parentWrappedObject)
        {
            // Passing a parent both sets the depth and adds this node to the parent's children, so
            // a child built as new X(obj, this) needs no AddChild call; calling AddChild as well
            // would list it twice. The parent must be a wrapper over the same T.
            if (parentWrappedObject == null)
            {
                this.hierarchyLevel = 0;
            }
            else
            {
                this.hierarchyLevel = parentWrappedObject.hierarchyLevel + 1;
                parentWrappedObject.children.Add(this);
            }

            this.wrappedObject = objectToWrap;

            // The children list must exist before BuildChildListFromWrappedObject runs, because
            // child constructors add themselves to it through their parent argument.
            this.children = new ObservableCollection<ITreeViewItemWrapper>();
            this.observableChildren = new ReadOnlyObservableCollection<ITreeViewItemWrapper>(this.children);
            // These abstract calls run from the base constructor, before any subclass constructor
            // body. Overrides can rely on wrappedObject, but not on fields the subclass assigns in
            // its own constructor body.
            this.BuildChildListFromWrappedObject();

            this.SetInitialIsCheckedStateFromWrappedObject();
            this.SetInitialIsEnabledStateFromWrappedObject();
        }

        #endregion // Constructor

        #region Public Properties

        /// <summary>
        /// Gets the display name of the wrapped object.
        /// </summary>
        public abstract string DisplayName { get; }

        /// <summary>
        /// Gets the image for a tree view item.
        /// </summary>
        public abstract ImageSource TreeViewItemIconToDisplay { get; }

        /// <summary>
        /// Gets the hierarchy level of this wrapper instance.
        /// </summary>
        public int HierarchyLevel
        {
            get
            {
                return this.hierarchyLevel;
            }
        }

        /// <summary>
        /// Gets the list of child tree items.
        /// </summary>
        public ReadOnlyObservableCollection<ITreeViewItemWrapper> Children
        {
            get
            {
                return this.observableChildren;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the wrapped object should be in a checked state.
        /// </summary>
        public bool CheckedState
        {
            get
            {
                return this.isChecked;
            }

            set
            {
                // The hook runs only when the value actually changes, so setting the current value
                // again does not touch the wrapped object.
                if (this.isChecked != value)
                {
                    this.isChecked = value;
                    this.UpdateWrappedObjectBasedOnCheckedStateChange();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the wrapped object should be in an enabled state.
        /// </summary>
        public bool EnabledState
        {
            get
            {
                return this.isEnabled;
            }

            set
            {
                if (this.isEnabled != value)
                {
                    this.isEnabled = value;
                }
            }
        }
        #endregion // Public Properties

        #region Public methods

        /// <summary>
        /// Add a child <see cref="TreeViewItemWrapperBase{T}"/> instance.
        /// </summary>
        /// <param name="child">The instance of <see cref="TreeViewItemWrapperBase{T}"/> to be added.</param>
        public void AddChild(TreeViewItemWrapperBase<T> child)
        {
            // Adds an already built node without changing its HierarchyLevel, so the node keeps
            // the depth its own constructor set, which is 0 if it was built without a parent.
            this.children.Add(child);
        }

        #endregion // Public methods

        #region Protected Methods

        /// <summary>
        /// Creates a child ITreeViewItemWrapper for each of the entities that the wrapped object references 
        ///  (for which tree rendering is desired) and add it to this instance's children collection. 
        /// </summary>
        /// <remarks>
        /// If the designers of the tree has decided that there will be nodes of several different object types, up to 
        ///  seven (arbitrarily) different node types are supported in this implementation. For simplicity, the following
        ///  naming conventions for child wrapper object creation should be followed:
        ///   
        ///    BuildChild1FromWrappedObject() for each object reference that needs a first type of tree node<br/>
        ///    BuildChild2FromWrappedObject() for each object reference that needs a second type of tree node<br/>
        ///    BuildChild3FromWrappedObject() for each object reference that needs a third type of tree node<br/>
        ///    BuildChild4FromWrappedObject() for each object reference that needs a fourth type of tree node<br/>
        ///    BuildChild5FromWrappedObject() for each object reference that needs a fifth type of tree node<br/>
        ///    BuildChild6FromWrappedObject() for each object reference that needs a sixths type of tree node<br/>
        ///    BuildChild7FromWrappedObject() for each object reference that needs a seventh type of tree node
        ///    
        /// Or, a similar naming convention, (ie, with a slightly different signature) can be used for each object 
        ///  reference if multiple children of the same type are to be built.
        /// </remarks>
        protected abstract void BuildChildListFromWrappedObject();

        /// <summary>
        /// Called from the constructor after the children are built; implementations set isChecked
        /// directly so construction does not write back to the wrapped object.
        /// </summary>
        protected abstract void SetInitialIsCheckedStateFromWrappedObject();

        /// <summary>
        /// Called last in the constructor; implementations set isEnabled, which otherwise stays
        /// true.
        /// </summary>
        protected abstract void SetInitialIsEnabledStateFromWrappedObject();

        /// <summary>
        /// Called by the CheckedState setter after isChecked has changed, to apply the new state to
        /// wrappedObject.
        /// </summary>
        protected abstract void UpdateWrappedObjectBasedOnCheckedStateChange();

        #endregion // Protected Methods

    }
}

/*
 * Adds a child of a given object type to any domain object, and undoes that by deleting the child.
 * The constructors all end in the four-argument one, which stores type, name and index, with -1
 * meaning no position and an empty string meaning no name. ExecuteDo picks the target's
 * AddNewChildInternal overload from which of name and index are present, and keeps the result for
 * UndoDo.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    internal class AddNewChildCommand : CommandBase
    {
        #region Members

        /// <summary>
        /// Protected, so derived commands can read or set the created child. It is null until
        /// ExecuteDo has run.
        /// </summary>
        protected DomainObjectBase child;
        private ObjectType childObjectType;
        private String childName;
        /// <summary>
        /// -1 means no position. Any other value, including other negatives, selects the index
        /// overloads.
        /// </summary>
        private int index;

        #endregion
        #region Properties

        /// <summary>
        /// Child which is modified by this command.
        /// </summary>
        /// <value>Given Child.</value>
        internal DomainObjectBase Child
        {

            get { return child; }

        }

        /// <summary>
        /// This member specifies the type of child object.
        /// </summary>
        internal ObjectType ChildObjectType
        {

            get { return childObjectType; }

        }


        /// <summary>
        /// This member specifies the childName of child which needs to be added.
        /// </summary>
        internal String ChildName
        {

            get { return childName; }

        }

        /// <summary>
        /// This member specifies the index of child in the collection.
        /// </summary>
        internal int Index
        {

            get { return index; }

        }

        #endregion

        #region Constructors

        /// <summary>
        /// Allocates and initializes a new instance of AddNewChildCommand
        /// </summary>
        internal AddNewChildCommand(DomainObjectBase parent, ObjectType childObjectType)
            :
            this(parent, childObjectType, String.Empty, -1)
        {
        }

        /// <summary>
        /// Allocates and initializes a new instance of AddNewChildCommand
        /// </summary>
        internal AddNewChildCommand(DomainObjectBase parent, ObjectType childObjectType, string childName)
            :
            this(parent, childObjectType, childName, -1)
        {
        }

        /// <summary>
        /// Allocates and initializes a new instance of AddNewChildCommand
        /// </summary>
        internal AddNewChildCommand(DomainObjectBase parent, ObjectType childObjectType, int index)
            :
            this(parent, childObjectType, String.Empty, index)
        {
        }

        /// <summary>
        /// Allocates and initializes a new instance of AddNewChildCommand
        /// </summary>
        public AddNewChildCommand(DomainObjectBase parent, ObjectType childObjectType, string childName, int index)
            :
            base(parent)
        {
            this.childObjectType = childObjectType;
            this.childName = childName;
            this.index = index;
        }

        #endregion

        #region Internal Methods

        protected override void ExecuteDo()
        {
            // Null and empty names are treated alike. For example, name "Light" with index 0 calls
            // AddNewChildInternal(type, 0, "Light"), with the index before the name. All four
            // combinations are covered, so child is always set.
            if (String.IsNullOrEmpty(childName) && index == -1)
                this.child = ((DomainObjectBase)Target).AddNewChildInternal(childObjectType);
            else if (String.IsNullOrEmpty(childName) && index != -1)
                this.child = ((DomainObjectBase)Target).AddNewChildInternal(childObjectType, index);
            else if (!String.IsNullOrEmpty(childName) && index == -1)
                this.child = ((DomainObjectBase)Target).AddNewChildInternal(childObjectType, childName);
            else if (!String.IsNullOrEmpty(childName) && index != -1)
                this.child = ((DomainObjectBase)Target).AddNewChildInternal(childObjectType, index, childName);
        }

        protected override void UndoDo()
        {
            // Deletes exactly the object that ExecuteDo created.
            this.child.Delete();
        }

        protected override string GetName()
        {
            return "AddNewChildCommand";
        }
        public override object[] CommandParameters
        {
            get
            {
                // The order is target, type, name, index.
                return new object[] { Target, childObjectType, childName, index };
            }
        }
        #endregion //Methods
    }
}

/*
 * Adds a shade group to an area as an undoable command. Nine constructors chain down to one
 * six-argument constructor. Whatever a constructor lacks is filled with the project's default
 * shade type for new shades, ShadeGroup.DefaultFabricType, an empty name or an index of -1, and
 * every form also takes an optional shade group number. ExecuteDo picks one of four
 * AddNewShadeGroupInternal overloads on the area based on whether a name and an index were given.
 * It always passes type, fabric and number, and keeps the created group. UndoDo deletes that
 * group, and CommandParameters returns the values the command was built with.
 */
namespace Belridor.Gulliver.DomainObjects.Commands
{
    using System;
    
    using Belridor.Gulliver.Infrastructure.CommandFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.InfoObjects.ModelInfo;

    /// <summary>
    /// Command to add shade group
    /// </summary>
    internal class AddNewShadeGroupToAreaCommand : CommandBase
    {
        /// <summary>
        /// Means "no index given". ExecuteDo treats any other value, including 0, as an explicit
        /// insertion position.
        /// </summary>
        const int invalidIndexValue = -1;

        /// <summary>
        /// index variable
        /// </summary>
        int index = 0;

        /// <summary>
        /// The shade type
        /// </summary>
        ShadeType shadeType;

        /// <summary>
        /// The fabric type
        /// </summary>
        FabricType fabric;

        /// <summary>
        /// shade group created from this operation
        /// </summary>
        ShadeGroup shadeGroup;

        /// <summary>
        /// name for the group
        /// </summary>
        string shadeGroupName;

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AddNewShadeGroupToAreaCommand"/> class.
        /// </summary>
        /// <param name="parentArea">The parent area.</param>
        /// <param name="shadeGroupNumber">The shade group number.</param>
        internal AddNewShadeGroupToAreaCommand(Area parentArea, uint? shadeGroupNumber)
            : this(parentArea, Project.Fetch().GetDefaultShadeTypeForShadeAddedInProject(), ShadeGroup.DefaultFabricType, string.Empty, AddNewShadeGroupToAreaCommand.invalidIndexValue, shadeGroupNumber)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AddNewShadeGroupToAreaCommand"/> class.
        /// </summary>
        /// <param name="parentArea">The parent area.</param>
        /// <param name="shadeGroupName">Name of the shade group.</param>
        /// <param name="shadeGroupNumber">The shade group number.</param>
        internal AddNewShadeGroupToAreaCommand(Area parentArea, string shadeGroupName, uint? shadeGroupNumber)
            : this(parentArea, Project.Fetch().GetDefaultShadeTypeForShadeAddedInProject(), ShadeGroup.DefaultFabricType, shadeGroupName, AddNewShadeGroupToAreaCommand.invalidIndexValue, shadeGroupNumber)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AddNewShadeGroupToAreaCommand"/> class.
        /// </summary>
        /// <param name="parentArea">The parent area.</param>
        /// <param name="index">The index.</param>
        /// <param name="shadeGroupNumber">The shade group number.</param>
        internal AddNewShadeGroupToAreaCommand(Area parentArea, int index, uint? shadeGroupNumber)
            : this(parentArea, Project.Fetch().GetDefaultShadeTypeForShadeAddedInProject(), ShadeGroup.DefaultFabricType, string.Empty, index, shadeGroupNumber)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AddNewShadeGroupToAreaCommand"/> class.
        /// </summary>
        /// <param name="parentArea">The parent area.</param>
        /// <param name="shadeGroupName">Name of the shade group.</param>
        /// <param name="index">The index.</param>
        /// <param name="shadeGroupNumber">The shade group number.</param>
        public AddNewShadeGroupToAreaCommand(Area parentArea, string shadeGroupName, int index, uint? shadeGroupNumber)
            : this(parentArea, Project.Fetch().GetDefaultShadeTypeForShadeAddedInProject(), ShadeGroup.DefaultFabricType, shadeGroupName, index, shadeGroupNumber)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AddNewShadeGroupToAreaCommand"/> class.
        /// </summary>
        /// <param name="parentArea">The parent area.</param>
        /// <param name="shadeType">Type of the shade.</param>
        /// <param name="shadeGroupNumber">The shade group number.</param>
        internal AddNewShadeGroupToAreaCommand(Area parentArea, ShadeType shadeType, uint? shadeGroupNumber)
            : this(parentArea, shadeType, ShadeGroup.DefaultFabricType, string.Empty, AddNewShadeGroupToAreaCommand.invalidIndexValue, shadeGroupNumber)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AddNewShadeGroupToAreaCommand"/> class.
        /// </summary>
        /// <param name="parentArea">The parent area.</param>
        /// <param name="shadeType">Type of the shade.</param>
        /// <param name="fabric">The fabric.</param>
        /// <param name="shadeGroupNumber">The shade group number.</param>
        internal AddNewShadeGroupToAreaCommand(Area parentArea, ShadeType shadeType, FabricType fabric, uint? shadeGroupNumber)
            : this(parentArea, shadeType, fabric, string.Empty, AddNewShadeGroupToAreaCommand.invalidIndexValue, shadeGroupNumber)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AddNewShadeGroupToAreaCommand"/> class.
        /// </summary>
        /// <param name="parentArea">The parent area.</param>
        /// <param name="shadeType">Type of the shade.</param>
        /// <param name="shadeGroupName">Name of the shade group.</param>
        /// <param name="shadeGroupNumber">The shade group number.</param>
        internal AddNewShadeGroupToAreaCommand(Area parentArea, ShadeType shadeType, string shadeGroupName, uint? shadeGroupNumber)
            : this(parentArea, shadeType, ShadeGroup.DefaultFabricType, shadeGroupName, AddNewShadeGroupToAreaCommand.invalidIndexValue, shadeGroupNumber)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AddNewShadeGroupToAreaCommand"/> class.
        /// </summary>
        /// <param name="parentArea">The parent area.</param>
        /// <param name="shadeType">Type of the shade.</param>
        /// <param name="index">The index.</param>
        /// <param name="shadeGroupNumber">The shade group number.</param>
        internal AddNewShadeGroupToAreaCommand(Area parentArea, ShadeType shadeType, int index, uint? shadeGroupNumber)
            : this(parentArea, shadeType, ShadeGroup.DefaultFabricType, string.Empty, index, shadeGroupNumber)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AddNewShadeGroupToAreaCommand"/> class.
        /// </summary>
        /// <param name="parentArea">The parent area.</param>
        /// <param name="shadeType">Type of the shade.</param>
        /// <param name="shadeGroupName">Name of the shade group.</param>
        /// <param name="index">The index.</param>
        /// <param name="shadeGroupNumber">The shade group number.</param>
        public AddNewShadeGroupToAreaCommand(Area parentArea, ShadeType shadeType, string shadeGroupName, int index, uint? shadeGroupNumber)
            : this (parentArea, shadeType, ShadeGroup.DefaultFabricType, shadeGroupName, index, shadeGroupNumber)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AddNewShadeGroupToAreaCommand" /> class.
        /// </summary>
        /// <param name="parentArea">The parent area.</param>
        /// <param name="shadeType">Type of the shade.</param>
        /// <param name="fabric">The fabric.</param>
        /// <param name="shadeGroupName">Name of the shade group.</param>
        /// <param name="index">The index.</param>
        /// <param name="shadeGroupNumber">The shade group number.</param>
        public AddNewShadeGroupToAreaCommand(Area parentArea, ShadeType shadeType, FabricType fabric, string shadeGroupName, int index, uint? shadeGroupNumber)
            : base(parentArea)
        {
            // Every other constructor ends here. Those without a shadeType argument call
            // Project.Fetch() during construction, so they use the default shade type in effect
            // when the command is created.
            this.shadeType = shadeType;
            this.fabric = fabric;
            this.shadeGroupName = shadeGroupName;
            // This overwrites the field's initial value of 0, so the stored index is always either
            // the caller's value or -1.
            this.index = index;
            // Null means no group number was requested. Every ExecuteDo branch passes the value to
            // the area unchanged.
            this.ShadeGroupNumber = shadeGroupNumber;
        }

        #endregion

        /// <summary>
        /// Always ObjectType.ShadeGroup, whichever constructor was used.
        /// </summary>
        internal ObjectType ChildObjectType
        {
            get
            {
                return ObjectType.ShadeGroup;
            }
        }

        /// <summary>
        /// This is empty when no name was given, and ExecuteDo then uses an overload without a
        /// name.
        /// </summary>
        internal string ChildName
        {
            get
            {
                return this.shadeGroupName;
            }
        }

        /// <summary>
        /// This is -1 unless a constructor that takes an index was used.
        /// </summary>
        internal int Index
        {
            get
            {
                return this.index;
            }
        }

        /// <summary>
        /// Only the constructor sets this. It is the last entry of CommandParameters, null when no
        /// number was given.
        /// </summary>
        internal uint? ShadeGroupNumber { get; private set; }

        #region DomainObjectCommand

        /// <summary>
        /// virtual method(inherited from CommandBase )
        /// defines the following actions 
        /// 1. Create instance of the child object.
        /// Parent will automatically add the child to its list of
        /// Child Object when this field is created.
        /// </summary>
        protected override void ExecuteDo()
        {
            // Each branch tests both the name and the index, so exactly one of the four branches
            // runs. For example, an empty name with index 3 takes the second branch, and the name
            // "East" with index -1 takes the third.
            if (string.IsNullOrEmpty(this.shadeGroupName) && this.index == AddNewShadeGroupToAreaCommand.invalidIndexValue)
            {
                // Neither a name nor a position was given, so the overload with neither parameter
                // is used.
                this.shadeGroup = ((Area)this.Target).AddNewShadeGroupInternal(this.shadeType, this.fabric, this.ShadeGroupNumber);
            }
            else if (string.IsNullOrEmpty(this.shadeGroupName) && this.index != AddNewShadeGroupToAreaCommand.invalidIndexValue)
            {
                // A position was given without a name.
                this.shadeGroup = ((Area)this.Target).AddNewShadeGroupInternal(this.shadeType, this.fabric, this.index, this.ShadeGroupNumber);
            }
            else if (!string.IsNullOrEmpty(this.shadeGroupName) && this.index == AddNewShadeGroupToAreaCommand.invalidIndexValue)
            {
                // A name was given without a position.
                this.shadeGroup = ((Area)this.Target).AddNewShadeGroupInternal(this.shadeType, this.fabric, this.shadeGroupName, this.ShadeGroupNumber);
            }
            else if (!string.IsNullOrEmpty(this.shadeGroupName) && this.index != AddNewShadeGroupToAreaCommand.invalidIndexValue)
            {
                // Both were given. In this overload the index comes before the name.
                this.shadeGroup = ((Area)this.Target).AddNewShadeGroupInternal(this.shadeType, this.fabric, this.index, this.shadeGroupName, this.ShadeGroupNumber);
            }
        }

        /// <summary>
        /// virtual method(inherited from CommandBase )
        /// defines the following actions 
        ///    Delete the added shade group.
        /// </summary>
        protected override void UndoDo()
        {
            // This depends on ExecuteDo having run, because shadeGroup is only assigned there.
            this.shadeGroup.Delete();
        }

        /// <summary>
        /// virtual method(inherited from CommandBase )
        /// defines the following actions 
        ///    get the name for the command
        /// </summary>
        protected override string GetName()
        {
            return "AddNewShadeGroupToAreaCommand";
        }

        /// <summary>
        /// Gets the parameters needed for rebuilding this command when a undo/redo operation occurs
        /// </summary>
        public override object[] CommandParameters
        {
            get
            {
                // With a group number the array has six entries and ends with that number. For
                // example, number 7 gives { Target, shadeType, fabric, name, index, 7 }. Without a number
                // the last entry is null.
                if (this.ShadeGroupNumber.HasValue)
                {
                    return new object[] { Target, shadeType, fabric, shadeGroupName, index, this.ShadeGroupNumber };
                }
                else
                {
                    return new object[] { Target, shadeType, fabric, shadeGroupName, index, null };
                }
            }
        }

        #endregion
    }
}

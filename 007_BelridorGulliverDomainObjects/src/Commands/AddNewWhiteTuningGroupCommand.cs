/*
 * Command that asks a Project target to add a fixture group for a fixture object type, using a
 * color load type and an intensity load type. The three public constructors all forward to one
 * private constructor, which stores an empty name and index -1 when neither is given, or the name
 * or index that was supplied. ExecuteDo reads those sentinel values to pick the matching
 * AddNewFixtureGroupInternal overload. Nothing is added unless both load types are defined.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System.Runtime.CompilerServices;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    #region Class Documentation

    /// <summary >
    /// Command class for adding a White Tuning Group. Adding a white tune group is a user gesture, by the fixture 
    /// which needs tuning. 
    /// </summary>

    #endregion

    public class AddNewWhiteTuningGroupCommand : CommandBase
    {
        #region Constants

        const string UndoDoMethodName = "UndoDo";
        /// <summary>
        /// Returned by GetName as the command's name.
        /// </summary>
        const string CommandName = "AddNewWhiteTuningGroupCommand";

        #endregion Constants

        #region Attributes

        /// <summary>
        /// The object type of the fixture for which the white tuning is requested to be created.
        /// </summary>
        private readonly ObjectType fixtureObjectType;

        /// <summary>
        /// 2700K-6500Kelvin
        /// </summary>
        private readonly LoadType colorLoadType;

        /// <summary>
        /// 0-100%
        /// </summary>
        private readonly LoadType intensityLoadType;

        /// <summary>
        /// The index at which the white tuning group is added.
        /// </summary>
        private readonly int index;

        /// <summary>
        /// The name of the white tune group which added across graphical and logical views.
        /// </summary>
        private readonly string childName;


        #endregion Attributes

        #region Constructor Methods and related methods

        /// <summary>
        /// Constructor to call this command.
        /// </summary>
        /// <param name="parent">The Project Domain object.</param>
        /// <param name="fixtureObjectType">The type of fixture for which the white tuning is being created.</param>
        /// <param name="colorLoadType">The load color type that must be assigned to group.</param>
        /// <param name="intenistyLoadType">The load intensity type that must be assigned to group.</param>
        public AddNewWhiteTuningGroupCommand(Project parent, ObjectType fixtureObjectType, LoadType colorLoadType, LoadType intenistyLoadType)
          : this(parent, fixtureObjectType, string.Empty, -1, colorLoadType, intenistyLoadType)
        {
        }

        /// <summary>
        /// Constructor to call this command when the new group has same name across world views.
        /// </summary>
        /// <param name="parent">The Project Domain object.</param>
        /// <param name="fixtureObjectType">The type of fixture for which the white tuning is being created.</param>
        /// <param name="colorLoadType">The load color type that must be assigned to group.</param>
        /// <param name="intenistyLoadType">The load intensity type that must be assigned to group.</param>
        /// <param name="childName"> The child name given to group created.</param>
        public AddNewWhiteTuningGroupCommand(Project parent, ObjectType fixtureObjectType, LoadType colorLoadType, LoadType intenistyLoadType, string childName)
            : this(parent, fixtureObjectType, childName, -1, colorLoadType, intenistyLoadType)
        {
        }

        /// <summary>
        /// Constructor to call this command when the new group has to be added at an index.
        /// </summary>
        /// <param name="parent">The Project Domain object.</param>
        /// <param name="fixtureObjectType">The type of fixture for which the white tuning is being created.</param>
        /// <param name="index">The index at which the white tuning group will be added.</param>
        /// <param name="colorLoadType">The load color type that must be assigned to group.</param>
        /// <param name="intensityLoadType">The load intensity type that must be assigned to group.</param>
        public AddNewWhiteTuningGroupCommand(Project parent, ObjectType fixtureObjectType, int index, LoadType colorLoadType, LoadType intensityLoadType)
           : this(parent, fixtureObjectType, string.Empty, index, colorLoadType, intensityLoadType)
        {
        }

        /// <summary>
        /// Every public constructor forwards here. An index of -1 and an empty childName mean "not
        /// supplied", and ExecuteDo tests for exactly those values.
        /// </summary>
        private AddNewWhiteTuningGroupCommand(Project parent, ObjectType fixtureObjectType, string childName, int index, LoadType colorLoadType, LoadType intensityLoadType)
            : base(parent)
        {
            this.index = index;
            this.childName = childName;
            this.fixtureObjectType = fixtureObjectType;
            this.colorLoadType = colorLoadType;
            this.intensityLoadType = intensityLoadType;

        }

        #endregion Constructor Methods and related methods

        #region Abstract methods implementation

        protected override void ExecuteDo()
        {
            Project project = (Project)Target;
            // If either load type is LoadType.Undefined, execution returns without adding a group
            // and without raising an error.
            if (colorLoadType != LoadType.Undefined && intensityLoadType != LoadType.Undefined)
            {
                // With neither a name nor an index, the overload that takes neither is called.
                if (string.IsNullOrEmpty(childName) && index == -1)
                {
                    project.AddNewFixtureGroupInternal(fixtureObjectType, colorLoadType, intensityLoadType);
                }
                else if (string.IsNullOrEmpty(childName) && index != -1)
                {
                    // With an index but no name, the index is passed through. For example, the
                    // index constructor called with 2 reaches this branch and adds at position 2.
                    project.AddNewFixtureGroupInternal(fixtureObjectType, index, colorLoadType, intensityLoadType);
                }
                else if (!string.IsNullOrEmpty(childName) && index == -1)
                {
                    // With a name but no index, the name is passed through. A name combined with
                    // an index matches no branch, but the public constructors never produce that
                    // combination.
                    project.AddNewFixtureGroupInternal(fixtureObjectType, colorLoadType, intensityLoadType, childName);
                }
            }
        }

        protected override void UndoDo()
        {
            throw new System.NotImplementedException();
        }

        protected override string GetName()
        {
            return CommandName;
        }

        #endregion Abstract methods implementation

        #region Properties

        /// <summary>
        /// Returns the name given at construction, or the empty string when none was given.
        /// </summary>
        internal string ChildName
        {
            get
            {
                return this.childName;
            }
        }

        #endregion
    }
}

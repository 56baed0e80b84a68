/*
 * Either adds a fixture group to a Project or adds a fixture into an existing group, choosing
 * among many Project methods from which arguments were given. Eight public constructors feed one
 * private constructor. That constructor fills missing values with an empty name, index -1,
 * LoadType.UndefinedLoadType and a null group, and the Fixture constructor also stores the
 * fixture. ExecuteDo checks the group first, then the load type, then the fixture, then the name
 * and index, so earlier checks win. The request is exposed through read-only properties, and undo
 * is not supported.
 */
using System;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using ObjectType = Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    public class AddNewFixtureGroupAndAssignFixtureCommand : CommandBase
    {
        private const string UndoDoMethodName = "UndoDo";
        /// <summary>
        /// GetName returns this value, not the class name.
        /// </summary>
        private const string CommandName = "AddNewFixtureGroupCommand";
        private ObjectType fixtureObjectType;
        private LoadType loadType;
        int index;
        string childName;
        private FixtureGroup fixtureGroup;
        /// <summary>
        /// Only the Fixture constructor sets this. When it is set and no group is given, the new
        /// group is built around this fixture.
        /// </summary>
        private Fixture fixture;

        public AddNewFixtureGroupAndAssignFixtureCommand(Project parent, ObjectType fixtureObjectType)
            : this(parent, fixtureObjectType, string.Empty, -1, LoadType.UndefinedLoadType, (FixtureGroup)null)
        {
        }

        public AddNewFixtureGroupAndAssignFixtureCommand(Project parent, ObjectType fixtureObjectType, int index)
            : this(parent, fixtureObjectType, string.Empty, index, LoadType.UndefinedLoadType, (FixtureGroup)null)
        {
        }

        public AddNewFixtureGroupAndAssignFixtureCommand(Project parent, ObjectType fixtureObjectType, LoadType loadType)
            : this(parent, fixtureObjectType, string.Empty, -1, loadType, (FixtureGroup)null)
        {
        }

        public AddNewFixtureGroupAndAssignFixtureCommand(Project parent, ObjectType fixtureObjectType, string childName)
            : this(parent, fixtureObjectType, childName, -1, LoadType.UndefinedLoadType, (FixtureGroup)null)
        {

        }

        public AddNewFixtureGroupAndAssignFixtureCommand(Project parent, ObjectType fixtureObjectType, string childName, int index)
            : this(parent, fixtureObjectType, childName, index, LoadType.UndefinedLoadType, (FixtureGroup)null)
        {
        }

        public AddNewFixtureGroupAndAssignFixtureCommand(Project parent, ObjectType fixtureObjectType, FixtureGroup fixtureGroup)
            : this(parent, fixtureObjectType, string.Empty, -1, LoadType.UndefinedLoadType, fixtureGroup)
        {
        }

        public AddNewFixtureGroupAndAssignFixtureCommand(Project parent, ObjectType fixtureObjectType, LoadType loadType, FixtureGroup fixtureGroup)
            : this(parent, fixtureObjectType, string.Empty, -1, loadType, fixtureGroup)
        {
        }

        public AddNewFixtureGroupAndAssignFixtureCommand(Project parent, ObjectType fixtureObjectType, int index, FixtureGroup fixtureGroup)
            : this(parent, fixtureObjectType, string.Empty, index, LoadType.UndefinedLoadType, fixtureGroup)
        {

        }

        /// <summary>
        /// Takes the object type from the fixture itself, so the fixture must not be null when this
        /// constructor runs.
        /// </summary>
        public AddNewFixtureGroupAndAssignFixtureCommand(Project parent, Fixture fixture)
            : this(parent, fixture.ObjectType, string.Empty, -1, LoadType.UndefinedLoadType, (FixtureGroup)null)
        {
            this.fixture = fixture;
        }

        private IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();

        private AddNewFixtureGroupAndAssignFixtureCommand(Project parent, ObjectType fixtureObjectType, string childName, int index, LoadType loadType, FixtureGroup fixtureGroup)
            : base(parent)
        {
            this.index = index;
            this.childName = childName;
            this.fixtureObjectType = fixtureObjectType;
            this.loadType = loadType;
            this.fixtureGroup = fixtureGroup;
        }

        protected override void ExecuteDo()
        {
            // Only a ProjectDomainObjectBase target leads to any call. Every constructor takes a
            // Project, and the branches below cast Target to Project.
            if (Target is ProjectDomainObjectBase)
            {
                if (fixtureGroup == null)
                {
                    // No constructor sets both a load type and a fixture, so at most one of the
                    // first two branches can apply. A load-type request always has an empty name
                    // and index -1.
                    if (loadType != LoadType.UndefinedLoadType)
                    {
                        ((Project)Target).AddNewFixtureGroupInternal(fixtureObjectType, loadType);
                    }
                    else if (fixture != null)
                    {
                        ((Project)Target).AddNewFixtureGroupAndAssignFixtureInternal(fixture);
                    }
                    else
                    {
                        // Example: the name "Group A" with index 3 reaches the last branch and
                        // calls the overload that takes both.
                        if (string.IsNullOrEmpty(childName) && index == -1)
                        {
                            ((Project)Target).AddNewFixtureGroupInternal(fixtureObjectType);
                        }
                        else if (string.IsNullOrEmpty(childName) && index != -1)
                        {
                            ((Project)Target).AddNewFixtureGroupInternal(fixtureObjectType, index);
                        }
                        else if (!string.IsNullOrEmpty(childName) && index == -1)
                        {
                            ((Project)Target).AddNewFixtureGroupInternal(fixtureObjectType, childName);
                        }
                        else if (!string.IsNullOrEmpty(childName) && index != -1)
                        {
                            ((Project)Target).AddNewFixtureGroupInternal(fixtureObjectType, index, childName);
                        }
                    }
                }
                else if (fixtureGroup != null)
                {
                    // With an existing group, a fixture of the given type is added into it through
                    // AddNewChildInternal instead of creating a new group.
                    if (loadType != LoadType.UndefinedLoadType)

                    {
                        ((Project)Target).AddNewChildInternal(fixtureObjectType, loadType, fixtureGroup);
                    }
                    else
                    {
                        // Only unnamed cases are handled on this path. Every constructor that
                        // takes a group passes an empty name, so one of these two calls is always
                        // made.
                        if (string.IsNullOrEmpty(childName) && index == -1)
                        {
                            ((Project)Target).AddNewChildInternal(fixtureObjectType, fixtureGroup);
                        }
                        else if (string.IsNullOrEmpty(childName) && index != -1)
                        {
                            ((Project)Target).AddNewChildInternal(fixtureObjectType, index, fixtureGroup);
                        }
                    }
                }

            }
        }

        protected override void UndoDo()
        {
            throw new NotSupportedException();
        }

        protected override string GetName()
        {
            return CommandName;
        }

        /// <summary>
        /// Together with FixtureGroup, LoadType and Fixture, this exposes the request as it was
        /// given. None of these properties reports an object that ExecuteDo created.
        /// </summary>
        internal string ChildName
        {
            get
            {
                return this.childName;
            }
        }

        internal FixtureGroup FixtureGroup
        {
            get
            {
                return this.fixtureGroup;
            }
        }

        internal LoadType LoadType
        {
            get
            {
                return this.loadType;
            }
        }

        internal Fixture Fixture
        {
            get
            {
                return this.fixture;
            }
        }
    }
}

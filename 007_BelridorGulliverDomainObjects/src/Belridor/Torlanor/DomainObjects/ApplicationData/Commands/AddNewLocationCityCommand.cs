/*
 * Records how a city should be added under a location state, either as a fresh city in a given
 * time zone or as a copy of an existing city. On execution it picks the matching add overload on
 * the target from whether a name and an index were given, and keeps the created child so that undo
 * can delete it. Every constructor funnels into one of the two four-argument constructors, which
 * set exactly one of the time zone and the city to copy and leave the other null.
 */
using System;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.ApplicationData.Commands
{
    /// <summary>
    /// Each instance carries one add request; the shorter constructors only fill the missing name
    /// or index with the values that ExecuteDo reads as not given.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
    class AddNewLocationCityCommand : CommandBase
    {
        /// <summary>
        /// The object created by the last ExecuteDo call; UndoDo deletes it, so an undo has to
        /// follow a do on the same instance.
        /// </summary>
        private DomainObjectBase child;
        private string childName;
        /// <summary>
        /// The value -1 means no position was given; any other value selects the index-taking
        /// overloads of the location state.
        /// </summary>
        private int index;
        private LocationTimeZone timeZone;
        internal LocationCity CityToCopy { get; private set; }

        internal LocationTimeZone TimeZone
        {
            get
            {
                return this.timeZone;
            }
        }

        internal string ChildName
        {
            get
            {
                return this.childName;
            }
        }

        internal int Index
        {
            get
            {
                return this.index;
            }
        }

        /// <summary>
        /// Fills the gaps with an empty name and index -1, the same values ExecuteDo treats as
        /// absent.
        /// </summary>
        internal AddNewLocationCityCommand(DomainObjectBase parent, LocationTimeZone timeZone)
            : this(parent, String.Empty, -1, timeZone)
        {
        }

        internal AddNewLocationCityCommand(DomainObjectBase parent, string childName, LocationTimeZone timeZone)
            : this(parent, childName, -1, timeZone)
        {
        }

        internal AddNewLocationCityCommand(DomainObjectBase parent, int index, LocationTimeZone timeZone)
            : this(parent, String.Empty, index, timeZone)
        {
        }

        public AddNewLocationCityCommand(DomainObjectBase parent, string childName, int index, LocationTimeZone timeZone)
            : base(parent)
        {
            this.childName = childName;
            this.index = index;
            this.timeZone = timeZone;
            this.CityToCopy = null;
        }

        internal AddNewLocationCityCommand(DomainObjectBase parent, LocationCity cityToCopy)
            : this(parent, "", -1, cityToCopy)
        { 
        }

        internal AddNewLocationCityCommand(DomainObjectBase parent, string childName, LocationCity cityToCopy)
            : this(parent, childName, -1, cityToCopy)
        {
        }

        internal AddNewLocationCityCommand(DomainObjectBase parent, int index, LocationCity cityToCopy)
            : this(parent, "", index, cityToCopy)
        {
        }

        public AddNewLocationCityCommand(DomainObjectBase parent, string childName, int index, LocationCity cityToCopy)
            : base(parent)
        {
            this.childName = childName;
            this.index = index;
            this.timeZone = null;
            this.CityToCopy = cityToCopy;
        }

        /// <summary>
        /// Chooses among eight overloads: CityToCopy decides copy versus time zone, then an empty
        /// or null childName and an index of -1 each count as absent. For example, the name "Oslo"
        /// with index -1 calls the name-only overload, while an empty name with index 2 calls the
        /// index-only one. Target is cast to LocationState, so a parent of another type makes the
        /// cast throw InvalidCastException.
        /// </summary>
        protected override void ExecuteDo()
        {
            if (CityToCopy != null)
            {
                if (string.IsNullOrEmpty(childName) && index == -1)
                {
                    child = ((LocationState)Target).AddNewLocationCityInternal(CityToCopy);
                }
                else if (string.IsNullOrEmpty(childName) && index != -1)
                {
                    child = ((LocationState)Target).AddNewLocationCityInternal(index, CityToCopy);
                }
                else if (!string.IsNullOrEmpty(childName) && index == -1)
                {
                    child = ((LocationState)Target).AddNewLocationCityInternal(childName, CityToCopy);
                }
                else if (!string.IsNullOrEmpty(childName) && index != -1)
                {
                    child = ((LocationState)Target).AddNewLocationCityInternal(index, childName, CityToCopy);
                }
            }
            else
            {
                if (string.IsNullOrEmpty(childName) && index == -1)
                {
                    child = ((LocationState)Target).AddNewLocationCityInternal(timeZone);
                }
                else if (string.IsNullOrEmpty(childName) && index != -1)
                {
                    child = ((LocationState)Target).AddNewLocationCityInternal(index, timeZone);
                }
                else if (!string.IsNullOrEmpty(childName) && index == -1)
                {
                    child = ((LocationState)Target).AddNewLocationCityInternal(childName, timeZone);
                }
                else if (!string.IsNullOrEmpty(childName) && index != -1)
                {
                    child = ((LocationState)Target).AddNewLocationCityInternal(index, childName, timeZone);
                }
            }
        }

        /// <summary>
        /// Undo works by deleting the child that ExecuteDo stored rather than by calling back into
        /// the location state.
        /// </summary>
        protected override void UndoDo()
        {
            child.Delete();
        }

        protected override string GetName()
        {
            return "AddNewLocationCity  Command";
        }

        public override object[] CommandParameters
        {
            get { return new object[] { Target, childName, index, CityToCopy != null ? (object)CityToCopy : timeZone }; }
        }
    }
}

/*
 * A node of a tri-state checkable filter tree: categories hold child events, and leaves hold the
 * log identifiers they match. A State change that has a value is pushed down to all children. Any
 * change also asks the parent to recompute its state from its children: all equal gives that
 * value, and any difference gives null. The doNotUpdate flag stops a parent from recomputing while
 * it pushes its own state down.
 */
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.UIFramework;
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.QuantumResi.Diagnostics.DiagnosticsActivityReport.Events
{
	public class EventCategory : NotifiableDependencyObjectBase
    {
        private readonly string name;
        /// <summary>
        /// Zero when not given, which Supported treats as any product.
        /// </summary>
        private readonly int productType;
        List<EventCategory> childEventCategories;        
        List<string> identifiers;
        EventCategory parent;
        /// <summary>
        /// True only while OnStateChanged sets this node's children, so a child's change does not
        /// make this node recompute halfway through.
        /// </summary>
        bool doNotUpdate;
        /// <summary>
        /// Starts false rather than null, so a new node reads as unchecked.
        /// </summary>
        bool? state = false;

        public EventCategory(string name, EventCategory parent)
        {
            this.name = name;
            this.parent = parent;
        }

        public EventCategory(string name, EventCategory parent, int productType)
        {
            this.name = name;
            this.parent = parent;
            this.productType = productType;
        }

        /// <summary>
        /// Leaf constructor: the given state is stored as DefaultState only, and State stays false.
        /// </summary>
        public EventCategory(string name, List<string> identifiers, EventCategory parent, bool state)
        {
            this.name = name;
            this.identifiers = identifiers;
            this.childEventCategories = null;
            this.parent = parent;
            this.DefaultState = state;
        }

        public bool DefaultState { get; set; }
        public bool? State
        {
            get { return state; }
            set
            {
                // The equality check ends the loop between parent and children: setting a value
                // that is already there triggers nothing.
                if (state != value)
                {
                    state = value;
                    OnStateChanged();
                    OnPropertyChanged("State");
                }
            }
        }

        public string Name
        {
            get { return this.name; }
        }

		public int ProductType
		{
            get { return this.productType; }
		}

        public bool? Supported
        {
            get
            {
				// Never null despite the nullable type. When a ProductType is set, it is compared
				// against the configured product.
				return ProductType == 0 || (int)GulliverConfiguration.Instance.ProductType == ProductType;
			}
        }

        public EventCategory Parent
        {
            get
            {
                return this.parent;
            }
            set
            {
                if (this.parent != value)
                {
                    this.parent = value;
                    OnPropertyChanged("Parent");
                }
            }
        }

        public bool IsParent
        {
            get
            {
                return this.childEventCategories != null && this.childEventCategories.Count > 0;
            }
        }

        public List<EventCategory> ChildEventCategories
        {
            get
            {
                return this.childEventCategories;
            }
            set
            {
                if (this.childEventCategories != value)
                {
                    this.childEventCategories = value;
                    // A new child list immediately sets this node's state from the children's.
                    SetEventCategoryStateBasedOnChildEventsState();
                    OnPropertyChanged("ChildEventCategories");
                }
            }
        }

        public List<string> Identifiers
        {
            get
            {
                return this.identifiers;
            }
            set
            {
                if (this.identifiers != value)
                {
                    this.identifiers = value;
                    OnPropertyChanged("Identifiers");
                }
            }
        }

        private void OnStateChanged()
        {
            if (IsParent)
            {
                doNotUpdate = true;
                // A mixed (null) state is not pushed down, so children keep their own values when
                // the parent becomes mixed.
                if (this.State.HasValue)
                {
                    foreach (var childEventCategory in this.ChildEventCategories)
                    {
                        childEventCategory.State = this.State;
                    }
                }

                doNotUpdate = false;

                // After the push the parent is told once instead of once per child.
                if (this.Parent != null && !this.Parent.doNotUpdate)
                {
                    this.Parent.SetEventCategoryStateBasedOnChildEventsState();
                }
            }
            else if (this.Parent != null && !this.Parent.doNotUpdate)
            {
                this.Parent.SetEventCategoryStateBasedOnChildEventsState();
            }
        }

        private void SetEventCategoryStateBasedOnChildEventsState()
        {
            // Example: children true, true, false give null, and true, true give true. It reads
            // the children's fields, not State, and it assigns State so this node's own change
            // reaches its parent. With no children nothing changes.
            bool? previousChildState = null;

            if ((ChildEventCategories != null) && (ChildEventCategories.Count > 0))
            {
                foreach (var childEventCategory in ChildEventCategories)
                {
                    var childState = childEventCategory.state;
                    if (childEventCategories.IndexOf(childEventCategory) == 0)
                    {
                        previousChildState = childState;
                    }
                    else
                    {
                        if (previousChildState != childState)
                        {
                            previousChildState = null;
                            break;
                        }
                    }
                }

                if (this.state != previousChildState)
                {
                    this.State = previousChildState;
                }
            }
        }
    }
}

/*
 * Holds one node of a tree of quote filters whose inclusion is tri-state: true, false, or null
 * when the children are mixed. Setting IsIncluded pushes the value down to every descendant and
 * then asks the parent to refresh. Reading IsIncluded on a node with children recomputes it from
 * them. Parent is never written to or read from JSON, so whoever builds the tree must set it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Belridor.Gulliver.InfoObjects;

namespace Belridor.Gulliver.TelsaTra
{
        public class DesignOptionQuoteFilterDto :System.ComponentModel.INotifyPropertyChanged
        {
            /// <summary>
            /// Category name that Name and Parent.Name are compared against. It is resolved once
            /// for each instance.
            /// </summary>
            private readonly string lineItems = Belridor.Gulliver.Infrastructure.I18N.BelridorEnum.GetValueString(Belridor.Gulliver.InfoObjects.ModelInfo.ReportControlCategoryTypeOptions.LineItems);
            private bool? isIncluded;
            /// <summary>
            /// True while this node is pushing a value to its children. A nested set on the same
            /// node then only stores the value and raises the event, without propagating again.
            /// </summary>
            private bool suppressCheckStateUpdation;
            public DesignOptionQuoteFilterDto()
            {
                this.Children = new List<DesignOptionQuoteFilterDto>();
                // There are no children and no Parent yet, so this only stores true and raises
                // PropertyChanged.
                this.IsIncluded= true;                
            }
        public uint Id { get; set; }
        public Guid? CloudObjectId { get; set; }
        public string Name { get; set; }

        [JsonIgnore]
        public DesignOptionQuoteFilterDto? Parent { get; set; }
        public List<DesignOptionQuoteFilterDto> Children { get; }
        public bool? IsIncluded
        {
            get
            {
                // The getter writes its result back to the field. For example, children true and
                // false give null, and two false children give false. A node without children
                // returns whatever was last set. The line-items category and its direct children
                // always read false.
                if(this.IsLineItemsCategoryFilter)
                {
                    this.isIncluded= false;
                }
                else if (Children.Any())
                {
                    this.isIncluded = null; // indeterminate state
                    if (Children.All(child => child.IsIncluded.HasValue && child.IsIncluded.Value))
                    {
                        this.isIncluded = true;
                    }
                    else if (Children.All(child => child.IsIncluded.HasValue && !child.IsIncluded.Value))
                    {
                        this.isIncluded = false;
                    }
                }
                return this.isIncluded;
            }
            set
            {
                this.isIncluded = value;
                OnIsIncludedChanges(value);
                OnPropertyChanged(nameof(IsIncluded));
            }
        }

        [JsonIgnore]
        public bool IsEnabled
        {
            get
            {
                if(this.IsLineItemsCategoryFilter)
                {
                    return false;
                }
                return true;
            }
        }

        [JsonIgnore]
        public bool IsLineItemsCategoryFilter
        {
            get
            {
                return Name == lineItems || Parent?.Name == lineItems;
            }
        }

        private void OnIsIncludedChanges(bool? value)
        {
            if (!this.suppressCheckStateUpdation)
            {
                this.suppressCheckStateUpdation = true;
                foreach (var item in Children)
                {
                    item.IsIncluded = value;
                }
                // The parent is notified only after every child has been updated, so its getter
                // recomputes from their new values.
                this.Parent?.OnPropertyChanged(nameof(IsIncluded));
                this.suppressCheckStateUpdation = false;
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler? PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
}

/*
 * Tracks whether a domain object is valid and passes that up the parent chain. An object is valid
 * only when it has no broken rules of its own and no broken direct children. Each time the object
 * flips between valid and invalid, the IsValid setter adds or removes one from the parent's
 * NumberOfBrokenDirectDescendants. That can flip the parent in turn, so a change ripples up to the
 * root. Validation errors live in a lazily created list, and on first access while rules are
 * broken, post-validation is re-run on the owner.
 */
using System.Collections.ObjectModel;

using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.Infrastructure.BusinessRuleFramework
{
    public class ValidationState : ValidationStateBase
    {
        private DomainObjectBase parent = null;
        private bool hasBrokenRules;
        private int numberOfBrokenDirectDescendants;
        private List<ValidationError> validationErrors;
        
        internal ValidationState(DomainObjectBase parent)
        {
            this.parent = parent;
        }
        
        internal override bool HasBrokenRules
        {
            get { return hasBrokenRules; }
            set 
            { 
                // IsValid is only assigned when no child is broken: with a nonzero count the
                // object was already invalid and the parent already counts it, so toggling its own
                // rules changes nothing upward.
                if (hasBrokenRules != value)
                {
                    hasBrokenRules = value;
                    if (!value)
                    {
                        if (NumberOfBrokenDirectDescendants == 0)
                        {
                            IsValid = true;
                        }
                    }
                    else
                    {
                        if (NumberOfBrokenDirectDescendants == 0)
                        {
                            IsValid = false;
                        }
                    }
                }
            }
        }
        
        internal override int NumberOfBrokenDirectDescendants
        {
            get { return numberOfBrokenDirectDescendants; }
            set 
            {
                // Only the 0-to-1 and 1-to-0 steps can change overall validity, and they reach
                // IsValid only when the object has no broken rules of its own. Example: the count
                // goes 0, 1, 2, 1, 0; the parent is incremented at the first step and decremented
                // at the last, and not in between.
                if (numberOfBrokenDirectDescendants != value)
                {
                    if (value == 0)
                    {
                        numberOfBrokenDirectDescendants = value;
                        if (!HasBrokenRules)
                        {
                            IsValid = true;
                        }

                    }
                    else if (value == 1)
                    {
                        if (numberOfBrokenDirectDescendants == 0)
                        {
                            numberOfBrokenDirectDescendants = value;
                            if (!HasBrokenRules)
                            {
                                IsValid = false;
                            }
                        }
                        else
                        {
                            numberOfBrokenDirectDescendants = value;
                        }
                    }
                    else
                    {
                        numberOfBrokenDirectDescendants = value;
                    }            
                    
                }
            }
        }
        
        public override bool IsValid
        {
            // Computed from the two flags; the setter stores nothing.
            get
            {
                return (!HasBrokenRules && NumberOfBrokenDirectDescendants == 0);
            }
            
            internal set
            {
                // Each call moves the parent's counter by exactly one, so it must run once per
                // real transition, which the two properties above ensure.
                if (!value) 
                {
                    // The root has no BelridorParent and so nothing to update.
                    if (parent.BelridorParent != null)
                    parent.BelridorParent.ValidationState.NumberOfBrokenDirectDescendants++;           
                }
                else
                {
                    if (parent.BelridorParent != null)
                    parent.BelridorParent.ValidationState.NumberOfBrokenDirectDescendants--;
                }
                // Raised on every transition, including at the root, and also marks the owner
                // dirty.
                parent.RaisePropertyChangeAndMarkDirty("IsValid");
                
            }
        }

        private List<ValidationError> ValidationErrors
        {
            get
            {
                // The field is assigned before PostValidate runs, so any re-entrant access during
                // post-validation gets this list instead of creating another.
                if (validationErrors == null)
                {
                    validationErrors = new List<ValidationError>();
                    if (HasBrokenRules)
                    {
                        BusinessRuleManager.GetInstance().PostValidate(parent,false);
                    }
                }
                return validationErrors;
            }
        }
        
        internal override void AddValidationError(ValidationError error)
        {
            ValidationErrors.Add(error);
        }
        
        internal override void ClearValidationErrors()
        {
            // Clearing the list leaves HasBrokenRules and the descendant count untouched.
            ValidationErrors.Clear();
        }
        
        public override ReadOnlyCollection<ValidationError> GetValidationErrors()
        {
            // AsReadOnly wraps the live list, so later adds and clears show through the returned
            // collection.
            return ValidationErrors.AsReadOnly();
        }
    }
}

/*
 * Collects per-base-type validation states for one area, with at most one state per base type: new
 * states are added or merged by base type, and the error and warning texts drive IsMissingDevices,
 * IsContainingUnusedDevices and IsValid. Message updates change message objects in place and raise
 * events only on those objects, so callers call RaisePropertyChanged to make bindings re-read
 * IsValid and the indexer; Clear does this itself.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects
{
    public class AreaValidationResult : INotifyPropertyChanged
    {
        private List<AreaItemValidationState> areaItemsValidationState;

        public AreaValidationResult()
        {
            areaItemsValidationState = new List<AreaItemValidationState>();

        }

        /// <summary>
        /// Without a base type every stored state must flag the type valid, and an empty list gives
        /// true; with a base type a matching state must exist and flag it. Example: states
        /// A{X:true} and B{} give false for X, because B has no X entry.
        /// </summary>
        internal bool IsAreaItemStateValid(AreaItemType areaItemType, AreaItemType itemBaseType = AreaItemType.None)
        {
            if (itemBaseType == AreaItemType.None)
            {
                return areaItemsValidationState.All(item => item.IsAreaItemTypeValid(areaItemType));
            }
            return areaItemsValidationState.Any(item => item.AreaItemBaseType == itemBaseType && item.IsAreaItemTypeValid(areaItemType));
        }

        internal void UpdateAreaItemValidationState(AreaItemValidationState itemValidationState)
        {
            // The first state with the same base type is kept and merged into; the passed object
            // itself is stored only when no match exists.
            var areaItemState = areaItemsValidationState.FirstOrDefault(item => item.AreaItemBaseType == itemValidationState.AreaItemBaseType);
            if (areaItemState == null)
            {
                areaItemsValidationState.Add(itemValidationState);
            }
            else
            {
                areaItemState.UpdateState(itemValidationState);
            }
        }

        internal void UpdateAreaItemMessage(AreaItemType areaItemBaseType, AreaItemValidationMessage message)
        {
            var areaItemValidationState = areaItemsValidationState.FirstOrDefault(item => item.AreaItemBaseType == areaItemBaseType);
            // An unseen base type gets an empty state first so the message has somewhere to live;
            // its validity map starts empty.
            if (areaItemValidationState == null)
            {
                areaItemValidationState = new AreaItemValidationState(areaItemBaseType);
                areaItemsValidationState.Add(areaItemValidationState);
            }
            areaItemValidationState.AreaItemMessage.UpdateFrom(message);
        }

        internal bool IsMissingDevices
        {
            get { return areaItemsValidationState.Any(item => !string.IsNullOrEmpty(item.AreaItemMessage.ErrorMessage)); }
        }

        internal bool IsContainingUnusedDevices
        {
            get { return areaItemsValidationState.Any(item => !string.IsNullOrEmpty(item.AreaItemMessage.WarningMessage)); }
        }

        /// <summary>
        /// False when any state has an error or a warning, so warnings alone make the area invalid
        /// even though IsMissingDevices looks only at errors.
        /// </summary>
        internal bool IsValid
        {
            get { return !areaItemsValidationState.Any(item => !string.IsNullOrEmpty(item.AreaItemMessage.ErrorMessage) || !string.IsNullOrEmpty(item.AreaItemMessage.WarningMessage)); }
        }

        public AreaItemValidationMessage this[AreaItemType areaItemBaseType]
        {
            get
            {
                var areaItemValidationState = areaItemsValidationState.FirstOrDefault(item => item.AreaItemBaseType == areaItemBaseType);
                // For an unknown base type the result is a new empty message that is not stored,
                // so writing to it does not change this result.
                return areaItemValidationState != null ? areaItemValidationState.AreaItemMessage : new AreaItemValidationMessage();
            }
        }

        /// <summary>
        /// Only the texts are emptied; states and their validity maps are kept.
        /// </summary>
        internal void Clear()
        {
            foreach (var item in areaItemsValidationState)
            {
                item.ClearItemMessage();
            }
            RaisePropertyChanged();
        }

        /// <summary>
        /// Empties the texts only of states with the given base type, without raising the result's
        /// own change events.
        /// </summary>
        private void ClearMessageFor(AreaItemType areaItemBaseType)
        {
            areaItemsValidationState.ForEach(item =>
                {
                    if (item.AreaItemBaseType == areaItemBaseType)
                        item.ClearItemMessage();
                });
        }

        internal void RaisePropertyChanged()
        {
            OnPropertyChanged("IsValid");
            // "Item[]" is the property name bindings watch for indexer changes, so every this[...]
            // lookup is refreshed.
            OnPropertyChanged("Item[]");
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

    }
}

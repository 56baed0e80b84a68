/*
 * Holds the objects most recently cut in the designer, together with the UI context they were cut
 * in, until they are dropped. Setting data first clears the previous contents and then stores the
 * new objects. Each context-aware object is marked as cut for that context, each change-notifying
 * object is watched for IsDeleted, and an OnClipboardChanged event is published. Removal, whether
 * by clearing or because an object reports IsDeleted, unhooks the watcher and resets the cut mark.
 * Once the list is empty, the shared ClipboardContext cache and options are cleared unless a paste
 * is running, and a ClearClipboard event is published for the stored context.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.Infrastructure.GuiFramework;

namespace Belridor.Gulliver.UIFramework.WpfCore
{
    /// <summary>
    /// Class for holding objects for future Paste.
    /// This class can hold any object but it is utilized specifically for the Designer scenarios for now.
    /// This a singleton class.
    /// </summary>
    public sealed class Clipboard : Singleton<Clipboard>, IClipboard
    {
        /// <summary>
        /// Cut objects are kept in the order they were given, and index 0 is what
        /// CurrentClipboardObject returns.
        /// </summary>
        private List<object> clipboardData;
        /// <summary>
        /// Set on every successful SetData and reset to null once a ClearClipboard event has been
        /// published for it.
        /// </summary>
        private UIContext currentUIContext;
        private Clipboard()
        {
            clipboardData = new List<object>();
        }

        #region IClipboard Members

        /// <summary>
        /// To cut the given objects to the clipboard
        /// </summary>
        /// <param name="objectsToSet">Objects to be Cut</param>
        public void SetData(UIContext uiContext, params object[] objectsToSet)
        {
            this.SetDataInternal(uiContext, objectsToSet);
        }

        /// <summary>
        /// The single object goes on as a one-element array, so the same validation, clearing and
        /// events apply as for the params overload.
        /// </summary>
        public void SetData(object objectToSet, UIContext uiContext)
        {
            this.SetDataInternal(uiContext, objectToSet);
        }

        /// <summary>
        /// To clear the Clipboard
        /// </summary>
        public void ClearClipboard()
        {
            this.ClearInternal();
        }

        /// <summary>
        /// To get and set all the data in the clipboard
        /// </summary>
        public IList<object> ClipboardData
        {
            get
            {
                // Returns the backing list itself, not a copy.
                return this.clipboardData;
            }
        }

        /// <summary>
        /// Returns the item that is Cut
        /// </summary>
        public IContextAware CurrentClipboardObject
        {
            get
            {
                // Null when the list is empty or when its first object does not implement
                // IContextAware.
                if (this.clipboardData.Count > 0)
                {
                    return (this.clipboardData[0] as IContextAware);
                }

                return null;
            }
        }

        public UIContext CurrentUIContext
        {
            get { return this.currentUIContext; }
        }

        #endregion

        #region Private Methods

        private void SetDataInternal(UIContext uiContext, params object[] objectsToSet)
        {
            // A null array or any null element is refused before anything changes, so the previous
            // cut stays intact. An empty array passes: it leaves the clipboard empty but still
            // stores the context and publishes OnClipboardChanged.
            if (objectsToSet == null || objectsToSet.Any(objectToSet => objectToSet == null))
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.OBJECT_TO_CUT_CANNOT_BE_NULL, new object[] { "objectToCut" });
            }
            if (uiContext == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.OBJECT_TO_CUT_CANNOT_BE_NULL, new object[] { "objectToCutUIContext" });
            }
            
            // Clearing runs while currentUIContext still names the old context, so the old objects
            // lose their cut mark there. Example: C was cut in X, then SetData(Y, A, B) is called.
            // C gets IsCut[X] = false and a ClearClipboard event is published for X. Then A and B
            // get IsCut[Y] = true and OnClipboardChanged is published for Y.
            ClearClipboard();
            clipboardData.AddRange(objectsToSet);
            foreach(var objectToSet in objectsToSet)
            {
                INotifyPropertyChanged autoCadObject = objectToSet as INotifyPropertyChanged;
                if(autoCadObject != null)
                {
                    //Remove previously registered property changed.
                    //This is done to avoid double registraion.
                    autoCadObject.PropertyChanged -= ClipboardObjectPropertyChanged;
                    //Register new property changed.
                    autoCadObject.PropertyChanged += ClipboardObjectPropertyChanged;
                }
                IContextAware contextAwareObject = objectToSet as IContextAware;
                if (contextAwareObject != null)
                {
                    contextAwareObject.IsCut[uiContext] = true;
                }
            }
            currentUIContext = uiContext;
            UICommunicationEventArgs eventArgs = new UICommunicationEventArgs(currentUIContext, UICommunicationType.OnClipboardChanged);
            ServiceLocator.Instance.GetEventMessenger().PublishUICommunicationEvent<UICommunicationEvent>(eventArgs);
        }

        private void ClearInternal()
        {
            // ToList takes a snapshot, because RemoveDataFromClipboard removes from clipboardData
            // while this loop runs.
            foreach (var clipboardObject in clipboardData.ToList())
            {
                RemoveDataFromClipboard(clipboardObject);
            }

            clipboardData.Clear();
            // If the loop removed the last item, the context is already null, so this call only
            // clears the cache again and publishes nothing. On an already empty list, this is the
            // only clear event.
            RaiseClipboardClearEvent();
        }

        private void ClipboardObjectPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The new value of IsDeleted is never read, so any IsDeleted notification drops the
            // object.
            if (e.PropertyName == "IsDeleted")
            {
                if (clipboardData.Contains(sender))
                {
                    RemoveDataFromClipboard(sender);
                }
            }
        }

        private void RemoveDataFromClipboard(object dataToRemove)
        {
            var notifyPropertyChanged = dataToRemove as INotifyPropertyChanged;
            if (notifyPropertyChanged != null)
            {
                notifyPropertyChanged.PropertyChanged -= ClipboardObjectPropertyChanged;
            }

            var contextAwareObject = dataToRemove as IContextAware;
            if(contextAwareObject != null)
            {
                // Uses the stored context, which is still the one this object was cut in, because
                // the context is reset only after the list empties.
                contextAwareObject.IsCut[currentUIContext] = false;
            }
            clipboardData.Remove(dataToRemove);
            // The clear event fires only when this removal emptied the list, whether the removal
            // came from clearing or from a deletion notice.
            if (clipboardData.Count == 0)
            {
                RaiseClipboardClearEvent();
            }
        }

        private void RaiseClipboardClearEvent()
        {
            // if paste is not in progress cache can be removed
            if (!ClipboardContext.Instance.IsPasteInProgress)
            {
                ClipboardContext.Instance.Cache.Clear();
                ClipboardContext.Instance.Options.Clear();
            }
            if (currentUIContext != null)
            {
                UICommunicationEventArgs eventArgs = new UICommunicationEventArgs(currentUIContext, UICommunicationType.ClearClipboard);
                ServiceLocator.Instance.GetEventMessenger().PublishUICommunicationEvent<UICommunicationEvent>(eventArgs);
                // Resetting the context means repeated clear calls publish at most one
                // ClearClipboard event per cut.
                currentUIContext = null;
            }
        }

        #endregion  
    }
}

/*
 * Clones a source domain object under the target, either plainly or with shape data and a parent
 * object, and can also clone the source's associations. A call with IsExternalCall true owns the
 * paste session on ClipboardContext: it sets the in-progress flag, clears the cache and resets the
 * flag in finally. Calls with IsExternalCall false run inside an outer session and reuse its
 * cache. After cloning, the name cache entry for the clone's type is replaced with the clone's
 * name. DevicesToAssign maps a link source's devices to their pasted copies through the same
 * cache, and Undo throws.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    /// <summary>
    /// Command to Paste an object.
    /// </summary>
    internal class PasteCommand : CommandBase
    {
        /// <summary>
        /// Built on the first read of DevicesToAssign and kept after that, so later cache changes
        /// are not reflected.
        /// </summary>
        private List<DomainDeviceBase> devicesToAssign;

        internal DomainObjectBase Source { get; private set; }

        internal bool IsExternalCall { get; private set; }

        internal bool CloneAssociations { get; private set; }
        /// <summary>
        /// Set by ExecuteDo; unlike the other properties its setter is internal, not private.
        /// </summary>
        internal DomainObjectBase ClonedObject { get; set; }

        internal IShapeData DrawingData { get; private set; }

        /// <summary>
        /// Holds the targetObject argument of the shape constructor and is passed as the third
        /// argument of the shape clone.
        /// </summary>
        internal DomainObjectBase SourceParent { get; private set; }

        internal ReadOnlyCollection<DomainDeviceBase> DevicesToAssign
        {
            get
            {
                // On first read, for a Link source each device on the link is looked up in the
                // clipboard cache. Devices with no cached copy become null, and OfType drops them
                // along with copies that are not DomainDeviceBase. Example: a link with A, B and C
                // where only A and C were pasted yields [A', C']. Any other source gives an empty
                // list. Reading this before the cache is filled stores that shorter list for good.
                if (devicesToAssign == null)
                {
                    devicesToAssign = new List<DomainDeviceBase>();
                    if (Source is Link)
                    {
                        devicesToAssign =
                            ((Link)Source).DevicesOnLink.Select(sourceDevice => ClipboardContext.Instance.Cache.ContainsKey(sourceDevice) ? ClipboardContext.Instance.Cache[sourceDevice] : null).OfType<DomainDeviceBase>().ToList();
                    }
                }
                // Callers get a read-only wrapper over the stored list.
                return devicesToAssign.AsReadOnly();
            }
        }

        /// <summary>
        ///  Initializes a new instance of the <see cref="PasteCommand"/> class.
        /// </summary>
        /// <param name="sourceObject"></param>
        /// <param name="targetObject"></param>
        public PasteCommand(DomainObjectBase sourceObject, DomainObjectBase targetObject)
            : base(targetObject)
        {
            Source = sourceObject;
            this.IsExternalCall = false;
            this.CloneAssociations = false;
        }

        /// <summary>
        ///  Initializes a new instance of the <see cref="PasteCommand"/> class.
        /// </summary>
        /// <param name="sourceObject"></param>
        /// <param name="targetObject"></param>
        /// <param name="isExternalCall">if set to <c>true</c> [is external call].</param>
        /// <param name="cloneAssociations">if set to <c>true</c> [clone associations].</param>
        public PasteCommand(DomainObjectBase sourceObject, DomainObjectBase targetObject, bool isExternalCall, bool cloneAssociations)
            : base(targetObject)
        {
            Source = sourceObject;
            this.IsExternalCall = isExternalCall;
            this.CloneAssociations = cloneAssociations;
        }

        /// <summary>
        ///  Initializes a new instance of the <see cref="PasteCommand"/> class.
        /// </summary>
        /// <param name="sourceObject"></param>
        /// <param name="targetFloor"></param>
        /// <param name="isExternalCall">if set to <c>true</c> [is external call].</param>
        /// <param name="cloneAssociations">if set to <c>true</c> [clone associations].</param>
        /// <param name="shapeData">The shape data.</param>
        /// <param name="targetObject"></param>
        public PasteCommand(DomainObjectBase sourceObject, GraphicalSheet targetFloor, bool isExternalCall, bool cloneAssociations, IShapeData shapeData, DomainObjectBase targetObject)
            : base(targetFloor)
        {
            Source = sourceObject;
            this.IsExternalCall = isExternalCall;
            this.CloneAssociations = cloneAssociations;
            DrawingData = shapeData;
            SourceParent = targetObject;
        }

        /// <summary>
        /// Implements the logic to PasteObject
        /// </summary>
        protected override void ExecuteDo()
        {
            try
            {
                // Only the outermost call starts a session, so nested pastes keep the
                // source-to-copy mappings already in the cache.
                if (IsExternalCall)
                {
                    ClipboardContext.Instance.IsPasteInProgress = true;
                    ClipboardContext.Instance.Cache.Clear();
                }

                //paste the object
                if (DrawingData == null)
                {
                    // The plain clone is used when no shape data was given; the shape constructor
                    // sets DrawingData and brings the SourceParent argument with it.
                    ClonedObject = Source.Clone((DomainObjectBase)Target);
                }
                else
                {
                    //clone shape
                    ClonedObject = Source.Clone((DomainObjectBase)Target, DrawingData, SourceParent);
                }

                // Must run after cloning because it reads the clone's type and name.
                AddRemoveFromClipboard();

                // Clone the associated objects
                if (CloneAssociations)
                {
                    // Runs on the source, after the clone exists.
                    Source.CloneAssociations();
                }
            }
            finally
            {
                if (IsExternalCall)
                {
                    ClipboardContext.Instance.IsPasteInProgress = false;
                }
            }
        }


        /// <summary>
        /// Adds or/and removes the object being pasted from the clipboard
        /// </summary>
        private void AddRemoveFromClipboard()
        {
            // Update the name cache since a domain object with this name
            // has been added to the parent
            if (ClipboardContext.Instance.NameCache.ContainsKey(ClonedObject.ObjectType))
            {
                // Only types already in the cache are updated, and the entry is replaced with a
                // new NameCache seeded with the clone's name.
                ClipboardContext.Instance.NameCache[ClonedObject.ObjectType] =
                    new NameCache(ClonedObject.Name);
            }

        }

        /// <summary>
        /// Implements the logic to Undo a PasteObject
        /// </summary>
        protected override void UndoDo()
        {
            throw new BelridorException(BelridorException.ExceptionCode.ProjManNotImplementedExceptionCode);
        }

        protected override string GetName()
        {
            return "PasteCommand";
        }

        public override object[] CommandParameters
        {
            get
            {
                // Reports the target first and the source second.
                return new object[] { Target, Source };
            }
        }
    }
}

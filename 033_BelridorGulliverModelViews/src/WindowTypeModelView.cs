/*
 * Exposes a WindowType domain object to the view. Heights and end-of-day preset numbers pass
 * straight through to it. The scene controller and the assigned shade groups are looked up on
 * first read and kept in fields. New shade groups are assigned through the domain object, not
 * through the kept collection.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System.Collections.ObjectModel;
using System.Linq;
using System.Collections.Generic;

namespace Belridor.Gulliver.ModelViews
{
    public class WindowTypeModelView : DomainObjectModelViewBase, IParentModelViewType<HyperionInfoModelView, HyperionInfo>
    {
        ShadeGroupModelViewCollection associatedShadeGroups;
        SceneControllerModelView sceneController;

        public WindowType WindowType
        {
            get
            {
                return (WindowType)this.DomainObject;
            }
        }

        /// <summary>
        /// Once a non-null view is found it is kept, so a later change of WindowType.SceneTemplate
        /// is not seen here. A null result is looked up again on the next read.
        /// </summary>
        public SceneControllerModelView SceneController
        {
            get
            {
                if (this.sceneController == null)
                {
                    this.sceneController = ModelViewCache.GetModelView<SceneControllerModelView>(this.WindowType.SceneTemplate);
                }
                return this.sceneController;
            }
        }
        public double BaseHeight
        {
            get
            {
                return this.WindowType.BaseHeight;
            }
            set
            {
                this.WindowType.BaseHeight = value;
            }
        }
        public double WindowHeight
        {
            get
            {
                return this.WindowType.WindowHeight;
            }
            set
            {
                this.WindowType.WindowHeight = value;
            }
        }
        public uint EndOfDaySheerPresetNumber
        {
            get
            {
                return this.WindowType.EndOfDaySheerPresetNumber;
            }
            set
            {
                this.WindowType.EndOfDaySheerPresetNumber = value;
            }
        }
        public uint EndOfDayBlackoutPresetNumber
        {
            get
            {
                return this.WindowType.EndOfDayBlackoutPresetNumber;
            }
            set
            {
                this.WindowType.EndOfDayBlackoutPresetNumber = value;
            }
        }
        /// <summary>
        /// The wrapping collection is built once over ObservableAssignedShadeGroups, with this view
        /// as its parent. Each read returns a new read-only list from ToList, so a list already
        /// handed out does not change when shade groups are added later.
        /// </summary>
        public ReadOnlyCollection<ShadeGroupModelView> AssociatedShadeGroups
        {
            get
            {
                if (this.associatedShadeGroups == null)
                {
                    this.associatedShadeGroups = new ShadeGroupModelViewCollection(this.WindowType.ObservableAssignedShadeGroups, this);
                }
                return this.associatedShadeGroups.ToList().AsReadOnly();
            }
        }
        /// <summary>
        /// Passes the underlying ShadeGroup of the given view to the domain object. A null
        /// shadeGroup throws before that call is made.
        /// </summary>
        public void AssignShadeGroup(ShadeGroupModelView shadeGroup)
        {
            this.WindowType.AssignShadeGroup(shadeGroup.ShadeGroup);
        }
        protected override void InitializeMyself(DomainObjectBase domainObject)
        {
            base.InitializeMyself(domainObject);
        }
    }
}

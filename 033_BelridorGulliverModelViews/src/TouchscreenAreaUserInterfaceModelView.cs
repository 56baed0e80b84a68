/*
 * Gives one area page of a touchscreen keypad interface its view-side behaviour. It trims and
 * stores the area's display name, resolves the area it is assigned to, and creates function groups
 * through the domain object. At initialisation it builds one feature-group view per non-global
 * function-group definition taken from the ancestor dynamic keypad's model. It also hides the area
 * from the where-programmed tree when the touchscreen has only one area.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.ModelViews
{
    public class TouchscreenAreaUserInterfaceModelView : DomainObjectModelViewBase, 
                                               IParentModelViewType<TouchscreenDeviceUserInterfaceModelView, TouchscreenDeviceUserInterface>
    {
        private TouchScreenFunctionGroupModelViewCollection touchscreenFunctionGroupModelViewCollection;
        private List<TouchScreenFeatureGroupModelView> touchScreenFeatureGroupList; 

        /// <summary>
        /// The feature list is built only after base initialisation, because building it looks up
        /// the DynamicKeypadUserInterface ancestor.
        /// </summary>
        protected override void InitializeMyself(DomainObjectBase domainObject)
        {
            base.InitializeMyself(domainObject);
            this.InitializeTouchScreenFeatureGroupList();
        }

        #region Properties
        
        internal TouchscreenAreaUserInterface TouchscreenAreaUserInterface
        {
            get
            {
                return (TouchscreenAreaUserInterface)this.DomainObject;
            }
        }

        public string DisplayAreaName
        {
            get
            {
                return TouchscreenAreaUserInterface.DisplayAreaName;
            }
            set
            {
                // set only when trimmed value is changed. because leading/trailing spaces are removed during server side persisiting
                if (this.TouchscreenAreaUserInterface.DisplayAreaName != value.Trim())
                {
                    this.TouchscreenAreaUserInterface.DisplayAreaName = value.Trim();
                }
            }
        }

        public AreaModelView AreaAssignedTo
        {
            get
            {
                // Null when no area is assigned; otherwise the shared cached view for that area.
                if(this.TouchscreenAreaUserInterface.AreaAssignedTo != null)
                {
                    return ModelViewCache.GetModelView<AreaModelView>(TouchscreenAreaUserInterface.AreaAssignedTo);
                }
                return null;
            }
        }

        public TouchScreenFunctionGroupModelViewCollection TouchScreenFunctionGroupModelViewCollection
        {
            get
            {
                // Created once, over the domain's observable group list, with this view as parent.
                if (touchscreenFunctionGroupModelViewCollection == null)
                {
                    this.touchscreenFunctionGroupModelViewCollection = new TouchScreenFunctionGroupModelViewCollection(TouchscreenAreaUserInterface.ObservableTouchscreenFunctionGroups, this);
                }

                return touchscreenFunctionGroupModelViewCollection;
            }
        }

        public List<TouchScreenFeatureGroupModelView> TouchScreenFeatureGroupList
        {
            get { return touchScreenFeatureGroupList; }
        }

        /// <summary>
        /// Creates new Function Group based on the passed Function Group information.
        /// </summary>
        /// <param name="touchScreenFunctionGroupInfo">Function Group (Function Button Group) Information.</param>
        /// <returns>Returns the Function Button Group Model View created.</returns>
        public TouchscreenFunctionGroupModelView AddNewTouchScreenFunctionGroup(TouchscreenFunctionGroupInfo touchScreenFunctionGroupInfo)
        {
            // The domain object creates the group first; the collection then returns the model
            // view that wraps it.
            return this.TouchScreenFunctionGroupModelViewCollection.GetModelView(this.TouchscreenAreaUserInterface.AddNewTouchscreenFunctionGroup(touchScreenFunctionGroupInfo));
        }

        private void InitializeTouchScreenFeatureGroupList()
        {
            // Runs once; a second call finds the list already built and leaves it unchanged.
            if (TouchScreenFeatureGroupList == null)
            {
                // creating a list of TouchScreenFeatureGroupModelViews so each can hold a specific TouchscreenFunctionGroupInfo
                // but no more than one function group
                // doing it this way so that tree view handler return different nodes for the different function group
                // so PC designer can access tree view node to modify it if necessary
                touchScreenFeatureGroupList = new List<TouchScreenFeatureGroupModelView>();

                var dynamicKeypadModelView = GetAncestorObject(ObjectType.DynamicKeypadUserInterface) as DynamicKeypadModelView;
                
                TouchScreenFeatureGroupModelView newTouchScreenFeatureGroupModelView = null;

                // Global function groups are skipped, so only area-specific definitions get a
                // feature-group view.
                foreach (var tsFunctionGroupInfo in dynamicKeypadModelView.ModelInfo.TouchscreenFunctionGroupInfoList.Where(functionGroup => !functionGroup.IsGlobal))
                {
                    newTouchScreenFeatureGroupModelView = new TouchScreenFeatureGroupModelView((TouchscreenFunctionGroupInfo)tsFunctionGroupInfo);

                    this.TouchScreenFeatureGroupList.Add(newTouchScreenFeatureGroupModelView);

                    // The back-reference is set after the view is added to the list, linking each
                    // feature group to this area.
                    newTouchScreenFeatureGroupModelView.TouchscreenAreaUserInterfaceModelView = this;
                }
            }
        }

        #endregion

        protected override bool  IsSupportedInWhereProgrammedTree()
        {
            // Returns false when the parent touchscreen has exactly one area, so the area tab
            // appears in the where-programmed tree only when there are two or more.
            bool isAreaTab = true;

            //to filter out the touch screen ui area only for those touch screen whose one area is created
            if (((TouchscreenDeviceUserInterfaceModelView)ParentModelView).TouchScreenAreaUserInterfaceModelViewCollection.Count == 1)
            {
                isAreaTab = false;
            }

            return isAreaTab;
        }
    }
}

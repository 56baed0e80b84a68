/*
 * Wraps a touchscreen device's user interface for the designer. It offers lazily built model view
 * collections for area pages and function groups, page and button-and-label totals read from the
 * domain object, and a startup page that maps to either a default area page or a time-out keypad
 * page. Adding an HVAC function group also creates its touch zone, and the group is removed again
 * if that fails on a duplicate. Global feature groups are built once from the ancestor dynamic
 * keypad's model info. For the where-programmed tree, reported children are kept in two lists,
 * areas and everything else; traversal visits areas first, and ClearWhereProgrammedChildList
 * empties both lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.ModelViews
{
    using System.ComponentModel;
    using InfoObjects.ModelInfo;
    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

    /// <summary>
    /// To represent a model view for Touchscreen device user interface.
    /// </summary>
    public class TouchscreenDeviceUserInterfaceModelView : DomainObjectModelViewBase, IParentModelViewType<DynamicKeypadModelView, DynamicKeypad>
    {
        /// <summary>
        /// Collection of area user interface model view.
        /// </summary>
        private TouchScreenAreaUserInterfaceModelViewCollection touchscreenAreaUserInterfaceModelViewCollection;

        /// <summary>
        /// Collection of function group model view.
        /// </summary>
        private TouchScreenFunctionGroupModelViewCollection touchscreenFunctionGroupModelViewCollection;

        /// <summary>
        /// Collection of touch screen feature group model view.
        /// </summary>
        private List<TouchScreenFeatureGroupModelView> touchScreenFeatureGroupList;

        /// <summary>
        /// Child touchscreen area user interface model view to be considered while traversing the where programmed tree.
        /// </summary>
        private List<DomainObjectModelViewBase> childTouchScreenAreaUserInterfaceToTraverse = new List<DomainObjectModelViewBase>();

        #region Public Properties

        /// <summary>
        /// Gets the touchscreen device user interface.
        /// </summary>
        /// <value>The touchscreen device user interface.</value>
        private TouchscreenDeviceUserInterface TouchscreenDeviceUserInterface
        {
            get
            {
                // The cast throws if DomainObject is of another type. Because this property is
                // private, outside callers reach the domain object only through the members below.
                return (TouchscreenDeviceUserInterface)this.DomainObject;
            }
        }

        /// <summary>
        /// Gets the TouchScreenAreaUserInterfaceModelViewCollection model view.
        /// </summary>
        /// <value>The TouchScreenAreaUserInterfaceModelViewCollection model view.</value>
        public TouchScreenAreaUserInterfaceModelViewCollection TouchScreenAreaUserInterfaceModelViewCollection
        {
            get
            {
                // Created on first read around the domain object's observable area list, with this
                // model view as parent, then cached.
                if (this.touchscreenAreaUserInterfaceModelViewCollection == null)
                {
                    this.touchscreenAreaUserInterfaceModelViewCollection =
                        new TouchScreenAreaUserInterfaceModelViewCollection(
                            this.TouchscreenDeviceUserInterface.ObservableTouchscreenAreaUserInterfaces, this);
                }

                return this.touchscreenAreaUserInterfaceModelViewCollection;
            }
        }

        /// <summary>
        /// Gets the TouchScreenFunctionGroupModelViewCollection model view.
        /// </summary>
        /// <value>The TouchScreenFunctionGroupModelViewCollection model view.</value>
        public TouchScreenFunctionGroupModelViewCollection TouchScreenFunctionGroupModelViewCollection
        {
            get
            {
                // Created on first read around the domain object's observable function group list,
                // then cached.
                if (this.touchscreenFunctionGroupModelViewCollection == null)
                {
                    this.touchscreenFunctionGroupModelViewCollection =
                        new TouchScreenFunctionGroupModelViewCollection(
                            this.TouchscreenDeviceUserInterface.ObservableTouchscreenFunctionGroups, this);
                }

                return this.touchscreenFunctionGroupModelViewCollection;
            }
        }

        /// <summary>
        /// Gets the total keypad user interface pages.
        /// </summary>
        /// <value>The total keypad user interface pages.</value>
        public int TotalKeypadUserInterfacePages
        {
            get
            {
                return this.TouchscreenDeviceUserInterface.TotalKeypadUserInterfacePages;
            }
        }

        /// <summary>
        /// Gets the total outputs.
        /// </summary>
        /// <value>The total outputs.</value>
        public int TotalOutputs
        {
            get
            {
                return this.TouchscreenDeviceUserInterface.TotalOutputs;
            }
        }

        /// <summary>
        /// Gets the max number of touch buttons and label count.
        /// </summary>
        /// <value>maximum number of buttons and labels.</value>
        public int MaxNumberOfTouchButtonsAndLabels
        {
            get
            {
                // Audio keypad row changes are checked against this limit, using
                // TotalButtonsAndLabelsPlusMaxEnergyKeypadButtons as the current total.
                return this.TouchscreenDeviceUserInterface.MaxNumberOfTouchButtonsAndLabels;
            }
        }

        /// <summary>
        /// Gets the total button and label count plus energy keypad button count.
        /// </summary>
        /// <value>total button and label count plus energy keypad button count.</value>
        public int TotalButtonsAndLabelsPlusMaxEnergyKeypadButtons
        {
            get
            {
                return this.TouchscreenDeviceUserInterface.TotalButtonsAndLabelsPlusMaxEnergyKeypadButtons;
            }
        }

        /// <summary>
        /// Gets or sets the startup page.
        /// </summary>
        /// <value>The startup page.</value>
        public DomainObjectModelViewBase StartupPage
        {
            get
            {
                DomainObjectModelViewBase result = null;
                // DefaultAreaPage takes precedence, and TimeOutPage is considered only when there
                // is no default area page. The result is an area model view, a keypad model view,
                // or null when any lookup finds no match.
                if (this.TouchscreenDeviceUserInterface.DefaultAreaPage != null)
                {
                    result = this.TouchScreenAreaUserInterfaceModelViewCollection.FirstOrDefault(modelView => modelView.Id == this.TouchscreenDeviceUserInterface.DefaultAreaPage.Id);
                }
                else if (this.TouchscreenDeviceUserInterface.TimeOutPage != null)
                {
                    if (this.TouchScreenAreaUserInterfaceModelViewCollection.Count > 0)
                    {
                        // The time-out keypad is located by walking down the tree. Its ancestor
                        // area's Id picks the area model view, its ancestor function group's Id
                        // picks the group within that area, and its own Id picks the keypad model
                        // view.
                        TouchscreenAreaUserInterfaceModelView areaModelView = this.TouchScreenAreaUserInterfaceModelViewCollection.FirstOrDefault(modelView => modelView.Id == this.TouchscreenDeviceUserInterface.TimeOutPage.GetAncestorObject(ObjectType.TouchscreenAreaUserInterface).Id);
                        if (areaModelView != null && areaModelView.TouchScreenFunctionGroupModelViewCollection.Count > 0)
                        {
                            TouchscreenFunctionGroupModelView functionGroupModelView = areaModelView.TouchScreenFunctionGroupModelViewCollection.FirstOrDefault(modelView => modelView.Id == this.TouchscreenDeviceUserInterface.TimeOutPage.GetAncestorObject(ObjectType.TouchscreenFunctionGroup).Id);
                            if (functionGroupModelView != null)
                            {
                                result = functionGroupModelView.TouchScreenKeypadUserInterfaceModelViewCollection.FirstOrDefault(modelView => modelView.Id == this.TouchscreenDeviceUserInterface.TimeOutPage.Id);
                            }
                        }
                    }
                }

                return result;
            }

            set
            {
                // The value is compared by reference with the getter's current result, so
                // assigning the page already shown does nothing.
                if (this.StartupPage != value)
                {
                    if (value is TouchscreenAreaUserInterfaceModelView)
                    {
                        // An area page sets only DefaultAreaPage. Because the getter prefers it,
                        // any stored TimeOutPage is not reported while it is set.
                        this.TouchscreenDeviceUserInterface.DefaultAreaPage = (value as TouchscreenAreaUserInterfaceModelView).TouchscreenAreaUserInterface;
                    }
                    else if (value is TouchscreenKeypadUserInterfaceModelView)
                    {
                        this.TouchscreenDeviceUserInterface.TimeOutPage = (value as TouchscreenKeypadUserInterfaceModelView).TouchscreenKeypadUserInterface;
                    }
                    else
                    {
                        // Any other value, including null, clears both pages, so the getter then
                        // returns null.
                        this.TouchscreenDeviceUserInterface.TimeOutPage = null;
                        this.TouchscreenDeviceUserInterface.DefaultAreaPage = null;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the touch screen global USD info list.
        /// </summary>
        /// <value>list of touchscreen global feature group</value>
        public List<TouchScreenFeatureGroupModelView> TouchScreenFeatureGroupList
        {
            get
            {
                // Built on first read; later reads return the same list.
                if (this.touchScreenFeatureGroupList == null)
                {
                    this.touchScreenFeatureGroupList = new List<TouchScreenFeatureGroupModelView>();

                    // Only global function group infos from the ancestor dynamic keypad's model
                    // info become feature groups, and each is linked back to this device model
                    // view.
                    DynamicKeypadModelView dynamicKeypadModelView = this.GetAncestorObject(ObjectType.DynamicKeypad) as DynamicKeypadModelView;

                    foreach (TouchscreenFunctionGroupInfo functionGroup in dynamicKeypadModelView.ModelInfo.TouchscreenFunctionGroupInfoList.Where(functionGroup => functionGroup.IsGlobal))
                    {
                        TouchScreenFeatureGroupModelView featureGroup = new TouchScreenFeatureGroupModelView(functionGroup);

                        this.touchScreenFeatureGroupList.Add(featureGroup);
                        featureGroup.TouchscreenDeviceUserInterfaceModelView = this;
                    }
                }

                return this.touchScreenFeatureGroupList;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Pastes the device.
        /// </summary>
        /// <param name="targetProgrammableItem">
        /// The target programmable item.
        /// </param>
        public void PasteDevice(TouchscreenDeviceUserInterfaceModelView targetProgrammableItem)
        {
            this.TouchscreenDeviceUserInterface.PasteObjectIn(targetProgrammableItem.TouchscreenDeviceUserInterface);
        }

        /// <summary>
        /// To add new TouchScreenAreaUserInterfaceModelView.
        /// </summary>
        /// <param name="area">area model view</param>
        /// <returns>new id TouchScreenAreaUserInterfaceModelView object</returns>
        public TouchscreenAreaUserInterfaceModelView AddNewTouchScreenAreaUserInterfaceModelView(AreaModelView area)
        {
            // The domain object creates the area user interface for area.Area, and GetModelView
            // then returns the matching model view from the collection.
            return
            this.TouchScreenAreaUserInterfaceModelViewCollection.GetModelView(
                this.TouchscreenDeviceUserInterface.AddNewTouchscreenAreaUserInterface(area.Area));
        }

        /// <summary>
        /// Adds the new TouchScreen function group model view.
        /// </summary>
        /// <param name="touchscreenFunctionGroupInfo">TouchScreen function group info object.</param>
        /// <returns>The newly added TouchScreen function group model view object.</returns>
        public TouchscreenFunctionGroupModelView AddNewTouchscreenFunctionGroupModelView(TouchscreenFunctionGroupInfo touchscreenFunctionGroupInfo)
        {
            TouchscreenFunctionGroupModelView touchscreenFunctionGroupModelView = this.TouchScreenFunctionGroupModelViewCollection.GetModelView(this.TouchscreenDeviceUserInterface.AddNewTouchscreenFunctionGroup(touchscreenFunctionGroupInfo));
            // Only HVAC function groups get a touch zone created right after the group is added.
            if (touchscreenFunctionGroupInfo.TouchscreenFunctionGroupType == TouchscreenFunctionGroupType.HVAC)
            {
                try
                {
                    touchscreenFunctionGroupModelView.CreateTouchZoneForHVAC();
                }
                catch (PreValidationException businessRuleException)
                {
                    // On a duplicate-element rule failure, the group just created is deleted so it
                    // does not remain. Any other PreValidationException leaves the group in place.
                    // In both cases the exception is rethrown with its original stack.
                    if (businessRuleException.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.CannotCreateDuplicateElement)
                    {
                        touchscreenFunctionGroupModelView.Delete();
                    }

                    throw;
                }
            }

            return touchscreenFunctionGroupModelView;
        }

        /// <summary>
        /// Deletes the global function group.
        /// </summary>
        public void DeleteGlobalFunctionGroup()
        {
            foreach (TouchScreenFeatureGroupModelView featureGroup in this.TouchScreenFeatureGroupList)
            {
                // Each group reference is set to null after deletion, so a repeated call skips
                // groups already deleted.
                if (featureGroup.TouchScreenFunctionGroup != null)
                {
                    featureGroup.TouchScreenFunctionGroup.Delete();
                    featureGroup.TouchScreenFunctionGroup = null;
                }
            }
        }

        /// <summary>
        /// Gets the total pages count excluding energy functiongroup page.
        /// </summary>
        /// <value>The total pages count excluding energy functiongroup page.</value>
        public int TotalPagesCountExcludingEnergy
        {
            get
            {
                // At most one page is subtracted, at the first Energy group found. For example, 6
                // pages with an Energy group gives 5.
                int totalPages = this.TotalKeypadUserInterfacePages;
                if (this.TouchScreenFunctionGroupModelViewCollection.Count > 0)
                {
                    foreach (TouchscreenFunctionGroupModelView functionGroupModelView in this.TouchScreenFunctionGroupModelViewCollection)
                    {
                        if (functionGroupModelView.FunctionGroupType == TouchscreenFunctionGroupType.Energy)
                        {
                            totalPages = totalPages - 1;
                            break;
                        }
                    }
                }

                return totalPages;
            }
        }

        /// <summary>
        /// To get the count of button and labels only for device function groups executed.
        /// </summary>
        /// <param name="functionGroupInfo">The TouchscreenFunctionGroupInfo</param>
        /// <returns> number of button</returns>
        public int GetTotalButtonAndLabelCountForDevice(TouchscreenFunctionGroupInfo functionGroupInfo)
        {
            return this.TouchscreenDeviceUserInterface.GetTotalButtonAndLabelCountForDevice(functionGroupInfo);
        }

        /// <summary>
        /// To get the button and label count for the new keypad interface to be added on an area.
        /// </summary>
        /// <param name="keypadInfo">The TouchscreenKeypadInfo</param>
        /// <returns>number of button</returns>
        public int GetTotalButtonAndLabelCountForTouchscreenKeypadInfo(TouchscreenKeypadInfo keypadInfo)
        {
            return this.TouchscreenDeviceUserInterface.GetTotalButtonAndLabelCountForTouchscreenKeypadInfo(keypadInfo);
        }
        #endregion         

        /// <summary>
        /// Handles the PropertyChanged event of the DomainObject control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs"/> instance containing the event data.</param>
        protected override void DomainObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // After the base handling, a change to DefaultAreaPage or TimeOutPage is reported as a
            // StartupPage change, so bindings re-read the derived getter.
            base.DomainObject_PropertyChanged(sender, e);
            switch (e.PropertyName)
            {
                case "DefaultAreaPage":
                case "TimeOutPage":
                    this.OnPropertyChanged("StartupPage");
                    break;
            }
        }

        /// <summary>
        /// To add the childs to where programmed collection.
        /// </summary>
        /// <param name="child">child of the expanded programmable item</param>
        /// <param name="displayObjectType">WhereProgrammedDisplayObjectType</param>
        public override void AddChildToList(DomainObjectModelViewBase child, WhereProgrammedDisplayObjectType displayObjectType)
        {
            // Area children go into this class's own list and other children into
            // ChildItemsForWhereProgrammed. Adding a child that is already present is ignored.
            bool isListUpdated = false;

            if (child is TouchscreenAreaUserInterfaceModelView)
            {
                if (!this.childTouchScreenAreaUserInterfaceToTraverse.Contains(child))
                {
                    this.childTouchScreenAreaUserInterfaceToTraverse.Add(child);
                    isListUpdated = true;
                }
            }
            else
            {
                if (!this.ChildItemsForWhereProgrammed.Contains(child))
                {
                    this.ChildItemsForWhereProgrammed.Add(child);
                    isListUpdated = true;
                }
            }
            
            // The parent receives this device model view, not the child. Propagation stops as soon
            // as nothing new was added, so repeated reports of a known child do not climb the
            // tree.
            if (isListUpdated && this.ParentModelView != null)
            {
                this.ParentModelView.AddChildToList(this, displayObjectType);
            }
        }

        /// <summary>
        /// To traverse the  where programmed tree 
        /// </summary>
        /// <param name="treeNode">WhereProgrammedDisplayObject</param>
        /// <param name="displayObjectType">WhereProgrammedDisplayObjectType</param>
        public override void TraverseWhereProgrammedTree(WhereProgrammedDisplayObject treeNode, WhereProgrammedDisplayObjectType displayObjectType)
        {
            // Areas must be traversed first, so that they are first added to the collection
            this.childTouchScreenAreaUserInterfaceToTraverse.OrderBy(i => i.Index).ToList()
                                            .ForEach(childItem =>
                                            {
                                                // Each list is sorted by Index on its own, so an
                                                // area is visited before a non-area child even when
                                                // its Index is higher.
                                                childItem.TraverseWhereProgrammedTree(treeNode, displayObjectType);
                                            });

            // handle any child item that is not area
            this.ChildItemsForWhereProgrammed.OrderBy(i => i.Index).ToList()
                                            .ForEach(childItem =>
                                            {
                                                childItem.TraverseWhereProgrammedTree(treeNode, displayObjectType);
                                            });
        }

        /// <summary>
        /// To clear the where programmed collection.
        /// </summary>
        public override void ClearWhereProgrammedChildList()
        {
            // The area list belongs to this class, so it is cleared here before the base clear
            // runs.
            this.childTouchScreenAreaUserInterfaceToTraverse.Clear();
            base.ClearWhereProgrammedChildList();
        }
    }
}

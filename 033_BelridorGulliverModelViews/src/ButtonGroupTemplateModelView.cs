/*
 * Wraps a button group template domain object for the UI and manages which areas, zones or shade
 * groups it is assigned to. Adding or removing an assignment first changes the domain template. It
 * then queues ApplyTemplateToButtons on the dispatcher, drops the cached assignable-object list
 * with a property-changed notification, and moves the owning area model view's active-object count
 * by +1 or -1. The assignable-object list and the assignment collection are both built lazily on
 * first read, but only the assignable-object list is ever reset.
 */
namespace Belridor.Gulliver.ModelViews {
  using System;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.Linq;
  using Belridor.Gulliver.DomainObjects;
  using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
  using Belridor.Gulliver.InfoObjects.ReferenceInfo;

  public class ButtonGroupTemplateModelView : DomainObjectModelViewBase, IParentModelViewType<ButtonGroupModelView, ButtonGroup> {
    /// <summary>
    /// Cache for AssignableObjectModelViewCollection; null means the list is rebuilt from the
    /// domain template on the next read.
    /// </summary>
    private ReadOnlyCollection<AssignableObjectModelViewBase> assignableObjectModelViewCollection;

    /// <summary>
    /// Built once on first access and never cleared in this class.
    /// </summary>
    TemplateAssignmentModelViewCollection templateAssignmentModelViewCollection;

    /// <summary>
    /// This property is an accessor to the Template domain object.
    /// </summary>
    internal ButtonGroupTemplate ButtonGroupTemplate => (ButtonGroupTemplate)this.DomainObject;

    /// <summary>
    /// This property returns a collection of control types that can be
    /// assigned to the buttons that this template is applied to.
    /// </summary>
    public ReadOnlyCollection<ControlType> AllowableControlTypes => this.ButtonGroupTemplate.TemplateButtonGroupInfo.AllowableControlTypes;

    /// <summary>
    /// Gets the type of <see cref="AssignableObject"/> that this ButtonGroupTemplateModelView can be assigned to.
    /// </summary>
    public AssignObjectType AssignableObjectType {
      get {
        // Area is the fallback, so a template of none of the three checked subtypes still reports
        // Area.
        AssignObjectType assignableObjectType = AssignObjectType.Area;

        // Set the AssignableObjectType property depending on the the ButtonGroupTemplate type
        if (this.ButtonGroupTemplate is AreaSceneButtonGroupTemplate) {
          assignableObjectType = AssignObjectType.Area;
        } else if (this.ButtonGroupTemplate is ZoneButtonGroupTemplate) {
          assignableObjectType = AssignObjectType.Zone;
        } else if (this.ButtonGroupTemplate is ShadeGroupButtonGroupTemplate) {
          assignableObjectType = AssignObjectType.ShadeGroup;
        }

        return assignableObjectType;
      }
    }

    /// <summary>
    /// Indicates the collection of Assignable Objects that this Template is applied to.
    /// </summary>
    public ReadOnlyCollection<AssignableObjectModelViewBase> AssignableObjectModelViewCollection {
      get {
        // Null after construction or after RefreshAssignableObjectCollection, so the first read
        // after either rebuilds the list.
        if (this.assignableObjectModelViewCollection == null) {
          this.assignableObjectModelViewCollection = this.CreateAssignableObjectModelViewListFromDOList();
        }

        return this.assignableObjectModelViewCollection;
      }
    }

    /// <summary>
    /// The TemplateAssignment ModelView Collection.
    /// </summary>
    public TemplateAssignmentModelViewCollection TemplateAssignmentModelViewCollection {
      get {
        if (this.templateAssignmentModelViewCollection == null) {
          // Wraps the template's ObservableTemplateAssignments and passes this model view as the
          // owner.
          this.templateAssignmentModelViewCollection =
              new TemplateAssignmentModelViewCollection(this.ButtonGroupTemplate.ObservableTemplateAssignments, this);
        }

        return this.templateAssignmentModelViewCollection;
      }
    }

    /// <summary>
    /// Retrieves the description of the template's button group.
    /// </summary>
    /// <returns>The description of the template's button group.</returns>
    public override string WhereProgrammedDisplayString() {
      return this.ButtonGroupTemplate.TemplateButtonGroupInfo.Description;
    }

    /// <summary>
    /// Deletes all the template assignments associated with this template.
    /// </summary>
    public void DeleteAllTemplateAssignments() {
      ReadOnlyCollection<AssignableObjectModelViewBase> assignedObjects = this.AssignableObjectModelViewCollection;

      // Counts down from Count to 1 and deletes index i-1. If a deletion removes its entry from
      // the collection, the lower indices still to be visited don't shift.
      for (int i = this.TemplateAssignmentModelViewCollection.Count; i > 0; i--) {
        this.TemplateAssignmentModelViewCollection[i - 1].Delete();
      }

      // Decrements the active count once per assigned object, using this template's
      // AssignableObjectType and the list read before the assignments were deleted.
      foreach (AssignableObjectModelViewBase assignableObject in assignedObjects) {
        assignableObject.AreaModelView.UpdateTemplateActiveAssignableObjectCount(-1, this.AssignableObjectType);
      }

      // Button update is queued rather than run now. The refresh comes last so the count loop
      // above reads the list as it stood before clearing.
      this.ApplyTemplateToButtons(true);
      this.RefreshAssignableObjectCollection();
    }

    /// <summary>
    /// Force the domain object to apply itself to the buttons.
    /// </summary>
    public void ApplyTemplateToButtons(bool onBackgroundThread = false) {
      if (onBackgroundThread) {
        // BeginInvoke queues the work on this object's Dispatcher at Background priority, below
        // input and render work, so the method returns before the template has been applied.
        this.Dispatcher.BeginInvoke(new Action(() => this.ButtonGroupTemplate.ApplyTemplateToButtons()),
                                                              System.Windows.Threading.DispatcherPriority.Background);
      } else {
        this.ButtonGroupTemplate.ApplyTemplateToButtons();
      }
    }

    /// <summary>
    /// This function adds a template assignment to the domain object.
    /// </summary>
    /// <param name="assignableObjectModelView">The AssignableObject to assign to.</param>
    /// <returns>The new TemplateAssignmentModelView or null if failed.</returns>
    public TemplateAssignmentModelView AddNewTemplateAssignment(AssignableObjectModelViewBase assignableObjectModelView) {
      // The domain template may return null, and in that case nothing else in this method runs and
      // null is returned.
      TemplateAssignment templateAssignment = this.ButtonGroupTemplate.AddNewTemplateAssignment(assignableObjectModelView.AssignableObject);

      TemplateAssignmentModelView templateAssignmentModelView = null;

      if (templateAssignment != null) {
        // Buttons, cached list and area count are only touched when the domain assignment
        // succeeded.
        this.ApplyTemplateToButtons(true);
        this.RefreshAssignableObjectCollection();
        templateAssignmentModelView = ModelViewCache.GetModelView<TemplateAssignmentModelView>(templateAssignment);
        // Adds 1 to the area's active count, matching the -1 in RemoveTemplateAssignment and
        // DeleteAllTemplateAssignments.
        assignableObjectModelView.AreaModelView.UpdateTemplateActiveAssignableObjectCount(1, this.AssignableObjectType);
      }

      return templateAssignmentModelView;
    }

    /// <summary>
    /// This function refreshes the collection of AssignableObjects
    /// </summary>
    public void RefreshAssignableObjectCollection() {
      // Clearing the field and raising the notification together makes bound views re-read the
      // getter, which rebuilds the list.
      this.assignableObjectModelViewCollection = null;
      this.RaisePropertyChangedEvent("AssignableObjectModelViewCollection");
    }

    /// <summary>
    /// This function removes a template assignment associated with the domainobject.
    /// </summary>
    /// <param name="assignableObjectModelView">The AssignableObject to remove.</param>
    public void RemoveTemplateAssignment(AssignableObjectModelViewBase assignableObjectModelView) {
      // Matches on AssignableObject.Equals; SingleOrDefault throws InvalidOperationException if
      // more than one assignment matches.
      TemplateAssignmentModelView templateAssignment = this.TemplateAssignmentModelViewCollection.SingleOrDefault(templateAssigment => templateAssigment.AssignableObject.Equals(assignableObjectModelView.AssignableObject));

      // With no matching assignment nothing is deleted and the area count is left unchanged.
      if (templateAssignment != null) {
        templateAssignment.Delete();
        this.ApplyTemplateToButtons(true);
        this.RefreshAssignableObjectCollection();
        assignableObjectModelView.AreaModelView.UpdateTemplateActiveAssignableObjectCount(-1, this.AssignableObjectType);
      }
    }

    /// <summary>
    /// This function is called to generate a collection of AssignableObjects based on the
    /// assignment type of the Template, and the AssignableObject's of each assignment.
    /// </summary>
    /// <returns>Collection of AssignableObjects.</returns>
    private ReadOnlyCollection<AssignableObjectModelViewBase> CreateAssignableObjectModelViewListFromDOList() {
      List<AssignableObjectModelViewBase> assignableObjectModelViewList = new List<AssignableObjectModelViewBase>();
      AssignableObjectModelViewBase assignableObjectModelView = null;

      // For each object the template is assigned to, fetches from ModelViewCache the model view
      // type matching its runtime type: AreaModelView, ZoneModelView or ShadeGroupModelView.
      foreach (IAssignableObject templateAssignmentAssignableObject in this.ButtonGroupTemplate.AssignableObjects) {
        Area area = templateAssignmentAssignableObject as Area;

        if (area != null) {
          assignableObjectModelView = ModelViewCache.GetModelView<AreaModelView>(area);
        }

        Zone zone = templateAssignmentAssignableObject as Zone;

        if (zone != null) {
          assignableObjectModelView = ModelViewCache.GetModelView<ZoneModelView>(zone);
        }

        ShadeGroup shadeGroup = templateAssignmentAssignableObject as ShadeGroup;

        if (shadeGroup != null) {
          assignableObjectModelView = ModelViewCache.GetModelView<ShadeGroupModelView>(shadeGroup);
        }

        if (assignableObjectModelView != null) {
          assignableObjectModelViewList.Add(assignableObjectModelView);
        }
      }

      // Returned read-only, so callers change assignments only through the add and remove methods.
      return assignableObjectModelViewList.AsReadOnly();
    }
  }
}

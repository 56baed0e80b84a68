/*
 * Holds the assignments of one button group template, loaded from the project database or created
 * and placed in memory. Fetch reads the owner's Id and fetches that template before calling the
 * loader. The loader queries assignments for the template and replaces the owner with a fetched
 * template before setting the list-changed suppression flag. It then adds each row's assignment
 * through the create-or-cached factory, and Fetch finally sets the owner to the template it
 * fetched first. AddNew appends a new assignment and InsertNew places one at a given index, each
 * with either a list-generated name or one the caller gives.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;


namespace Belridor.Gulliver.DomainObjects
{
  #region TemplateAssignmentList Derived Class

  /// <summary>
  /// A list of zero or more TemplateAssignment object.
  /// </summary>
  internal class TemplateAssignmentList : DomainObjectListBase<TemplateAssignment, ButtonGroupTemplate>
  {
    /// <summary>
    /// This must be a public constructor since it will be called via reflection.
    /// </summary>
    public TemplateAssignmentList(ButtonGroupTemplate parent, string listName) :
      base(parent, listName)
    {
      this.DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.BLL_TemplateAssignmentTypeName);
    }

    /// <summary>
    /// Load the list from the database based on its owner.
    /// Note: this relies on the Reader class setting the parentId values.
    /// </summary>
    public override void Fetch()
    {
      // The id is taken before the owner is replaced, so the query and both fetches use the
      // original owner's id.
      uint parentButtonGroupTemplateId = this.OwnerOfTheList.Id;
      ButtonGroupTemplate buttonGroupTemplate = ButtonGroupTemplate.Fetch(parentButtonGroupTemplateId);

      this.FetchTemplateAssignmentList(parentButtonGroupTemplateId);

      // The template fetched at the start becomes the final owner, overriding the one set inside
      // the loader.
      this.OwnerOfTheList = buttonGroupTemplate;
    }

    /// <summary>
    /// Fetch all the Template Assignments for the given Id.
    /// </summary>
    /// <param name="parentButtonGroupTemplateId">Id of the button group template</param>
    private void FetchTemplateAssignmentList(uint parentButtonGroupTemplateId)
    {
      // Only fetch if this list is a valid list (If this list's owner is new, there would be nothing in the list)
      if (!this.OwnerOfTheList.IsNew)
      {
        // Using block to create and dispose the data provider
        using (IDBProvider dataProvider = DataAccessManager.NewProjectProvider(StoredProcedureName.sel_TemplateAsnmtsInBtnGrpTmpl.ToString()))
        {
          // The template id is bound as ButtonGroupTemplateID; an owner that is still new is never
          // queried.
          dataProvider.Add(SPParameterName.ButtonGroupTemplateID, parentButtonGroupTemplateId);
          IBelridorDataReader reader = dataProvider.ExecuteReader();

          // The owner is replaced here, before the suppression flag is set, so the flag is set and
          // cleared on the fetched template rather than on the original owner object.
          this.OwnerOfTheList = ButtonGroupTemplate.Fetch(parentButtonGroupTemplateId);

          // Save value of suppress event
          this.OwnerOfTheList.SuppressListChangedEvent = true;

          // One assignment per row; the factory returns the cached instance for an id already
          // loaded, and null for an id pending deletion.
          while (reader.Read())
          {
            TemplateAssignment templateAssignment = TemplateAssignment.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
            this.Add(templateAssignment);
          }

          // Restore value of suppress event
          this.OwnerOfTheList.SuppressListChangedEvent = false;
        }
      }
    }

    /// <summary>
    /// <para>Add a new or previously fetched TemplateAssignment to the list.  Creates
    /// the TemplateAssignment and adds it in one step.  Uses a default name also.</para>
    /// </summary>
    /// <param name="assignableObject">Belridor control to be assigned to the button</param>
    /// <returns>The newly created TemplateAssignment object</returns>
    public TemplateAssignment AddNew(IAssignableObject assignableObject)
    {
      // Same as AddNew(name, assignableObject), except that GetNextObjectName supplies the name.
      TemplateAssignment newTemplateAssignment = TemplateAssignment.Create(this.GetNextObjectName(3), this.OwnerOfTheList, assignableObject);
      this.Add(newTemplateAssignment);

      return newTemplateAssignment;
    }

    /// <summary>
    /// <para>Inserts a new or previously fetched TemplateAssignment to the list.  Creates
    /// the TemplateAssignment and adds it in one step.  Uses a default name also.</para>
    /// </summary>
    /// <param name="index">The position of the new inserted item</param>
    /// <param name="assignableObject">Belridor control to be assigned to the button</param>
    /// <returns>The newly created TemplateAssignment object</returns>
    public TemplateAssignment InsertNew(int index, IAssignableObject assignableObject)
    {
      // Builds the assignment exactly as AddNew does, but Insert places it at index instead of at
      // the end.
      TemplateAssignment newTemplateAssignment = TemplateAssignment.Create(this.GetNextObjectName(3), this.OwnerOfTheList, assignableObject);
      this.Insert(index, newTemplateAssignment);

      return newTemplateAssignment;
    }

    /// <summary>
    /// Add a new or previously fetched TemplateAssignment to the list and adds it in one step.
    /// </summary>
    /// <param name="name">A Name for the template assignment.</param>
    /// <param name="assignableObject">Belridor control to be assigned to the button</param>
    /// <returns>The newly created TemplateAssignment object</returns>
    public TemplateAssignment AddNew(string name, IAssignableObject assignableObject)
    {
      // The caller's name is passed to TemplateAssignment.Create unchanged, and the constructor
      // subscribes the new assignment to the assigned object's deletion.
      TemplateAssignment newTemplateAssignment = TemplateAssignment.Create(name, this.OwnerOfTheList, assignableObject);
      this.Add(newTemplateAssignment);

      return newTemplateAssignment;
    }

    /// <summary>
    /// Add a new or previously fetched TemplateAssignment to the list and adds it in one step.
    /// </summary>
    /// <param name="name">A Name for the template assignment.</param>
    /// <param name="index">The position of the new inserted item</param>
    /// <param name="assignableObject">Belridor control to be assigned to the button</param>
    /// <returns>The newly created TemplateAssignment object</returns>
    public TemplateAssignment InsertNew(string name, int index, IAssignableObject assignableObject)
    {
      // Combines the caller-named creation of AddNew with the positional Insert of InsertNew.
      TemplateAssignment newTemplateAssignment = TemplateAssignment.Create(name, this.OwnerOfTheList, assignableObject);
      this.Insert(index, newTemplateAssignment);

      return newTemplateAssignment;
    }

  }
  #endregion
}

/*
 * Provides the shared base for annotation templates: it seeds a project's default templates and
 * keeps, per template, the list of floor-plan items that use it. The user list is created lazily
 * on first access and fills itself through FetchUsersUsingThisTemplate, which derived templates
 * override to read from the database; the base version adds nothing. Assignment goes through
 * AssignTemplateUser and UnassignTemplateUser, which run commands that end in AssignItemInternal
 * or UnassignItemInternal, while database loading uses LoadItemInternal. Deleting a template first
 * deletes every user in its list.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
	/// <summary>
	/// Only four user types are accepted as children of a template: annotate sprite items,
	/// breakdown items, fader sprite items and graphical clouds; any other type is rejected by the
	/// assign, unassign and load methods below.
	/// </summary>
	public abstract class AnnotationTemplate : TemplateBase, ILayerOwner
	{
		#region Private Data Members
		/// <summary>
		/// Null until first read through AnnotateTemplateUsers or until CreateTemplateUserList
		/// runs; the list is bound to the name AssignedAnnotateTemplateUsers and to
		/// FetchAnnotateTemplateUsersForThisTemplate as its loader.
		/// </summary>
		private AssociationList<IAnnotateTemplateUser, AnnotationTemplate> annotateTemplateUsers;
		#endregion

		#region Protected Data Members
		protected AnnotationType annotationType;
		#endregion

		#region Private properties
		/// <summary>
		/// Returns the users of this template.
		/// </summary>
		private AssociationList<IAnnotateTemplateUser, AnnotationTemplate> AnnotateTemplateUsers
		{
			get
			{
				// Lazy creation means a template whose users are never read never builds the list.
				if (this.annotateTemplateUsers == null)
				{
					this.CreateTemplateUserList();
				}
				return this.annotateTemplateUsers;
			}
		}
		/// <summary>
		/// Gets if the template has users which are using it.
		/// </summary>
		public bool HasTemplateUsers
		{
			get
			{
				// Counts a user only if its AssociatedTemplate is non-null, so listed users whose
				// template has been cleared do not count; an empty list gives false. Reading this
				// can trigger the lazy list creation.
				return this.GetAssociatedTemplateUsers().Any(tu => tu.AssociatedTemplate != null);
			}
		}
		#endregion

		#region properties
		public override int SortOrder
		{
			get
			{
				// The getter ignores the stored sortOrder and derives the value from ObjectType
				// through GetSortOrder; the internal setter only updates the field and raises no
				// change event.
				return GetSortOrder();
			}
			internal set
			{
				if (this.sortOrder != value)
				{
					this.sortOrder = value;
				}
			}
		}
		public AnnotationType AnnotationType
		{
			get
			{
				return this.annotationType;
			}
			set
			{
				// Goes through SetProperty rather than the field, so change notification and dirty
				// marking follow whatever SetPropertyInternal does for this name.
				SetProperty("AnnotationType", value);
			}
		}

		public string GroupDisplayName
		{
			get
			{
				// Derived from AnnotationType on every read, so it follows any change of type.
				return this.AnnotationType.GetGroupDisplayName();
			}
		}
		#endregion


		#region Public Static Methods
		/// <summary>
		/// Called by Project.Create to add default annotation templates
		/// </summary>
		/// <param name="parent"></param>
		public static void AddDefaultAnnotationTemplates(Project parent)
		{
			// Each default is added to the project first and then configured; colors are given as
			// alpha, red, green and blue bytes, all fully opaque here, and every default starts
			// with its report display switched off.
			LineAnnotationTemplate tmptLine = parent.AddNewLineAnnotationTemplate();
			tmptLine.Name = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.LineAnnotationTemplateBlack);
			tmptLine.LineColor = System.Windows.Media.Color.FromArgb(0xFF, 0x00, 0x00, 0x00);
			tmptLine.ReportDisplayState = LayerState.Off;

			LineAnnotationTemplate tmptLine2 = parent.AddNewLineAnnotationTemplate();
			tmptLine2.Name = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.LineAnnotationTemplatePaleBlue);
			tmptLine2.LineColor = System.Windows.Media.Color.FromArgb(0xFF, 0x00, 0x70, 0xc0);
			tmptLine2.ReportDisplayState = LayerState.Off;

			NoteAnnotationTemplate tmptNote = parent.AddNewNoteAnnotationTemplate();
			tmptNote.Name = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.NoteAnnotationTemplateYellow);
			tmptNote.FontColor = System.Windows.Media.Color.FromArgb(0xFF, 0xFF, 0xFF, 0x00);
			tmptNote.ReportDisplayState = LayerState.Off;

			NoteAnnotationTemplate tmptNote2 = parent.AddNewNoteAnnotationTemplate();
			tmptNote2.Name = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.NoteAnnotationTemplatePaleBlue);
			tmptNote2.FontColor = System.Windows.Media.Color.FromArgb(0xFF, 0x00, 0x70, 0xc0);
			tmptNote2.ReportDisplayState = LayerState.Off;

			NoteAnnotationTemplate tmptNote3 = parent.AddNewNoteAnnotationTemplate();
			tmptNote3.Name = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.NoteAnnotationTemplateRed);
			tmptNote3.FontColor = System.Windows.Media.Color.FromArgb(0xFF, 0xFF, 0x00, 0x00);
			tmptNote3.ReportDisplayState = LayerState.Off;

			PerimeterAnnotationTemplate tmptPerimeter = parent.AddNewPerimeterAnnotationTemplate();
			tmptPerimeter.Name = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.DefaultTemplate);
			tmptPerimeter.LineColor = System.Windows.Media.Color.FromArgb(0xFF, 0x00, 0x00, 0x00);
			tmptPerimeter.FillColor = System.Windows.Media.Color.FromArgb(0xFF, 0xff, 0xff, 0xff);
			tmptPerimeter.ReportDisplayState = LayerState.Off;
			// Of all the defaults, only the perimeter template is flagged as the default one.
			tmptPerimeter.IsDefault = true;

            //This template is automatically created, used when a cloud is assigned
            CloudAnnotationTemplate cloudTemplate = parent.AddNewCloudAnnotationTemplate();
            // The cloud template gets no localized name, only an empty description; width 2 and
            // style 2 repeat the field initializers in CloudAnnotationTemplate.
            cloudTemplate.Description = string.Empty;
            cloudTemplate.LineColor = System.Windows.Media.Color.FromArgb(0xFF, 0x00, 0x00, 0x00);
            cloudTemplate.LineWidth = 2;
            cloudTemplate.Style = 2;
            cloudTemplate.ReportDisplayState = LayerState.Off;
		}

		/// <summary>
		/// Adds the default line annotation templates used to annotate Oblania devices.
		/// </summary>
		/// <param name="parent"></param>
		public static void AddDefaultOblaniaAnnotations(Project parent)
		{
			// Adds four line templates, each tagged with an AnnotationType, which the method above
			// leaves untouched; the last two use FromRgb, which yields an opaque color just like
			// the FromArgb calls with alpha 0xFF.
			LineAnnotationTemplate tmptOblaniaConventionalLine0To10V = parent.AddNewLineAnnotationTemplate();
			tmptOblaniaConventionalLine0To10V.Name = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.OblaniaDefaultZeroToTenLine);
			tmptOblaniaConventionalLine0To10V.AnnotationType = DomainObjects.AnnotationType.OblaniaDefaultZeroToTen;
			tmptOblaniaConventionalLine0To10V.LineColor = System.Windows.Media.Color.FromArgb(0xFF, 0xFF, 0x00, 0x00);
			tmptOblaniaConventionalLine0To10V.ReportDisplayState = LayerState.Off;

			LineAnnotationTemplate tmptLine2 = parent.AddNewLineAnnotationTemplate();
			tmptLine2.Name = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.OblaniaDefaultCCI_CCOLine);
			tmptLine2.AnnotationType = DomainObjects.AnnotationType.OblaniaDefaultCCI_CCO;
			tmptLine2.LineColor = System.Windows.Media.Color.FromArgb(0xFF, 0xFF, 0xFF, 0x00);
			tmptLine2.ReportDisplayState = LayerState.Off;

			LineAnnotationTemplate tmptLine3 = parent.AddNewLineAnnotationTemplate();
			tmptLine3.Name = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.OblaniaDefaultDMXInLine);
			tmptLine3.AnnotationType = DomainObjects.AnnotationType.OblaniaDefaultCCI_CCO;
			tmptLine3.LineColor = System.Windows.Media.Color.FromRgb(0x92,0xD0,0x50);
			tmptLine3.ReportDisplayState = LayerState.Off;

			LineAnnotationTemplate tmptOblaniaConventionalLineDMXOut = parent.AddNewLineAnnotationTemplate();
			tmptOblaniaConventionalLineDMXOut.Name = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.OblaniaDefaultDMXOutLine);
			tmptOblaniaConventionalLineDMXOut.AnnotationType = DomainObjects.AnnotationType.OblaniaDefaultDMXOut;
			tmptOblaniaConventionalLineDMXOut.LineColor = System.Windows.Media.Color.FromRgb(0x70,0x30,0xA0);
			tmptOblaniaConventionalLineDMXOut.ReportDisplayState = LayerState.Off;

		}

		#endregion

		#region Protected Methods
		/// <summary>
		/// Lets derived classes build an empty instance before filling it from a database reader.
		/// </summary>
		protected AnnotationTemplate()
		{ }

		protected AnnotationTemplate(ObjectType objectType, string name, ProjectDomainObjectBase belridorParent)
			: base(objectType, name, belridorParent)
		{ }

		/// <summary>
		/// Hook run by the lazy user list to load existing users; a derived class calls
		/// LoadItemInternal for each user it finds, while the base loads nothing.
		/// </summary>
		protected virtual void FetchUsersUsingThisTemplate()
		{ }

		/// <summary>
		/// Wraps the hook with events suppressed and then restores the prior flag, so a caller that
		/// had already suppressed events keeps them suppressed.
		/// </summary>
		private void FetchAnnotateTemplateUsersForThisTemplate()
		{
			// Supressing event as this method just fetches the assigned users from the database
			// There is no need to raise the events which mark project dirty
			bool oldSuppressEvent = this.SuppressEvent;
			this.SuppressEvent = true;

			// Below call also initializes the User object which in turn Loads itself into the AssociationList
			this.FetchUsersUsingThisTemplate();

			// resetting the event suppression flag to what it was before
			this.SuppressEvent = oldSuppressEvent;
		}

		/// <summary>
		/// Protected so a derived class can build the list eagerly, as CloudAnnotationTemplate does
		/// at the end of its database initialization; calling it again replaces any existing list
		/// object.
		/// </summary>
		protected void CreateTemplateUserList()
		{
			this.annotateTemplateUsers = new AssociationList<IAnnotateTemplateUser, AnnotationTemplate>(this, "AssignedAnnotateTemplateUsers",
				FetchAnnotateTemplateUsersForThisTemplate);
		}

		protected override void DeleteDescendants()
		{
		}

		#endregion

		#region Public Methods

		public ReadOnlyCollection<IAnnotateTemplateUser> GetAssociatedTemplateUsers()
		{
			// Returns the whole list, including users that no longer point back at this template.
			return this.AnnotateTemplateUsers.GetContents();
		}

		/// <summary>
		/// Returns the contents of the annotate template users.
		/// This will return all IAnnotateTemplateUser regardless of if the template is assigned or not.
		/// </summary>
		/// <param name="sheet">The sheet which we want to retrieve the template users from.</param>
		/// <returns>The IAnnotateTemplateUser live on the specific sheet. </returns>
		public ReadOnlyCollection<IAnnotateTemplateUser> GetAssociatedTemplateUsers(GraphicalSheet sheet)
		{
			// Filters by reference equality of ParentFloorPlan with the given sheet and copies the
			// matches into a new list, so the result does not follow later changes to the users.
			return this.AnnotateTemplateUsers.GetContents().Where(tu => tu.ParentFloorPlan == sheet).ToList().AsReadOnly();
		}

		public void Update()
		{
			// ToList takes a snapshot before calling Update on each user, so the loop runs over a
			// copy rather than the list itself.
			this.GetAssociatedTemplateUsers().ToList().ForEach(tu => tu.Update());
		}

		#endregion

		#region Methods : internal
		internal override void AssignItemInternal(ProjectDomainObjectBase child)
		{
			// Null is rejected before the type check; only the four listed object types are cast
			// to IAnnotateTemplateUser and added, and any other type throws.
			if (null == child)
			{
				throw new BelridorInvalidArgumentException(I18NStringKey.CannotBeNullPlaceholder1, "child");
			}
			switch (child.ObjectType)
			{
				case ObjectType.AnnotateSpriteItem:
				case ObjectType.AnnotateBreakdownItem:
				case ObjectType.OblaniaFaderSpriteItem:
				case ObjectType.GraphicalCloud:
					this.AnnotateTemplateUsers.AddItem((IAnnotateTemplateUser)child);
					break;
				default:
					throw new BelridorInvalidArgumentException(I18NStringKey.AssignableTypeErrorMessage1, typeof(DomainObjectBase).ToString());
			}
		}

		/// <summary>
		/// Mirrors AssignItemInternal but removes the user, with the same null and type rules.
		/// </summary>
		internal override void UnassignItemInternal(ProjectDomainObjectBase child)
		{
			if (null == child)
			{
				throw new BelridorInvalidArgumentException(I18NStringKey.CannotBeNullPlaceholder1, "child");
			}
			switch (child.ObjectType)
			{
				case ObjectType.AnnotateSpriteItem:
				case ObjectType.AnnotateBreakdownItem:
				case ObjectType.OblaniaFaderSpriteItem:
				case ObjectType.GraphicalCloud:
					this.AnnotateTemplateUsers.RemoveItem((IAnnotateTemplateUser)child);
					break;
				default:
					throw new BelridorInvalidArgumentException(I18NStringKey.AssignableTypeErrorMessage1, typeof(DomainObjectBase).ToString());
			}
		}

		/// <summary>
		/// Reached while users are read in during fetching; it uses LoadItem rather than AddItem,
		/// unlike the assign path.
		/// </summary>
		internal override void LoadItemInternal(DomainObjectBase itemToAssign)
		{
			switch (itemToAssign.ObjectType)
			{
				case ObjectType.AnnotateSpriteItem:
				case ObjectType.AnnotateBreakdownItem:
				case ObjectType.OblaniaFaderSpriteItem:
				case ObjectType.GraphicalCloud:
					this.AnnotateTemplateUsers.LoadItem((IAnnotateTemplateUser)itemToAssign); 
					break;
				default:
					throw new BelridorInvalidArgumentException(I18NStringKey.AssignableTypeErrorMessage1, typeof(DomainObjectBase).ToString());
			}
		}
		#endregion

		#region Methods : protected : IDomainObject interface implementation
		protected override void DeleteInternal()
		{
			// Users are deleted before the template itself, working on a copied list rather than
			// the live one.
			this.GetAssociatedTemplateUsers().ToList().ForEach(tu => tu.Delete());

			base.DeleteInternal();
		}

		public override void CompileProcessorsToTransferTo()
		{
			// Registers only this template's Id with the compiler's processor map.
			Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.ObjectToProcessorMap.Add(Id);
		}
		#endregion

		#region method : private
		private int GetSortOrder()
		{
			// Any type not listed keeps 9999 and sorts after the listed ones; a cloud template
			// gets 3.
			int insertionIndex = 9999;
			switch (this.ObjectType)
			{
				case ObjectType.ButtonLEDSprite:
					insertionIndex = 0;
					break;
				case ObjectType.DeviceSprite:
					insertionIndex = 1;
					break;
				case ObjectType.OblaniaFaderSprite:
					insertionIndex = 2;
					break;
				case ObjectType.CloudAnnotationTemplate:
					insertionIndex = 3;
					break;
			}
			return insertionIndex;
		}

		#endregion
		#region methods : public - Assigning templates to users
		public void AssignTemplateUser(IAnnotateTemplateUser templateUser)
		{
			// Skips the command when the user already points at this template, so repeated calls
			// do not assign twice.
			bool isTemplateAssigned = templateUser.AssociatedTemplate == this;
			if (!isTemplateAssigned)
			{
				Belridor.Gulliver.DomainObjects.Commands.AssignItemCommand cmd = new Belridor.Gulliver.DomainObjects.Commands.AssignItemCommand(this, (ProjectDomainObjectBase)templateUser);
				cmd.Execute();
			}
		}

		public void UnassignTemplateUser(IAnnotateTemplateUser templateUser)
		{
			// No such check here: the unassign command runs even if the user is not assigned to
			// this template.
			Belridor.Gulliver.DomainObjects.Commands.UnassignItemCommand cmd = new Belridor.Gulliver.DomainObjects.Commands.UnassignItemCommand(this, (ProjectDomainObjectBase)templateUser);
			cmd.Execute();
		}
		#endregion
	}
}

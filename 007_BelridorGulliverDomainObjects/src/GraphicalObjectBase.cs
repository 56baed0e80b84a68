/*
 * Base for every drawn object. It stores which kind of graphical item the object is and supplies
 * shared behaviour for redraw notification, connection refresh, pasting and processor transfer.
 * Subclasses add their own shape, persistence and validation. The constructors that take no name
 * or parent bypass the project base constructor, and load paths such as GraphicalNote's use them
 * before filling fields from the database.
 */
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.InfoObjects;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure.Configuration;


namespace Belridor.Gulliver.DomainObjects
{
	public abstract class GraphicalObjectBase : ProjectDomainObjectBase
	{
		private GraphicalItemType graphicalItemType;


		#region Contructors

		protected GraphicalObjectBase()
		{
		}


		/// <summary>
		/// Sets only the object and item types; name and parent come later, from the database.
		/// </summary>
		protected GraphicalObjectBase(ObjectType objectType, GraphicalItemType graphicalItemType)
		{
			this.graphicalItemType = graphicalItemType;
			this.ObjectType = objectType;
		}


		/// <summary>
		/// Used for objects created at run time, which get their name and parent immediately.
		/// </summary>
		protected GraphicalObjectBase(
			ObjectType objectType,
			GraphicalItemType graphicalItemType,
			string name,
			ProjectDomainObjectBase belridorParent
		) :
			base (objectType, name, belridorParent)
		{
			this.graphicalItemType = graphicalItemType;
		}

        #endregion


        #region Public Properties

        /// <summary>
        /// Notes store their parent's value as ParentGraphicalItemType, and GetParent uses it to
        /// pick the parent's Fetch method.
        /// </summary>
        public GraphicalItemType GraphicalItemType
		{
			get
			{
				return graphicalItemType;
			}
			protected set
			{
				graphicalItemType = value;
			}
		}

		/// <summary>
		/// Is the object automatically created at the time of its parent creation ?
		/// ex : ControlStation
		///			- > Keypad
		///			- > Faceplate
		///			- > Engraving
		///			- > Engraving Line
		///			- > Engraving Character
		///			The above 5 are the descendants of control station, are created and added 
		///			to control station at the time of ControlStation creation.
		/// By default all the objects are added at run-time. Hence set to false.
		/// </summary>
		public virtual bool IsAutoAdded
		{
			get
			{
				return false;
			}
		}
        #endregion



		#region Public Methods

		public virtual void UpdateGraphicalData(bool isNotificationRequired = true)
		{
			// The below method has been marked as Dirty irrespective of whether it is new or old.
			// This will ensure that the project will be saved even if the project is unchanged has only
			// created and updated the graphical data of all the floors in the project.
			MarkDirty(false);

			// Passing false updates silently; the dirty mark above still happens.
			if (isNotificationRequired)
			{
				OnPropertyChanged ("DrawingDataReCreated");
			}
		}


		/// <summary>
		/// Only raises ConnectionUpdated; nothing is rebuilt here.
		/// </summary>
		public virtual void RecreateConnections()
		{
			OnPropertyChanged("ConnectionUpdated");
		}

		public void RecreateAllConnections()
		{
			// Raises AllConnectionsUpdated instead of the single-object ConnectionUpdated.
			OnPropertyChanged("AllConnectionsUpdated");
		}


		#endregion



		#region Protected/Internal Methods

		/// <summary>
		/// Accepts any shape unless a subclass narrows it.
		/// </summary>
		public virtual bool SupportsDrawingData (IShapeData shapeData)
		{
			return true;
		}

		protected override void DeleteDescendants()
		{
		}

		#endregion

		#region Cloning

		/// <summary>
		/// Pastes the object under parent, then applies the given shape to the copy.
		/// </summary>
		protected override DomainObjectBase CloneInternal(DomainObjectBase parent, IShapeData drawingData, DomainObjectBase associatedDoParent)
		{
			GraphicalObjectBase cloneGraphicalObject = (GraphicalObjectBase) this.PasteIn(parent, false);
			cloneGraphicalObject.ConfigureGraphicalObjectOnPaste(drawingData);
			return cloneGraphicalObject;
		}

		internal virtual void ConfigureGraphicalObjectOnPaste(IShapeData drawingData)
		{
			// Goes through SetProperty, so the shape passes the same property handling as any
			// other edit.
			this.SetProperty ("DrawingData", drawingData);
		}
        #endregion

        #region Compilation Methods

        /// <summary>
        /// This method returns bool, which indicate whether or not the constraint is met.
        /// 1. Constraint is that the domain object should be associated to any processors
        /// to transfered.
        /// </summary>
        internal override bool CanTransferToProcessor()
        {
            // By default a graphical object never meets the transfer constraint.
            return false;
        }

        #endregion
    }
}

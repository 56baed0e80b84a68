/*
 * Represents one named color preset under a project, keeping its color in a ColorModel along with
 * a vibrancy level and an auto-vibrancy flag. Public setters pass the property name to
 * SetProperty. SetPropertyInternal handles each name: it pre-validates against the rules
 * registered in the static constructor, ignores unchanged values and marks the object dirty.
 * Changes raised from inside the ColorModel are validated and forwarded through its event
 * handlers. Instances come from the factory used by ColorSwatchTemplateList or from FetchInternal,
 * which reuses cached objects and otherwise loads a row, and WriteProperties hands the state back
 * for saving.
 */
using System;
using System.Data;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
	/// <summary>
	///     This is a domain object class to hold the color swatch templates in the project
	/// </summary>
	public class ColorSwatchTemplate : ProjectDomainObjectBase
	{
		#region Private member(s)Specification

		/// <summary>
		/// Holds CCT Color and CIE1931 Color objects
		/// </summary>
		private ColorModel colorModel;

        /// <summary>
        /// Project level limit for color swatch
        /// </summary>
        public const int MaxAllowedColorSwatchesInProject = 200;

		/// <summary>
		/// Database friendly format was defined between ColorDispatcher and PC Designer in
		/// the old days. The PC Designer keeps values coming from ColorInput in an
		/// adapter friendly format inside the database. 
		/// </summary>
		private const double CIE1931DatabaseConversionFactor = 10000; // CIE1931 values in DB should be multiplied by 10000

		/// <summary>
		/// vibrancy
		/// </summary>
		private int vibrancy;


		/// <summary>
		/// IsAutoVibrancyOn
		/// </summary>
		private bool isAutoVibrancyOn;

		#endregion Private member(s)Specification

		#region "Business rules"

		/// <summary>
		/// Registers the type's rules once: vibrancy must lie between 0 and 100 (so 150 fails
		/// pre-validation), names must be unique, and CCTColor is checked against zones that
		/// already use the swatch.
		/// </summary>
		static ColorSwatchTemplate()
		{
			/// Range Rules
			RangeValidationRules<int>.Create(typeof(ColorSwatchTemplate), "Vibrancy", 0, 100);

			/// Unique Rules
			UniqueName.Create(typeof(ColorSwatchTemplate), "Name", BelridorTextInfo.ColorSwatchAlreadyExists);

			//Range Validation with assigned zones
			ValidateColorSwatchTemplateRangeWithAssignedZone.Create(typeof(ColorSwatchTemplate), "CCTColor", BelridorTextInfo.CCTColorSwatchHasBeenAssigned);
		}
		#endregion "Business rules"

		#region "Constructors"

		/// <summary>
		///     Default Constructor - a new ColorSwatchTemplate is created with the default CCT color
		/// </summary>
		private ColorSwatchTemplate()
		{
			// This constructor does not call the base constructor that takes the object type, so
			// the type is set here; the fetch paths use it and then overwrite every field from the
			// reader.
			ObjectType = ObjectType.ColorSwatchTemplate;
			ColorModel = new ColorModel(ColorModel.DefaultCCTValue);
		}

		/// <summary>
		///     Constructor - a new ColorSwatchTemplate is created with name <paramref name="name" />
		///     added as a child to the parent <paramref name="parent" />
		/// </summary>
		/// <param name="name">Name of the object</param>
		/// <param name="parent">Parent of this object</param>
		private ColorSwatchTemplate(string name, ProjectDomainObjectBase parent)
			: base(ObjectType.ColorSwatchTemplate, name, parent)
		{
			// Starts from the default CCT so ColorModel is never null and its change events are
			// hooked from the start.
			ColorModel = new ColorModel(ColorModel.DefaultCCTValue);
		}

		/// <summary>
		/// Constructor -
		/// </summary>
		/// <param name="name">Name of the object</param>
		/// <param name="parent">Parent of this object</param>
		/// <param name="cctColor">The CCT color</param>
		/// <param name="cie1931x">The CIE-1931 x co-ord</param>
		/// <param name="cie1931y">The CIE-1931 y co-ord.</param>
		/// <param name="vibrancy">vibrancy</param>
		/// <param name="isAutoVibrancyOn">isAutoVibrancyOn</param>
		private ColorSwatchTemplate(string name, ProjectDomainObjectBase parent, int cctColor, double cie1931x, double cie1931y, int vibrancy, bool isAutoVibrancyOn)
			: base(ObjectType.ColorSwatchTemplate, name, parent)
		{
			ColorModel = new ColorModel(cctColor, cie1931x, cie1931y);
			// Vibrancy is stored straight into the field, while IsAutoVibrancyOn goes through its
			// property setter, whose SetPropertyInternal case recomputes Vibrancy whenever the
			// flag is turned on.
			this.vibrancy = vibrancy;
			IsAutoVibrancyOn = isAutoVibrancyOn;
		}

		#endregion "Constructors"

		#region Public member(s)Specification

		#region "Utility methods"

		/// <summary>
		/// CIE1931X
		/// </summary>
		public double CIE1931X
		{
			get
			{
				// Reads through ColorModel, so the value always reflects the shared model rather
				// than a copy held here.
				return ColorModel.CIE1931Color.CIE1931X;
			}
			set
			{
				// The name string must match a case in SetPropertyInternal exactly, or the call
				// falls through to the base class.
				SetProperty("CIE1931X", value);
			}
		}

		/// <summary>
		/// CIE1931Y
		/// </summary>
		public double CIE1931Y
		{
			get
			{
				// Like CIE1931X, read straight from the model's CIE1931 color.
				return ColorModel.CIE1931Color.CIE1931Y;
			}
			set
			{
				SetProperty("CIE1931Y", value);
			}
		}

		/// <summary>
		/// CCTColor
		/// </summary>
		public int CCTColor
		{
			get
			{
				// Code elsewhere in this class treats int.MinValue here as "no CCT set" and falls
				// back to the x/y coordinates.
				return ColorModel.CCTColor;
			}
			set
			{
				SetProperty("CCTColor", value);
			}
		}

		/// <summary>
		/// Vibrancy
		/// </summary>
		public int Vibrancy
		{
			get
			{
				// Vibrancy lives in this class, not in ColorModel, so it is not covered by the
				// model's change events.
				return vibrancy;
			}
			set
			{
				SetProperty("Vibrancy", value);
			}
		}

		/// <summary>
		/// Auto Vibrancy
		/// </summary>
		public bool IsAutoVibrancyOn
		{
			get
			{
				// Turning this on through the setter also recomputes Vibrancy; see the
				// IsAutoVibrancyOn case of SetPropertyInternal.
				return isAutoVibrancyOn;
			}
			set
			{
				SetProperty("IsAutoVibrancyOn", value);
			}
		}

		/// <summary>
		/// Color model
		/// </summary>
		public ColorModel ColorModel
		{
			get
			{
				return colorModel;
			}
			// Private, so the model is replaced only by the constructors and the database load.
			private set
			{
				if (colorModel != value)
				{
					// Unhooks the old model first so it no longer raises validation or dirty
					// marking on this swatch after being replaced.
					if (colorModel != null)
					{
						colorModel.PropertyChanged -= ColorModel_PropertyChanged;
						colorModel.PropertyChanging -= ColorModel_PropertyChanging;
					}
					colorModel = value;
					if (colorModel != null)
					{
						// Hooks the new model so changes made directly on it are validated before
						// they happen and mark this swatch dirty afterwards.
						colorModel.PropertyChanged += ColorModel_PropertyChanged;
						colorModel.PropertyChanging += ColorModel_PropertyChanging;
					}

					OnPropertyChanged("ColorModel");
				}
			}
		}

		private void ColorModel_PropertyChanging(object sender, System.ComponentModel.PropertyChangingEventArgs e)
		{
			// Changes made directly on the ColorModel are checked against the same business rules,
			// keyed by the property name and new value the model reports.
			var belridorPropertyChangingEventArgs = e as BelridorPropertyChangingEventArgs;
			BusinessRuleManager.GetInstance().PreValidate(GetType(), this, belridorPropertyChangingEventArgs.PropertyName, belridorPropertyChangingEventArgs.NewValue);
		}
		#endregion "Utility methods"

		#region Internal Method(s)

		public override object SetPropertyInternal(string propertyName, object propertyValue)
		{
			// If property set by automated test scripts or engraving does not satisfy business rules throw an exception
			BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);
			object oldValue;
			// Each case returns the old value and skips dirty marking when the new value equals
			// the current one.
			switch (propertyName)
			{
				case "CIE1931X":
					oldValue = CIE1931X;
					// Unboxing needs a boxed double; a boxed int here throws InvalidCastException,
					// so callers must pass 0.5 rather than an integer.
					double val = (double)propertyValue;

					// Exact equality: any difference, however small, counts as a change and marks
					// the object dirty.
					if (CIE1931X == val) {
						return oldValue;
					}
					ColorModel.CIE1931Color.CIE1931X = val;
					RaisePropertyChangeAndMarkDirty("CIE1931X");

					break;
				case "CIE1931Y":
					oldValue = CIE1931Y;
					val = (double)propertyValue;

					if (CIE1931Y == val) {
						return oldValue;
					}
					ColorModel.CIE1931Color.CIE1931Y = val;
					RaisePropertyChangeAndMarkDirty("CIE1931Y");

					break;
				case "CCTColor":
					oldValue = CCTColor;
					// Needs a boxed int; an int.MinValue CCT is accepted and means "derive from
					// x/y" elsewhere in this class.
					var cctColor = (int)propertyValue;
					if (CCTColor == cctColor)
					{
						return oldValue;
					}

					ColorModel.CCTColor = cctColor;
					RaisePropertyChangeAndMarkDirty("CCTColor");

					break;

				case "Vibrancy":
					oldValue = vibrancy;
					var value = (int)propertyValue;
					if (vibrancy == value)
					{
						return oldValue;
					}

					vibrancy = value;
					RaisePropertyChangeAndMarkDirty("Vibrancy");

					break;

				case "IsAutoVibrancyOn":
					oldValue = isAutoVibrancyOn;
					var boolValue = (bool)propertyValue;
					if (isAutoVibrancyOn == boolValue)
					{
						return oldValue;
					}

					isAutoVibrancyOn = boolValue;
					RaisePropertyChangeAndMarkDirty("IsAutoVibrancyOn");

					// Only switching on recomputes vibrancy; switching off keeps the last value.
					if (isAutoVibrancyOn)
					{
						// With a real CCT the optimal vibrancy comes directly from it; with the
						// int.MinValue marker, a CCT is first derived from the x/y coordinates.
						if (CCTColor != int.MinValue)
						{
							// Assigned through the property so the 0 to 100 range rule and dirty
							// marking apply to the computed value too.
							Vibrancy = ColorConversion.GetVibrancyForOptimalCRIFromCCT(CCTColor);
						}
						else
						{
							Vibrancy = ColorConversion.GetVibrancyForOptimalCRIFromCCT(ColorConversion.GetCCTFromXY(CIE1931X, CIE1931Y));
						}
					}
					break;

				default:
					// Properties not handled here, such as Name, are left to the base class.
					return base.SetPropertyInternal(propertyName, propertyValue);
			}
			return oldValue;
		}

		protected override DomainObjectBase CloneInternal(DomainObjectBase parent)
		{
			ColorSwatchTemplate newColorSwatch = null;
			// Copies are made only when pasting into a project; any other parent yields null.
			Project parentProject = parent as Project;
			if (parentProject != null)
			{
				// If this source was already copied during the current clipboard operation, the
				// same copy is returned, so a swatch reached twice is pasted once.
				if (ClipboardContext.Instance.Cache.Keys.Contains(this))
				{
					return ClipboardContext.Instance.Cache[this] as DomainObjectBase;
				}

				// Create the new object, generated a new name so there are no collisions.
				var newObjectName = parentProject.GetNextAvailableNameInList(ObjectType, Name);
				newColorSwatch = parentProject.AddNewColorSwatchTemplate(newObjectName, CCTColor, CIE1931X, CIE1931Y, Vibrancy, IsAutoVibrancyOn);
				// Registered before the property copy so any re-entry during that step finds the
				// cached copy.
				ClipboardContext.Instance.Cache.Add(this, newColorSwatch);
				// The values are already passed to AddNewColorSwatchTemplate; this second pass
				// goes through the setters, which skip values that already match.
				CopySingleChildPropertyInternal(newColorSwatch);
			}
			return newColorSwatch;
		}

		protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
		{
			var color = (ColorSwatchTemplate)target;
			// Each assignment goes through the setter, so business rules and dirty marking run on
			// the target.
			color.CIE1931X = CIE1931X;
			color.CIE1931Y = CIE1931Y;
			color.CCTColor = CCTColor;
			color.Vibrancy = Vibrancy;
			// Copied last, so if the flag turns on here, the vibrancy it computes replaces the
			// value copied just above.
			color.IsAutoVibrancyOn = IsAutoVibrancyOn;
		}

		internal override void CloneAssociations()
		{
		}

		#endregion
		#endregion Public member(s)Specification

		#region Internal member(s)Specification

		#region "Factory methods"

		/// <summary>
		/// Create an instance of the ColorSwatchTemplate with the name <paramref name="name" /> under the parent
		/// <paramref name="parent" />. This factory method will in addition set the  <paramref name="cctColor" />,
		/// <paramref name="cie1931x" /> and the <paramref name="cie1931y" /> of the newly created object to the passed values. 
		/// </summary>
		/// <param name="name">Name of this object</param>
		/// <param name="parent">Parent of this object</param>
		/// <param name="cctColor">The CCT color</param>
		/// <param name="cie1931x">The CIE-1931 x co-ord</param>
		/// <param name="cie1931y">The CIE-1931 y co-ord.</param>
		/// <param name="vibrancy">vibrancy</param>
		/// <param name="isAutoVibrancyOn">isAutoVibrancyOn</param>
		/// <returns>An instance of color swatch template</returns>
		internal static ColorSwatchTemplate Create(string name, ProjectDomainObjectBase parent, int cctColor, double cie1931x, double cie1931y, int vibrancy, bool isAutoVibrancyOn)
		{
			// The object is only built here; callers such as ColorSwatchTemplateList.AddNew add it
			// to their list.
			return new ColorSwatchTemplate(name, parent, cctColor, cie1931x, cie1931y, vibrancy, isAutoVibrancyOn);
		}
		internal static ColorSwatchTemplate CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
		{
			// Reading the id first lets FetchInternal return a cached instance without reading the
			// rest of the row.
			var id = GetIdFromReader(reader);
			return FetchInternal(id, reader);
		}

		/// <summary>
		///     Fetch method for retrieving ColorSwatchTemplate object in database.
		/// </summary>
		/// <param name="id">of the object to be fetched</param>
		/// <returns>Loaded object of type specified</returns>
		public static ColorSwatchTemplate Fetch(uint id)
		{
			return FetchInternal(id, null);
		}

		private static ColorSwatchTemplate FetchInternal(uint id, IBelridorDataReader reader)
		{
			// Objects already pending deletion are never returned, even when still cached.
			if (DeleteManager.IsContained(ObjectType.ColorSwatchTemplate, id))
			{
				return null;
			}

			var colorSwatchTemplate = Cache.GetCache().Get(ObjectType.ColorSwatchTemplate, id) as ColorSwatchTemplate;
			if (colorSwatchTemplate == null)
			{
				// Created with the private default constructor; every field is then filled from
				// the database.
				colorSwatchTemplate = new ColorSwatchTemplate();
				if (reader == null)
				{
					// Without a reader, the row is loaded by id; with one, the current row of the
					// caller's reader is used.
					colorSwatchTemplate.DBFetch(id);
				}
				else
				{
					colorSwatchTemplate.InitializeFromDatabase(reader);
				}
			}
			return ValidateAndReturn(colorSwatchTemplate);
		}

		private void DBFetch(uint id)
		{
			using (var dataProvider = DataAccessManager.NewProjectProvider("sel_ColorSwatchTemplate"))
			{
				dataProvider.Add("@ColorSwatchTemplateID", id);
				var reader = dataProvider.ExecuteReader();
				// If no row matches, the object keeps its default color and is never added to the
				// cache, because only InitializeFromDatabase does that.
				if (reader.Read())
				{
					InitializeFromDatabase(reader);
				}
			}
		}

		/// <summary>
		/// Loads all objects of type from the database and caches them. Does not return the object itself.
		/// Done for reasons of performance
		/// </summary>
		/// <param name="reader">IBelridorDataReader reader</param>
		public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
		{
			if (reader == null)
			{
				throw new BelridorInvalidArgumentException(BelridorExceptionKey.NullArgument, "reader");
			}
			// Walks every result set the reader holds, not just the first, loading each row into
			// the cache.
			do
			{
				while (reader.Read())
				{
					CreateNewIfNotInCacheElseReturnCachedVersion(reader);
				}
			}
			while (reader.NextResult());
		}
		#endregion  "Factory methods"

		#region "Database fetch methods"

		protected override void DeleteDescendants()
		{
		}

		/// <summary>
		/// Initializes the ColorSwatchTemplate from the parameters stored in the input
		/// </summary>
		/// <param name="reader">Object containing the parameters necessary to initialize the ColorSwatchTemplate
		/// </param>
		protected override void InitializeFromDatabase(IBelridorDataReader reader)
		{
			// The previous value is kept so nested loads restore the caller's setting instead of
			// clearing it.
			var oldSuppressEvent = SuppressEvent;
			SuppressEvent = true;

			id = GetIdFromReader(reader);
			// Fields are assigned directly, bypassing SetProperty, so loading runs no business
			// rules and marks nothing dirty.
			name = reader.GetNotNullString("Name");
			SetParent(reader.GetUInt32("ParentID"));
			// Nullable .Value throws InvalidOperationException when the column is null, so
			// SortOrder, Vibrancy and the id must be non-null in the row.
			sortOrder = reader.GetInt32("SortOrder").Value;
			// The database stores the coordinates as integers; Utilities turns them back into CIE
			// values.
			var cie1931x = Utilities.ConvertFromAssignmentCommandParameterValueToCIE(reader.GetNotNullInt32("CIE1931X"));
			var cie1931y = Utilities.ConvertFromAssignmentCommandParameterValueToCIE(reader.GetNotNullInt32("CIE1931Y"));
			var cctColor = reader.GetNotNullInt32("CCTColor");
			ColorModel = ColorModel.Create(cctColor, cie1931x, cie1931y);
			vibrancy = reader.GetInt32("Vibrancy").Value;
			isAutoVibrancyOn = reader.GetBool("IsAutoVibrancyOn");
			// Marks the loaded state as persisted so it is not saved again until changed.
			MarkOld();
			SuppressEvent = oldSuppressEvent;
			// Cache the newly created DomainObject to avoid a possible recursive loop.
			Cache.GetCache().Add(this);
		}
		#endregion "Database fetch methods"

		#region "Database save methods"

		internal override void WriteProperties(IWriter visitor)
		{
			// Id is written even for deleted objects, since the remaining fields are skipped for
			// them.
			visitor.Write("Id", Id);
			if (!IsDeleted)
			{
				visitor.Write("Name", Name);
				visitor.Write("ParentId", BelridorParent.Id);
				visitor.Write("SortOrder", SortOrder);

				// Real coordinates are converted to the database's integer form; the int.MinValue
				// marker is written unchanged as an integer.
				if (CIE1931X != int.MinValue) {
					visitor.Write("CIE1931X", Utilities.GetCIE1931DatabaseFriendlyValue(CIE1931X));
				} else {
					visitor.Write("CIE1931X", Convert.ToInt32(CIE1931X));
				}

				if (CIE1931Y != int.MinValue) {
					visitor.Write("CIE1931Y", Utilities.GetCIE1931DatabaseFriendlyValue(CIE1931Y));
				}else{
				  visitor.Write("CIE1931Y",  Convert.ToInt32(CIE1931Y));
				}
				visitor.Write("CCTColor", CCTColor);
				visitor.Write("Vibrancy", Vibrancy);
				visitor.Write("IsAutoVibrancyOn", IsAutoVibrancyOn);
			}
		}
		#endregion "Database save methods"

		#region "Utility methods
		private static uint GetIdFromReader(IBelridorDataReader reader)
		{
			return reader.GetUInt32("ColorSwatchTemplateID").Value;
		}

		private void SetParent(uint? parentID)
		{
			// The parent project is resolved through Project.Fetch only when first needed, not
			// while this row is loading.
			SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, Project.Fetch));
		}
		private void ColorModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// Only the three color values are forwarded; other model notifications do not mark the
			// swatch dirty.
			if(e.PropertyName == "CCTColor" || e.PropertyName == "CIE1931X" || e.PropertyName == "CIE1931Y")
			{
				RaisePropertyChangeAndMarkDirty(e.PropertyName);
			}			
		}
		#endregion "Utility methods"

		#region "Delete methods"

		protected override void DeleteInternal()
		{
			// Passes this swatch's id to PresetAssignment for color-swatch assignment commands
			// before the object is torn down.
			PresetAssignment.HookPropertyChangeOfParameters(this, AssignmentCommandType.Colorswatch, AssignmentCommandParameterType.ColorSwatch, (int)Id);
			if (colorModel != null)
			{
				// Unhooks before disposing so the disposed model can no longer call back into this
				// swatch.
				colorModel.PropertyChanged -= ColorModel_PropertyChanged;
				colorModel.PropertyChanging -= ColorModel_PropertyChanging;
				colorModel.Dispose();
			}
			// Base deletion runs last, after the model is released.
			base.DeleteInternal();
		}
		#endregion "Delete methods"

		#endregion Internal member(s)Specification
	}
}

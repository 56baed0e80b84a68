/*
 * Holds a project's color swatch presets as a list owned by the Project. Fetch fills the list from
 * the database using the swatch class's cache-aware loader, so each stored row maps to one shared
 * instance. The AddNew overloads build a swatch through ColorSwatchTemplate.Create and append it,
 * either with caller-given values or with the default color and a generated name.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
	/// <summary>
	/// This is a domain object list class to hold the color swatch templates in the project.
	/// </summary>
	internal class ColorSwatchTemplateList : DomainObjectListBase<ColorSwatchTemplate, Project>
	{
		#region Constructor

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="parent"> parent object</param>
		/// <param name="listName">name of the list</param>
		public ColorSwatchTemplateList(Project parent, string listName)
			: base(parent, listName)
		{
			// Localized base text used when generating names for new swatches.
			DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(BelridorTextInfo.ColorSwatch, null);
		}

		#endregion

		/// <summary>
		/// Filling the ColorSwatchTemplates node.
		/// </summary>
		public override void Fetch()
		{
			var tempSuppressListChangedEvent = OwnerOfTheList.SuppressListChangedEvent;
			// List-change events on the owning project are suppressed during loading and then set
			// back to their previous value rather than cleared.
			OwnerOfTheList.SuppressListChangedEvent = true;
			// A project that has never been saved has no rows, so nothing is queried.
			if (!OwnerOfTheList.IsNew)
			{
				using (var dataProvider = DataAccessManager.NewProjectProvider("sel_ColorSwatchTemplatesInParent"))
				{
					dataProvider.Add("@ParentID", OwnerOfTheList.Id);
					var reader = dataProvider.ExecuteReader();
					while (reader.Read())
					{
						// Reuses a cached swatch when one exists, so an object already in memory
						// is added rather than a duplicate.
						ColorSwatchTemplate loop = ColorSwatchTemplate.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
						Add(loop);
					}
				}
			}
			OwnerOfTheList.SuppressListChangedEvent = tempSuppressListChangedEvent;
		}

		/// <summary>
		/// Factory method for creating a new ColorSwatchTemplate with the given values <paramref name="name" />,
		/// <paramref name="cctColor"/> , <paramref name="cie1931x" /> and <paramref name="cie1931y" /> .
		/// The <paramref name="name" /> of the newly created object is set as name.
		/// The newly created element is added to this list.
		/// </summary>
		/// <param name="name">The name of the new color swatch.</param>
		/// <param name="cctColor">The CCT color of the new swatch.</param>
		/// <param name="cie1931x">The CIE-1931 x co-ord value of the new object</param>
		/// <param name="cie1931y">The CIE-1931 y co-ord value of the new object</param>
		///<param name="vibrancy">vibrancy</param>
		///<param name="isAutoVibrancyOn">isAutoVibrancyOn</param>
		/// <returns>The newly created object</returns>
		public ColorSwatchTemplate AddNew(string name, int cctColor, double cie1931x, double cie1931y, int vibrancy, bool isAutoVibrancyOn)
		{
			// The list's owning project becomes the swatch's parent.
			var newStyle = ColorSwatchTemplate.Create(name, OwnerOfTheList, cctColor, cie1931x, cie1931y, vibrancy, isAutoVibrancyOn);
			Add(newStyle);
			return newStyle;
		}

		/// <summary>
		/// Factory method for creating a new  ColorSwatchTemplate with the default color values.
		/// The name of the newly created object is set as name.
		/// The newly created element is added to this list.
		/// </summary>
		/// <returns>The newly created object</returns>
		public override ColorSwatchTemplate AddNew()
		{
			// The coordinates are passed as int.MinValue, which ColorSwatchTemplate treats as
			// unset when saving and when deriving vibrancy. With auto vibrancy on, the constructor
			// recomputes vibrancy from the default CCT when that CCT is set, replacing the passed
			// default.
			return AddNew(GetNextObjectName(3), ColorModel.DefaultCCTValue, int.MinValue, int.MinValue, ColorModel.VibrancyValueForDefaultColor, true);
		}
	}
}

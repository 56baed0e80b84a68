/*
 * Holds one read-only advance-toggle programming model row: whether double tap is allowed, what
 * holding a button does, whether a moving shade is stopped, the LED logic, and optional on and
 * double-tap presets. CreateNew is the only way to build one. It returns the shared instance
 * cached under the row's TemplateProgrammingModelInfoID and reads the row only on a cache miss.
 * Presets are held as ReferenceLazyLoad wrappers around TemplatePresetInfo.Fetch, so a preset is
 * loaded only when its property is first read. The inherited LED logic can be mapped to
 * shade-toggle sequence steps with the LedLogicType extension methods.
 */
using System.ComponentModel;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
	/// <summary>
	/// This <see cref="TemplateAdvanceToggleProgrammingModelInfo"/> is a configuration of the <see cref="ShadeToggleButtonGroupInfo"/>
	/// </summary>
	public class TemplateAdvanceToggleProgrammingModelInfo : TemplateProgrammingModelInfo
	{
		#region Fields

		/// <summary>
		/// <see cref="PropertyDescriptor"/> for <see cref="AllowDoubleTap"/>.
		/// </summary>
		private bool allowDoubleTap;

        /// <summary>
        /// <see cref="PropertyDescriptor"/> for <see cref="HeldButtonAction"/>.
        /// </summary>
        private HeldButtonActionType heldButtonAction;

        /// <summary>
        /// Set from the StopQedShadeIfMoving column and exposed through the StopQedShadeIfMoving
        /// property.
        /// </summary>
        private bool stopQedShadeIfMoving;
		/// <summary>
		/// <see cref="PropertyDescriptor"/> for <see cref="TemplateDoubleTapPresetInfo"/>.
		/// </summary>
		private ReferenceLazyLoad<uint, ReferenceInfoObjectType, TemplatePresetInfo> templateDoubleTapPresetInfo;

		/// <summary>
		/// <see cref="PropertyDescriptor"/> for <see cref="TemplateOnPresetInfo"/>.
		/// </summary>
		private ReferenceLazyLoad<uint, ReferenceInfoObjectType, TemplatePresetInfo> templateOnPresetInfo;

		#endregion Fields

		#region Constructors

		/// <summary>
		/// Default ctor.
		/// </summary>
		private TemplateAdvanceToggleProgrammingModelInfo()
			: base(
			ReferenceInfoObjectType.TemplateDefaultAdvanceToggleProgrammingModelInfo,
			TemplateProgramingModelInfoType.DefaultAdvanceToggle)
		{
		}

		#endregion Constructors

		#region Properties

		/// <summary>
		/// Provides access to the <see cref="AllowDoubleTap"/>.
		/// </summary>
		public bool AllowDoubleTap
		{
			get
			{
				return this.allowDoubleTap;
			}
		}

        public HeldButtonActionType HeldButtonAction
        {
            get
            {
                return this.heldButtonAction;
            }
        }

        public bool StopQedShadeIfMoving
        {
            get
            {
                return this.stopQedShadeIfMoving;
            }
        }

        /// <summary>
        /// Provides access to the <see cref="TemplateDoubleTapPresetInfo"/>.
        /// </summary>
        public TemplatePresetInfo TemplateDoubleTapPresetInfo
		{
			get
			{
				// The wrapper is null when the row had no DoubleTapTemplatePresetInfoID, and then
				// the property returns null. Otherwise, reading Value runs
				// TemplatePresetInfo.Fetch with the stored id.
				if (this.templateDoubleTapPresetInfo == null)
				{
					return null;
				}

				return this.templateDoubleTapPresetInfo.Value;
			}
		}

		/// <summary>
		/// Provides access to the <see cref="TemplateOnPresetInfo"/>.
		/// </summary>
		public TemplatePresetInfo TemplateOnPresetInfo
		{
			get
			{
				// The wrapper is null when the row had no TemplatePresetInfoID, and then the
				// property returns null. Otherwise the preset is fetched through the wrapper.
				if (this.templateOnPresetInfo == null)
				{
					return null;
				}

				return this.templateOnPresetInfo.Value;
			}
		}

		#endregion Properties

		#region Methods

		/// <summary>
		/// Only the id column is read before the cache lookup. On a hit, the other columns are
		/// ignored and the cached instance is returned unchanged.
		/// </summary>
		internal static TemplateAdvanceToggleProgrammingModelInfo CreateNew(IBelridorDataReader reader)
		{
			var cache = ReferenceInfoObjectCache.GetCache();

			var info =
				cache.Cache.Get(
				ReferenceInfoObjectType.TemplateDefaultAdvanceToggleProgrammingModelInfo,
				reader.GetNotNullUInt32("TemplateProgrammingModelInfoID")) as TemplateAdvanceToggleProgrammingModelInfo;

			if (info == null)
			{
				info = new TemplateAdvanceToggleProgrammingModelInfo();
				info.InitializeFromDatabase(reader);
				cache.Cache.Add(info);
			}

			return info;
		}

		protected override void InitializeFromDatabase(IBelridorDataReader reader)
		{
			this.Id = reader.GetNotNullUInt32("TemplateProgrammingModelInfoID");

			// The nullable read checks whether the column is present, and only then is the
			// not-null read used to take the id. A missing id leaves the wrapper null.
			if (reader.GetUInt32("TemplatePresetInfoID").HasValue)
			{
				this.templateOnPresetInfo = new ReferenceLazyLoad<uint, ReferenceInfoObjectType, TemplatePresetInfo>(
					reader.GetNotNullUInt32("TemplatePresetInfoID"),
					TemplatePresetInfo.Fetch);
			}

			if (reader.GetUInt32("DoubleTapTemplatePresetInfoID").HasValue)
			{
				this.templateDoubleTapPresetInfo = new ReferenceLazyLoad<uint, ReferenceInfoObjectType, TemplatePresetInfo>(
					reader.GetNotNullUInt32("DoubleTapTemplatePresetInfoID"),
					TemplatePresetInfo.Fetch);
			}

			// LedLogic must be non-null. Calling .Value on an empty nullable throws
			// InvalidOperationException, so CreateNew fails before anything is cached. The cast
			// does not check the number, so a value with no matching member passes through
			// unchanged.
			this.ledLogic = (LedLogicType)reader.GetUInt32("LedLogic").Value;
			this.useReverseLedLogic = reader.GetBool("UseReverseLedLogic");
			this.allowDoubleTap = reader.GetBool("AllowDoubleTap");
            // HeldButtonAction has the same rule as LedLogic: a null column throws, and the number
            // is cast without checking.
            this.heldButtonAction = (HeldButtonActionType)reader.GetUInt32("HeldButtonAction").Value;
            this.stopQedShadeIfMoving = reader.GetBool("StopQedShadeIfMoving");

            // No description column is read for this model, so its description key is always zero.
            this.DescriptionStringKey = 0;
		}

		#endregion Methods
	}
}

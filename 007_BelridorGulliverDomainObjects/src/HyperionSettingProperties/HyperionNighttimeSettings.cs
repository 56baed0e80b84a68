/*
 * Holds one area's nighttime shade schedule: start and end times, their offsets, and the
 * end-of-day shade behaviour. Each area either keeps its own copy or views the project-wide values
 * live. HyperionNighttimeSettings is the value holder. The container keeps a replaceable Global or
 * Local state and passes every read, write and save to it. Setting
 * UseDefaultHyperionNighttimeSettings swaps that state. Loading creates a Local state only when
 * all five schedule columns hold values; otherwise the area follows the first domain's settings. A
 * Global state saves nothing, so a missing row reloads as Global.
 */
using System;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.DomainObjects.HyperionSettingProperties
{
	public interface IHyperionNighttimeSettings : IHyperionSettingsProperties, IHyperionNighttimeSettingProperties
	{

	}

	public class HyperionNighttimeSettings : IHyperionNighttimeSettings
	{

		private ushort? hyperionStartTimeOfDay;

		private ushort? hyperionEndTimeOfDay;

		private short? offsetStartTimeOfDay;

		private short? offsetEndTimeOfDay;

		private HyperionEndBehaviourEnum? hyperionEndBehaviour;

		#region Constructors

		/// <summary>
		/// Enum.Parse matches the configured text against the enum's member names, or reads it as a
		/// numeric string, and throws ArgumentException when nothing matches; the value is parsed
		/// again on every read.
		/// </summary>
		public static HyperionEndBehaviourEnum DefaultHyperionEndBehaviour => (HyperionEndBehaviourEnum)Enum.Parse(typeof(HyperionEndBehaviourEnum), HyperionDefaultsConfiguration.Instance.EndOfDayShadePosition.ToString());

		/// <summary>
		/// Offsets start at zero; the start time, end time and end behaviour come from the defaults
		/// configuration.
		/// </summary>
		internal HyperionNighttimeSettings() : this(HyperionDefaultsConfiguration.Instance.HyperionStartOfDay, HyperionDefaultsConfiguration.Instance.HyperionEndOfDay, 0, 0, DefaultHyperionEndBehaviour) { }

		/// <summary>
		/// Copies all five values so edits never reach the source; .Value throws
		/// InvalidOperationException if any source property is null.
		/// </summary>
		internal HyperionNighttimeSettings(IHyperionNighttimeSettings settings) : this(settings.HyperionStartTimeOfDay.Value, settings.HyperionEndTimeOfDay.Value, settings.OffsetStartTimeOfDay.Value, settings.OffsetEndTimeOfDay.Value, settings.HyperionEndBehaviour.Value) { }

		private HyperionNighttimeSettings(ushort hyperionStartTimeOfDay, ushort hyperionEndTimeOfDay, short offsetStartTimeOfDay, short offsetEndTimeOfDay, HyperionEndBehaviourEnum hyperionEndBehaviour)
		{
			this.hyperionStartTimeOfDay = hyperionStartTimeOfDay;
			this.hyperionEndTimeOfDay = hyperionEndTimeOfDay;
			this.offsetStartTimeOfDay = offsetStartTimeOfDay;
			this.offsetEndTimeOfDay = offsetEndTimeOfDay;
			this.hyperionEndBehaviour = hyperionEndBehaviour;
		}
		#endregion

		#region Properties

		public ushort? HyperionStartTimeOfDay
		{
			get { return hyperionStartTimeOfDay; }
			set { if (hyperionStartTimeOfDay != value) { hyperionStartTimeOfDay = value; } }
		}

		public ushort? HyperionEndTimeOfDay
		{
			get { return hyperionEndTimeOfDay; }
			set { if (hyperionEndTimeOfDay != value) { hyperionEndTimeOfDay = value; } }
		}

		public short? OffsetStartTimeOfDay
		{
			get { return offsetStartTimeOfDay; }
			set { if (offsetStartTimeOfDay != value) { offsetStartTimeOfDay = value; } }
		}

		public short? OffsetEndTimeOfDay
		{
			get { return offsetEndTimeOfDay; }
			set { if (offsetEndTimeOfDay != value) { offsetEndTimeOfDay = value; } }
		}

		public HyperionEndBehaviourEnum? HyperionEndBehaviour
		{
			get { return hyperionEndBehaviour; }
			set { if (hyperionEndBehaviour != value) { hyperionEndBehaviour = value; } }
		}

		public HyperionSettingsType SettingsType { get { return HyperionSettingsType.NightTimeSettings; } }

		#endregion

		#region Methodss

		internal static HyperionNighttimeSettings CreateFrom(IBelridorDataReader reader)
		{
			ushort? hyperionStartTimeOfDay = reader.GetUInt16("HyperionStartTimeOfDay");
			ushort? hyperionEndTimeOfDay = reader.GetUInt16("HyperionEndTimeOfDay");
			short? offsetStartTimeOfDay = reader.GetInt16("OffsetStartTimeOfDay");
			short? offsetEndTimeOfDay = reader.GetInt16("OffsetEndTimeOfDay");
			byte? hyperionEndBehaviour = reader.GetNullableByte("HyperionEndBehaviour");
			// All five columns must hold values; for example, a null OffsetEndTimeOfDay alone
			// makes the whole row count as absent, and the area loads as following the defaults.
			if (hyperionStartTimeOfDay != null && hyperionEndTimeOfDay != null && offsetStartTimeOfDay != null && offsetEndTimeOfDay != null && hyperionEndBehaviour != null)
			{
				// The byte-to-enum cast does not check that the stored byte names a defined
				// member.
				return new HyperionNighttimeSettings((ushort)hyperionStartTimeOfDay.Value, (ushort)hyperionEndTimeOfDay.Value, (short)offsetStartTimeOfDay.Value, (short)offsetEndTimeOfDay.Value, (HyperionEndBehaviourEnum)hyperionEndBehaviour.Value);

			}
			return null;
		}

		public void WriteProperties(IWriter writer)
		{
			// Writes the settings type as a byte tag ahead of the schedule values.
			writer.Write("HyperionScheduleType", (byte)SettingsType);
			writer.Write("HyperionStartTimeOfDay", HyperionStartTimeOfDay);
			writer.Write("HyperionEndTimeOfDay", HyperionEndTimeOfDay);
			writer.Write("OffsetStartTimeOfDay", OffsetStartTimeOfDay);
			writer.Write("OffsetEndTimeOfDay", OffsetEndTimeOfDay);
			// .Value throws InvalidOperationException when the end behaviour is null.
			writer.Write("HyperionEndBehaviour", (byte)HyperionEndBehaviour.Value);
			// The sheer and blackout positions are derived from the end behaviour on every save
			// and are not read back by CreateFrom, so the end behaviour is their only source.
			writer.Write("NightTimeSheerPosition", HyperionEndBehaviour.Value.GetNightTimeSheerPosition());
			writer.Write("NightTimeBlackoutPosition", HyperionEndBehaviour.Value.GetNightTimeBlackoutPosition());
		}

		#endregion
	}
		
	public class HyperionNighttimeSettingsContainer : HyperionNighttimeSettingsState
	{
		#region Private Data Members

		private IHyperionNighttimeSettingsState state;

		#endregion

		#region Constructors

		/// <summary>
		/// A new area starts out following the project defaults.
		/// </summary>
		internal HyperionNighttimeSettingsContainer() : this(new HyperionNighttimeSettingsGlobal()) { }

		private HyperionNighttimeSettingsContainer(IHyperionNighttimeSettingsState state)
		{
			this.state = state;
		}

		#endregion

		#region Methods

		internal static HyperionNighttimeSettingsContainer CreateFrom(IBelridorDataReader reader)
		{
			// Returns null when any column is null, and that null selects the Global state here.
			IHyperionNighttimeSettingsState state = HyperionNighttimeSettingsLocal.CreateFrom(reader);
			if (state == null)
			{
				state = new HyperionNighttimeSettingsGlobal();
			}
			return new HyperionNighttimeSettingsContainer(state);
		}

		public override Boolean UseDefaultHyperionNighttimeSettings
		{
			get { return state.UseDefaultHyperionNighttimeSettings; }
			// Does nothing when the flag already matches, so the state is never asked to switch to
			// its own mode, which would throw in the base class.
			set { if (UseDefaultHyperionNighttimeSettings != value) { if (value) { ChangeToGlobal(); } else { ChangeToLocal(); } } }
		}

		public override ushort? HyperionStartTimeOfDay
		{
			get { return state.HyperionStartTimeOfDay; }
			// Global states don't override the setters, so writing any schedule value in Global
			// mode throws NotImplementedException until the area is switched to local.
			set { state.HyperionStartTimeOfDay = value; }
		}

		public override ushort? HyperionEndTimeOfDay
		{
			get { return state.HyperionEndTimeOfDay; }
			set { state.HyperionEndTimeOfDay = value; }
		}

		public override short? OffsetStartTimeOfDay
		{
			get { return state.OffsetStartTimeOfDay; }
			set { state.OffsetStartTimeOfDay = value; }
		}

		public override short? OffsetEndTimeOfDay
		{
			get { return state.OffsetEndTimeOfDay; }
			set { state.OffsetEndTimeOfDay = value; }
		}

		public override HyperionEndBehaviourEnum? HyperionEndBehaviour
		{
			get { return state.HyperionEndBehaviour; }
			set { state.HyperionEndBehaviour = value; }
		}

		public override IHyperionNighttimeSettingsState ChangeToGlobal()
		{
			// Replaces the state and discards local values; switching back to local later copies
			// the project values current at that moment.
			state = state.ChangeToGlobal();
			return state;
		}

		public override IHyperionNighttimeSettingsState ChangeToLocal()
		{
			state = state.ChangeToLocal();
			return state;
		}

		public override void WriteProperties(IWriter writer)
		{
			state.WriteProperties(writer);
		}

		#endregion
	}

	class HyperionNighttimeSettingsGlobal : HyperionNighttimeSettingsState
	{
		protected override IHyperionNighttimeSettings Settings
		{
			// Read on every access, so a Global area always shows the current values of the first
			// domain's nighttime settings.
			get { return Project.Fetch().GetDomains()[0].HyperionInfo.HyperionSettings.NighttimeSettings; }
		}

		public override Boolean UseDefaultHyperionNighttimeSettings { get { return true; } }

		/// <summary>
		/// Takes a copy of the current project values as the new local schedule.
		/// </summary>
		public override IHyperionNighttimeSettingsState ChangeToLocal()
		{
			return new HyperionNighttimeSettingsLocal(Settings);
		}
	}

	class HyperionNighttimeSettingsLocal : HyperionNighttimeSettingsState
	{
		#region Constructors

		private IHyperionNighttimeSettings settings;

		internal HyperionNighttimeSettingsLocal()
		{
			// Starts from the defaults configuration rather than from the project's stored values.
			settings = new HyperionNighttimeSettings();
		}

		internal HyperionNighttimeSettingsLocal(IHyperionNighttimeSettings settings)
		{
			// Copies again, so a Local state never shares its settings object with the project
			// settings or with the object the reader produced.
			this.settings = new HyperionNighttimeSettings(settings);
		}

		internal static HyperionNighttimeSettingsLocal CreateFrom(IBelridorDataReader reader)
		{
			IHyperionNighttimeSettings settings = HyperionNighttimeSettings.CreateFrom(reader);
			if (settings != null)
			{
				return new HyperionNighttimeSettingsLocal(settings);
			}
			return null;
		}

		#endregion

		protected override IHyperionNighttimeSettings Settings { get { return settings; } }

		public override Boolean UseDefaultHyperionNighttimeSettings { get { return false; } }

		public override ushort? HyperionStartTimeOfDay
		{ set { Settings.HyperionStartTimeOfDay = value; } }

		public override ushort? HyperionEndTimeOfDay
		{ set { Settings.HyperionEndTimeOfDay = value; } }

		public override short? OffsetStartTimeOfDay
		{ set { Settings.OffsetStartTimeOfDay = value; } }

		public override short? OffsetEndTimeOfDay
		{ set { Settings.OffsetEndTimeOfDay = value; } }

		public override HyperionEndBehaviourEnum? HyperionEndBehaviour
		{ set { Settings.HyperionEndBehaviour = value; } }

		/// <summary>
		/// Drops the local copy; the new Global state reads the project values afresh.
		/// </summary>
		public override IHyperionNighttimeSettingsState ChangeToGlobal()
		{ return new HyperionNighttimeSettingsGlobal(); }

		/// <summary>
		/// Writes the hyperion settings
		/// </summary>
		/// <param name="writer"></param>
		public override void WriteProperties(IWriter writer)
		{
			Settings.WriteProperties(writer);
		}

	}
}

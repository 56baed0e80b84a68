/*
 * Defines the contract for an area's nighttime schedule state, which joins the schedule values
 * with the UseDefault flag and the two mode-switch methods. It also provides the base class for
 * the Global, Local and container variants. In the base class, every setter, the flag and both
 * switch methods throw NotImplementedException unless a subclass overrides them, and
 * WriteProperties writes nothing. Every getter reads through Settings, so a subclass gets working
 * reads just by overriding Settings, and it must override each setter it wants to allow.
 */
using System;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.DomainObjects.HyperionSettingProperties
{
	public interface IAreaHyperionNighttimeSettings : IHyperionSettingsProperties, IAreaHyperionNighttimeSettingProperties, IHyperionNighttimeSettingProperties
	{

	}

	public class HyperionNighttimeSettingsState : IHyperionNighttimeSettingsState
	{
		public virtual Boolean UseDefaultHyperionNighttimeSettings { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }

		protected virtual IHyperionNighttimeSettings Settings { get { throw new NotImplementedException(); } }

		public virtual ushort? HyperionStartTimeOfDay
		{ get { return Settings.HyperionStartTimeOfDay; } set { throw new NotImplementedException(); } }

		public virtual ushort? HyperionEndTimeOfDay
		{ get { return Settings.HyperionEndTimeOfDay; } set { throw new NotImplementedException(); } }

		public virtual short? OffsetStartTimeOfDay
		{ get { return Settings.OffsetStartTimeOfDay; } set { throw new NotImplementedException(); } }

		public virtual short? OffsetEndTimeOfDay
		{ get { return Settings.OffsetEndTimeOfDay; } set { throw new NotImplementedException(); } }

		public virtual HyperionEndBehaviourEnum? HyperionEndBehaviour
		{ get { return Settings.HyperionEndBehaviour; } set { throw new NotImplementedException(); } }

		/// <summary>
		/// Reads through Settings, so it works only in a subclass that overrides Settings.
		/// </summary>
		public HyperionSettingsType SettingsType { get { return Settings.SettingsType; } }

		public virtual IHyperionNighttimeSettingsState ChangeToGlobal()
		{ throw new NotImplementedException(); }

		public virtual IHyperionNighttimeSettingsState ChangeToLocal()
		{ throw new NotImplementedException(); }

		public virtual void WriteProperties(Belridor.Gulliver.Infrastructure.DomainObjectFramework.IWriter writer)
		{
		}
	}
}

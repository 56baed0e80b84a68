/*
 * Gathers smart lamps into a new DishwasherZone in the target area. Any lamp not already under the
 * area is moved there with MoveSmartLamp, and each lamp's Emitter is assigned to the new zone.
 * UndoDo throws a BelridorException with the OperationNotSupported message.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure;
using System;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.Commands
{
	public class MoveSmartLampsCommand : CommandBase
	{
		private readonly Area parentArea;
		internal IEnumerable<SmartLamp> SmartLamps { get; private set; }

		public MoveSmartLampsCommand(Area area, IEnumerable<SmartLamp> smartLamps)
			: base(area)
		{
			SmartLamps = smartLamps;
			parentArea = area;
		}

		#region CommandBase implementation.
		protected override void ExecuteDo()
		{

			// Created before the loop, so an empty lamp collection still leaves an empty zone in
			// the area.
			Zone notOnZone = parentArea.AddNewZone(ObjectType.DishwasherZone, String.Empty);
			//Modified for Bug # 168163.
			foreach (SmartLamp smartLamp in SmartLamps)
			{
				if (!smartLamp.BelridorParent.Equals(parentArea))
				{
					parentArea.MoveSmartLamp(smartLamp);
				}

				// Assigned for every lamp, whether it was moved or was already in the area.
				notOnZone.AssignItemInternal(smartLamp.Emitter);
			}
		}

		protected override void UndoDo()
		{
			throw new BelridorException(I18NConst.OperationNotSupported);
		}

		protected override string GetName()
		{
			return this.GetType().Name;
		}

		public override object[] CommandParameters
		{
			get
			{
				return new object[] { this.Target, this.SmartLamps };
			}
		}
		#endregion
	}
}

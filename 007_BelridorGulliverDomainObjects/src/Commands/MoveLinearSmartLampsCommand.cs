/*
 * Gathers linear smart lamps into a new DishwasherZone in the target area. Any lamp not already
 * under the area is moved there first, and each lamp's CompositeEmitter is then assigned to the
 * new zone. UndoDo throws a BelridorException with the OperationNotSupported message.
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
	public class MoveLinearSmartLampsCommand : CommandBase
	{
		private readonly Area parentArea;
		/// <summary>
		/// Stored as given and enumerated only when the command executes.
		/// </summary>
		internal IEnumerable<LinearSmartLamp> LinearSmartLamps { get; private set; }

		public MoveLinearSmartLampsCommand(Area area, IEnumerable<LinearSmartLamp> linearSmartLamps)
			: base(area)
		{
			LinearSmartLamps = linearSmartLamps;
			parentArea = area;
		}
		#region CommandBase implementation.
		protected override void ExecuteDo()
		{
			// Created before the loop, so an empty lamp collection still adds an empty zone to the
			// area.
			Zone notOnZone = parentArea.AddNewZone(ObjectType.DishwasherZone, String.Empty);
			//Modified for Bug # 168163.
			foreach (LinearSmartLamp linearSmartLamp in LinearSmartLamps)
			{
				if (!linearSmartLamp.BelridorParent.Equals(parentArea))
				{
					parentArea.MoveLinearSmartLampInternal(linearSmartLamp);
				}
				// Runs for every lamp, including those that were already in the area.
				notOnZone.AssignItemInternal(linearSmartLamp.CompositeEmitter);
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
				return new object[] { this.Target, this.LinearSmartLamps };
			}
		}
		#endregion
	}
}

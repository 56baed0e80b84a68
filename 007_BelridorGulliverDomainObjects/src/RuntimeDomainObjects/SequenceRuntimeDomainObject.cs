/*
 * Exposes a running sequence's state and current step as two monitorable runtime properties. The
 * server writes them through Update, and GetPropertyName maps their numbers back to names. Both
 * values are filled only by incoming updates; the constructor sets no starting value.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;

namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;

public class SequenceRuntimeDomainObject : RuntimeDomainObjectBase
{
	private MonitorableRuntimeProperty<SequenceState> sequenceState;

	private MonitorableRuntimeProperty<uint> sequenceStep;

	/// <summary>
	/// Used only to build the assertion message in the constructor.
	/// </summary>
	private IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();

	[MonitorableRuntimeProperty("SequenceState", true, true, RuntimePropertyNumberEnum.SequenceState)]
	public SequenceState SequenceState => sequenceState.PropertyValue;

	[MonitorableRuntimeProperty("SequenceStep", true, true, RuntimePropertyNumberEnum.SequenceStep)]
	public uint SequenceStep => sequenceStep.PropertyValue;

	internal SequenceRuntimeDomainObject(Sequence domainObject)
		: base(domainObject)
	{
		Trace.Assert(domainObject != null, stringManager.GetString((I18NStringKey)8815, new object[1] { "Sequence" }));
		sequenceState = new MonitorableRuntimeProperty<SequenceState>("SequenceState", RuntimePropertyNumberEnum.SequenceState, this);
		sequenceStep = new MonitorableRuntimeProperty<uint>("SequenceStep", RuntimePropertyNumberEnum.SequenceStep, this);
	}

	/// <summary>
	/// Non-runtime updates fall through without effect. Unknown runtime numbers throw
	/// InvalidOperationException.
	/// </summary>
	public override void Update(MonitorValue value)
	{
		if (value.MonitorIdentifier.IsRuntimeProperty)
		{
			switch ((RuntimePropertyNumberEnum)((WildcardMonitorIdentifier)value.MonitorIdentifier).PropertyNumber)
			{
			case RuntimePropertyNumberEnum.SequenceState:
				sequenceState.UpdateValueByServer((SequenceState)value.ParameterValue);
				break;
			case RuntimePropertyNumberEnum.SequenceStep:
				// An unboxing cast: the parameter must be boxed exactly as uint. A boxed int, for
				// example, throws InvalidCastException.
				sequenceStep.UpdateValueByServer((uint)value.ParameterValue);
				break;
			default:
				throw new InvalidOperationException();
			}
		}
	}

	/// <summary>
	/// Accepts only the two runtime numbers that Update handles. Any configuration property throws.
	/// </summary>
	protected override string GetPropertyName(ushort propertyNumber, bool isRuntimeProperty)
	{
		if (isRuntimeProperty)
		{
			return (RuntimePropertyNumberEnum)propertyNumber switch
			{
				RuntimePropertyNumberEnum.SequenceState => sequenceState.PropertyName, 
				RuntimePropertyNumberEnum.SequenceStep => sequenceStep.PropertyName, 
				_ => throw new InvalidOperationException(), 
			};
		}
		throw new InvalidOperationException();
	}
}

/*
 * Wraps an emitter so runtime code can send it a go-to-level command, with optional colour and
 * warm-dim settings. The object holds no monitored state, so Update and GetPropertyName always
 * throw. GoToLoadState converts the requested level into a processor level, builds a data transfer
 * command for the underlying domain object and runs it straight away. Each call is independent, so
 * calls can come in any order.
 */
using System;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DeviceCommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;

/// <summary>
/// Encapsulates an EmitterRuntimeDomainObject in RuntimeDomainObject form
/// to simplify access from other runtime domain object types.
/// </summary>
public class EmitterRuntimeDomainObject : RuntimeDomainObjectBase, IGotoLoadRuntimeDomainObject
{
	#region Construction

	/// <summary>
	/// Initializes a new instance of the <see cref="EmitterRuntimeDomainObject"/> class.
	/// </summary>
	/// <param name="domainObject">
	/// The underlying Emitter domain object.
	/// </param>
	internal EmitterRuntimeDomainObject(Emitter domainObject)
		: base(domainObject)
	{
	}
	#endregion Construction

	#region Methods

	/// <summary>
	/// There is no state cached in this object that could possibly change.
	/// </summary>
	/// <param name="value">
	/// The MonitorValue received from the server.
	/// </param>
	public override void Update(MonitorValue value)
	{
		// This always throws, so monitor values must never be routed to an emitter object.
		throw new InvalidOperationException();
	}

	/// <summary>
	/// Emitters do not expose property numbers on the runtime side.
	/// </summary>
	/// <param name="propertyNumber">
	/// The requested property number.
	/// </param>
	/// <param name="isRuntimeProperty">
	/// True if the property requested is a runtime property (not used).
	/// </param>
	/// <returns>
	/// This method never returns.
	/// </returns>
	protected override string GetPropertyName(ushort propertyNumber, bool isRuntimeProperty)
	{
		// This throws for every property number, and the number is put into the exception so the
		// failing request can be identified.
		throw new BelridorException(
			I18NStringKey.GetPropertyNameNotImplemented,
			propertyNumber.ToString());
	}

	/// <summary>
	/// Performs a load-state DTC against this emitter.
	/// </summary>
	/// <param name="level">
	/// The load level, or null.
	/// </param>
	/// <param name="fadeTime">
	/// The fade time.
	/// </param>
	/// <param name="delay">
	/// The delay time.
	/// </param>
	/// <param name="chromaticityX">
	/// X chromaticity, or null.
	/// </param>
	/// <param name="chromaticityY">
	/// Y chromaticity, or null.
	/// </param>
	/// <param name="vibrancy">
	/// Vibrancy, or null.
	/// </param>
	/// <param name="warmDimCurveId">
	/// Warm dim curve id, or null.
	/// </param>
	/// <param name="cct">
	/// CCT, or null.
	/// </param>
	public void GoToLoadState(
		Nullable<ushort> level,
		ushort fadeTime,
		ushort delay,
		Nullable<double> chromaticityX,
		Nullable<double> chromaticityY,
		Nullable<byte> vibrancy,
		Nullable<int> warmDimCurveId,
		Nullable<ushort> cct)
	{
		// A null level skips conversion and is passed on as null. Otherwise
		// Utilities.CalculateProcessorLevel turns the given level into the processor's level.
		Nullable<ushort> processorLevel = level == null
			? null
			: Utilities.CalculateProcessorLevel(level.Value);

		// The as cast gives null if the domain object is not a ProjectDomainObjectBase, and that
		// null is passed to the command factory unchanged.
		ProjectDomainObjectBase project = DomainObject as ProjectDomainObjectBase;
		// Fade, delay, colour and warm-dim values go through unchanged. Only the level is
		// converted, and the command is aimed at the master processor.
		IDataTransferCommand dtc = DataTransferCommand.CreateGoToLoadStateCommand(
			project,
			processorLevel,
			fadeTime,
			delay,
			chromaticityX,
			chromaticityY,
			vibrancy,
			warmDimCurveId,
			cct,
			DeviceCommandTargetType.Processor);
		// The command runs inside this call. Nothing is returned, and any exception from Execute
		// reaches the caller.
		dtc.Execute();
	}
	#endregion Methods
}

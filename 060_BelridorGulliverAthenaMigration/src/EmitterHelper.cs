/*
 * Drops an emitter during migration and logs it under its display name. Afterwards each fixture
 * associated with it goes to the fixture helper's delete-if-unused routine. Cancellation or an
 * already deleted emitter makes the call do nothing.
 */
using System;
using System.Threading;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.AthenaMigration
{
	internal static class EmitterHelper
	{
		internal static void Delete(Emitter emitter, Action<Exception> ExceptionHandler, Action<IAthenaMigrationLogItem> MessageLogger, CancellationToken cancellationToken, ActionReasonType reasonType, ToolboxPlatformTypes toolboxPlatformTypes = ToolboxPlatformTypes.None)
		{
			if (cancellationToken.IsCancellationRequested || emitter.IsDeleted)
			{
				return;
			}
			try
			{
				// Associated fixtures are fetched before the emitter is deleted.
				System.Collections.Generic.IEnumerable<Fixture> associatedFixtures = emitter.GetAssociatedFixtures();
				AthenaMigrationLogItem athenaMigrationLogItem = new AthenaMigrationLogItem(emitter.ObjectType, emitter.DisplayName, ActionType.Drop, reasonType, toolboxPlatformTypes);
				emitter.Delete();
				if (MessageLogger != null)
				{
					MessageLogger(athenaMigrationLogItem);
				}
				associatedFixtures.ForEach(delegate(Fixture fix)
				{
					// Fixtures are logged with reason AssignedLoadsGotDeleted whatever reason the
					// emitter had. The platform type is passed on unchanged.
					FixtureHelper.DeleteFixtureIfUnused(fix, ExceptionHandler, MessageLogger, cancellationToken, ActionReasonType.AssignedLoadsGotDeleted, toolboxPlatformTypes);
				});
			}
			catch (Exception obj)
			{
				// With a handler the exception is consumed. Without one it is rethrown.
				if (ExceptionHandler != null)
				{
					ExceptionHandler(obj);
					return;
				}
				throw;
			}
		}
	}
}

/*
 * Remedy that accepts a rejected property value by leaving the object as it is. It changes
 * nothing, and on success it logs the discarded value and offers a localized message naming the
 * property and the object's path.
 */
using System;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.SystemSync.StagedObjectsHelpers;
using Microsoft.Extensions.Logging;

namespace Belridor.PCDesigner.SystemSync.ObjectSyncCommon.Recovery;

[BelridorLogging]
public sealed class LeaveAsPreviousValue<O, T> : Belridor.PCDesigner.SystemSyncCommon.Remedy
    where O : ProjectDomainObjectBase
{
    /// <summary>
    /// The error is kept only to read the property name, the object and the rejected value for the
    /// messages and the log.
    /// </summary>
    private SetPropertyError<O, T> m_SetPropertyError;

    public LeaveAsPreviousValue(SetPropertyError<O, T> Error)
    {
        m_SetPropertyError = Error;
    }

    protected override string ActionTakenMessageOnSuccess =>
        SyncUtilities.StringManagerReader.GetString(I18NStringKey.SetPropertyIgnoredMessage,
            m_SetPropertyError.PropertyName,
            m_SetPropertyError.ProblemDomainObject.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator
        );

    /// <summary>
    /// An empty string, because this remedy gives the user no action to take on failure.
    /// </summary>
    protected override string UserActionMessageOnFailure => string.Empty;

    protected override void OnRemedySuccess()
    {
        // Logs the value that was not applied, so the rejected input can still be traced after the
        // old value is kept.
        Log.LogInformation(
            "Left the previous value for Object {ObjectId}, Property Name: {PropertyName}, New Property Value: {NewPropertyValue}",
            m_SetPropertyError.ProblemDomainObject.Id, m_SetPropertyError.PropertyName,
            m_SetPropertyError.NewPropertyValue);
    }

    protected override void OnRemedyFailure(Exception ex)
    {
        //There is nothing to do in case of failure
    }

    protected override void TryRemedy()
    {
        //This is a cache version of project and the object we want to sync is already there with old values, so nothing to do for this remedy.
    }

    private static ILogger<LeaveAsPreviousValue<O, T>> Log => BelridorLogging<LeaveAsPreviousValue<O, T>>.Log;
}

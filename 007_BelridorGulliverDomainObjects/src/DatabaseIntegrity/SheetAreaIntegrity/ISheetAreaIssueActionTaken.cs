namespace Belridor.Gulliver.DomainObjects.DatabaseIntegrity.SheetAreaIntegrity
{
    /// <summary>
    /// This interface is used to provide the required information of the action taken for the Sheetarea Integrity Issue.
    /// </summary>
    internal interface ISheetAreaIssueActionTaken
    {
        /// <summary>
        /// Gets the id of the Graphical Floor Plan where the issue present. Default value of 0 represents the value unavailable.
        /// </summary>
        uint ProblemGraphicalFloorplanId { get; }

        /// <summary>
        /// Gets the name of the Graphical Floor plan where the issue present. Default value null represents value unavailable.
        /// </summary>
        string ProblemGraphicalFloorplanName { get; }

        /// <summary>
        /// Gets the issue Log Message. Default empty string represents the message is empty. 
        /// </summary>
        string LogMessage { get; }

        /// <summary>
        /// Gets the user notification message displayed at the end of database integrity check. Default value empty string represents the message is empty.
        /// </summary>
        string UserNotificationMessage { get; }

    }
}

using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Common.GroupProgramming
{
    /// <summary>
    /// Provides functionality for parsing project file and getting group programming settings.
    /// </summary>
    internal interface IGroupProgrammer
    {
        /// <summary>
        /// Parsing the project file and make group programming settings to every assignable object.
        /// </summary>
        void AddGroupProgramming();

        /// <summary>
        /// Reads the group programming settings for specific assignable object.
        /// </summary>
        /// <param name="assignableObjectModelView">An assignable object devicemodelview/link.</param>
        void AddGroupProgramming(AssignableObjectModelViewBase assignableObjectModelView);

        /// <summary>
        /// Removing the project's groups for entire area.
        /// </summary>
        void RemoveGroupProgramming();

        /// <summary>
        /// Removing the project's group for specific assignable object.
        /// </summary>
        /// <param name="assignableObjectModelView">An assignable object devicemodelview/link.</param>
        void RemoveGroupProgramming(AssignableObjectModelViewBase assignableObjectModelView);
    }
}

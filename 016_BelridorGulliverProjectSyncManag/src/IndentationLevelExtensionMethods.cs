/*
 * Gives the indentation level after a given one: Level1 moves up two enum values, and every other
 * level moves up three.
 */
namespace Belridor.Gulliver.ProjectSyncManager
{    
    internal static class IndentationLevelExtensionMethods  
    {       
        public static IndentationLevel GetNextLevel(this IndentationLevel level)
        {
            if (level == IndentationLevel.Level1)
            {
                level += 2;

            }
            else
            {
                level += 3;
            }
            return level;
        }
    }
}

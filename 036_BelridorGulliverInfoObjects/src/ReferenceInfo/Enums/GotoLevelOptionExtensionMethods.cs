/*
 * Edits GoToLevelOption flag values, where emergency, restore and lock options each form a group
 * covered by a mask. UpdateValue first clears the group that the new option belongs to, then sets
 * the option, so one value holds at most the newest choice from each group. The other methods read
 * restore and lock state out of a combined value.
 */
using System;
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo.Enums
{
    public static class GotoLevelOptionExtensionMethods
    {
        /// <summary>
        /// This is the processor value returned whenever LocalLock is set, before any shifting.
        /// </summary>
        private const long LocalLockLevelForProcessor = 0x03;
        static private GoToLevelOption GetMask(GoToLevelOption valueToUpdate)
        {
            // Values outside the three groups map to Unaffected.
            var mask = GoToLevelOption.Unaffected;

            switch (valueToUpdate)
            {
                case GoToLevelOption.EmergencyState:
                case GoToLevelOption.EmergencyStateMask:
                    mask = GoToLevelOption.EmergencyStateMask;
                    break;
                case GoToLevelOption.RestoreActivateSave:
                case GoToLevelOption.RestoreSave:
                case GoToLevelOption.Restore:
                case GoToLevelOption.RestoreMask:
                    mask = GoToLevelOption.RestoreMask;
                    break;
                case GoToLevelOption.LockMask:
                case GoToLevelOption.UnLock:
                case GoToLevelOption.Lock:
                case GoToLevelOption.LocalLock:
                    mask = GoToLevelOption.LockMask;
                    break;
            }
            return mask;
        }

        static public GoToLevelOption UpdateValue(this GoToLevelOption currentValue, GoToLevelOption valueToUpdate)
        {
            // For example, updating a value that holds UnLock with Lock clears the whole lock
            // group first, so UnLock does not stay set next to Lock.
            currentValue &= ~GetMask(valueToUpdate);
            switch (valueToUpdate)
            {
                // Passing a group mask itself only clears that group and sets nothing.
                case GoToLevelOption.LockMask:
                    break;
                case GoToLevelOption.RestoreMask:
                    break;
                case GoToLevelOption.EmergencyStateMask:
                    break;
                default: //Any other value in Gotolevel option will bw considered as valueToUpdate
                    currentValue |= valueToUpdate;
                    break;
            }
            return currentValue;
        }

        public static bool IsRestoreLevelValue(this GoToLevelOption value)
        {
            // All Restore bits must be set, and the lock-mask bits must not all be set.
            return (value & GoToLevelOption.Restore) == GoToLevelOption.Restore && (value & GoToLevelOption.LockMask) != GoToLevelOption.LockMask;
        }

        public static long GetLockStateForProcessor(this GoToLevelOption levelOptions)
        {
            // LocalLock is checked first, so it always yields the fixed processor value and is
            // never shifted.
            if (levelOptions.HasFlag(GoToLevelOption.LocalLock))
            {
                return LocalLockLevelForProcessor;
            }
            //since prior processor code need the value to be shofted by 4 bits
            return (Int64)(levelOptions & GoToLevelOption.LockMask) >> 4;
        }
    }
}

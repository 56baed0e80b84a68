/*
 * Sets or clears bits of an OccupancyFlags value through Set, which is the only public entry
 * point. The result is returned as a new value, and the caller's variable changes only if the
 * caller stores that result.
 */
namespace Belridor.Gulliver.DomainObjects
{
  public static class OccupancyFlagsExtension
  {
    /// <summary>
    /// Helper for adding OccupancyFlags values.
    /// </summary>
    /// <param name="currentValue">The current value</param>
    /// <param name="value">The OccupancyFlags value to add</param>
    /// <returns>OccupancyFlags</returns>
    private static OccupancyFlags Add(this OccupancyFlags currentValue, OccupancyFlags value)
    {
      // Bitwise OR, so adding a flag that is already set leaves the value unchanged.
      currentValue |= value;
      return currentValue;
    }

    /// <summary>
    /// Helper for removing OccupancyFlags values.
    /// </summary>
    /// <param name="currentValue">The current value</param>
    /// <param name="value">The OccupancyFlags value to remove</param>
    /// <returns>OccupancyFlags</returns>
    private static OccupancyFlags Remove(this OccupancyFlags currentValue, OccupancyFlags value)
    {
      // Clears the bits of value and keeps the rest. For example, a value holding flags A and B
      // becomes A when B is removed, and removing a flag that is not set changes nothing.
      currentValue &= ~value;
      return currentValue;
    }

    /// <summary>
    /// Helper for setting and unsettings OccupancyFlags values.
    /// </summary>
    /// <param name="currentValue">The current value</param>
    /// <param name="value">The OccupancyFlags value to set or remove</param>
    /// <param name="set">True to add the value and false to remove the value</param>
    /// <returns>OccupancyFlags</returns>
    public static OccupancyFlags Set(this OccupancyFlags currentValue, OccupancyFlags value, bool set)
    {
      // True goes to Add and false to Remove. The value may combine several flags, and all of them
      // are set or cleared at once.
      if (set)
      {
        return currentValue.Add(value);
      }
      else
      {
        return currentValue.Remove(value);
      }
    }
  }
}

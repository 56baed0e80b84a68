/*
 * Generic minimum/maximum pair for comparable value types. Its setters reject any value that would
 * leave Minimum not strictly below Maximum, and each bound is kept as a nullable so an unset bound
 * skips the check.
 */
using System;

namespace Belridor.Services.Protocol.ProtocolDataContract.RangeRepresentation
{
  public class Range<T> where T : struct, IComparable<T>
  {
    public Range()
    {
    }

    /// <summary>
    /// Maximum comes first in the argument list. It is set while Minimum is still unset, so only
    /// the Minimum assignment is checked: Range(10, 3) succeeds, while Range(3, 10) and Range(5, 5)
    /// throw.
    /// </summary>
    public Range(T maximum, T minimum)
    {
      this.Maximum = maximum;
      this.Minimum = minimum;
    }

    public bool HasData
    {
      get { return this.minimum.HasValue || this.maximum.HasValue; }
    }

    /// <summary>
    /// Reading a bound that was never set throws from Nullable.Value; HasData tells whether at
    /// least one bound is set.
    /// </summary>
    public T Maximum
    {
      get { return this.maximum.Value; }
      set
      {
        Range<T>.Validate(this.minimum, value);
        this.maximum = value;
      }
    }

    public T Minimum 
    {
      get { return this.minimum.Value; }
      set
      {
        Range<T>.Validate(value, this.maximum);
        this.minimum = value;
      }
    }

    /// <summary>
    /// Equal bounds also fail: with minimum 4, setting maximum 4 makes CompareTo return 0 and
    /// throws. The field keeps its old value because this check runs before the assignment.
    /// </summary>
    private static void Validate(T? minimum, T? maximum)
    {
      if (maximum.HasValue && minimum.HasValue)
      {
        if (minimum.Value.CompareTo(maximum.Value) >= 0)
        {
          throw new ArgumentOutOfRangeException("The Minimum must be smaller than Maximum of a Range.");
        }
      }
    }

    private T? maximum;
    private T? minimum;
  }
}

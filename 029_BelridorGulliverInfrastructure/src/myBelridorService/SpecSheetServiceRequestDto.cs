/*
 * Describes one spec sheet request and gives it value equality, so two separately built requests
 * with the same values act as the same cache key. Equals and the == and != operators all go
 * through AreObjectsEqual, which compares every public readable instance property by reflection,
 * recursing into collections and nested objects. GetHashCode combines the six properties and keeps
 * the result in a field once it is computed as nonzero.
 */
namespace Belridor.Gulliver.Infrastructure.myBelridorService
{
   using System;
   using System.Collections;
   using System.Collections.Generic;
   using System.Linq;
   using System.Reflection;

   /// <summary>
   /// A request Dto will be generated when user request for spec sheets
   /// and will be sent to service manager
   /// </summary>
   public class SpecSheetServiceRequestDto : IEquatable<SpecSheetServiceRequestDto>
   {
	   /// <summary>
	   /// Zero means not computed yet, and the stored value is never reset, so a request's
	   /// properties must not change after it is hashed, for example once it is a cache key.
	   /// </summary>
	   private int hashCode;

		/// <summary>
		/// Compares two SpecSheetServiceRequestDto object for equality.
		/// </summary>
		/// <param name="first">First object to be compared.</param>
		/// <param name="second">Second object to be compared.</param>
		/// <returns>True if two objects are equal otherwise false.</returns>
		public static bool operator ==(SpecSheetServiceRequestDto first, SpecSheetServiceRequestDto second)
		{
			// Two null references compare equal, and null against a non-null request is unequal,
			// without throwing.
			return AreObjectsEqual(first, second);
		}

		/// <summary>
		/// Compares two SpecSheetServiceRequestDto object for Not equality.
		/// </summary>
		/// <param name="first">First object to be compared.</param>
		/// <param name="second">Second object to be compared.</param>
		/// <returns>True if two objects are not equal otherwise false.</returns>
		public static bool operator !=(SpecSheetServiceRequestDto first, SpecSheetServiceRequestDto second)
		{
			return !AreObjectsEqual(first, second);
		}

		/// <summary>
		/// Compares an SpecSheetServiceRequestDto object with another.
		/// </summary>
		/// <param name="objectToCompare">Object returned when user requests for spec sheets</param>
		/// <returns>True if two objects are equal otherwise false.</returns>
		public override bool Equals(object objectToCompare)
		{
			// An object of any other runtime type, including a subclass, is unequal, because
			// AreObjectsEqual requires identical types.
			return AreObjectsEqual(this, objectToCompare);
		}

		/// <summary>
		/// Compares an SpecSheetServiceRequestDto object with another.
		/// </summary>
		/// <param name="objectToCompare">Object returned when user requests for spec sheets</param>
		/// <returns>True if two objects are equal otherwise false.</returns>
		public bool Equals(SpecSheetServiceRequestDto objectToCompare)
		{
			return AreObjectsEqual(this, objectToCompare);
		}

		/// <summary>
		/// Returns the serial number's hash code
		/// </summary>
		/// <returns>The hash.</returns>
		public override int GetHashCode()
		{
			// A null string property or a null ModelNumbers array contributes zero to the hash.
			if (this.hashCode == 0)
			{
				unchecked
				{
					// Starts at 13, then for each property multiplies by 7 and adds its hash;
					// unchecked lets overflow wrap instead of throwing.
					this.hashCode = 13;
					this.hashCode = (this.hashCode * 7) + (this.JobName == null ? 0 : this.JobName.GetHashCode());
					this.hashCode = (this.hashCode * 7) + (this.JobNumber == null ? 0 : this.JobNumber.GetHashCode());
					this.hashCode = (this.hashCode * 7) + this.StartingPageNumber.GetHashCode();
					this.hashCode = (this.hashCode * 7) + (this.CultureName == null ? 0 : this.CultureName.GetHashCode());
					this.hashCode = (this.hashCode * 7) + (this.ApplicationIdentifier == null ? 0 : this.ApplicationIdentifier.GetHashCode());
					// The model numbers are joined in order, so the same numbers in a different
					// order hash differently, in line with the position-by-position comparison in
					// AreObjectsEqual.
					this.hashCode = (this.hashCode * 7) + (this.ModelNumbers == null ? 0 : string.Join(",", this.ModelNumbers).GetHashCode());
				}
			}

			return this.hashCode;
		}

		/// <summary>
		/// Compares two objects for equality.
		/// </summary>
		/// <param name="objectA">First object to be compared.</param>
		/// <param name="objectB">Second object to be compared.</param>
		/// <param name="ignoreList">Ignore List.</param>
		/// <returns>True if two objects are equal otherwise false.</returns>
		public static bool AreObjectsEqual(object objectA, object objectB, params string[] ignoreList)
		{
			bool result;
			if (objectA != null && objectB != null)
			{
				Type type = objectA.GetType();
				Type type2 = objectB.GetType();

				// Runtime types must match exactly, so a derived instance never equals a base
				// instance.
				if (type != type2)
				{
					result = false;
				}
				else
				{
					result = true;
					PropertyInfo[] properties = type.GetProperties(BindingFlags.Public | BindingFlags.Instance);

					// Properties named in ignoreList are skipped here and in every recursive call;
					// after a mismatch the loop still goes on, only clearing result.
					foreach (var property in properties.Where(p => p.CanRead && !ignoreList.Contains(p.Name)))
					{
						object valueA = property.GetValue(objectA, null);
						object valueB = property.GetValue(objectB, null);

						// Strings, enums and other value types are compared directly; arrays such
						// as ModelNumbers fall to the enumerable branch.
						if (CanDirectlyCompare(property.PropertyType))
						{
							if (!AreValuesEqual(valueA, valueB))
							{
								result = false;
							}
						}
						else if (typeof(IEnumerable).IsAssignableFrom(property.PropertyType))
						{
							// A null collection equals only another null collection.
							if ((valueA == null && valueB != null) || (valueA != null && valueB == null))
							{
								result = false;
							}
							else if (valueA != null && valueB != null)
							{
								var v1Enumerator = ((IEnumerable)valueA).Cast<object>();
								var v2Enumerator = ((IEnumerable)valueB).Cast<object>();

								var v1Count = v1Enumerator.Count();
								var v2Count = v2Enumerator.Count();

								if (v1Count != v2Count)
								{
									result = false;
								}
								else
								{
									// Elements are compared position by position, and each must be
									// non-null because its runtime type is read to choose the
									// comparison.
									for (int i = 0; i < v1Count; i++)
									{
										var v1Current = v1Enumerator.ElementAt(i);
										var v2Current = v2Enumerator.ElementAt(i);

										if (CanDirectlyCompare(v1Current.GetType()))
										{
											if (!AreValuesEqual(v1Current, v2Current))
											{
												result = false;
											}
										}
										else if (!AreObjectsEqual(v1Current, v2Current, ignoreList))
										{
											result = false;
										}
									}
								}
							}
						}
						else if (property.PropertyType.IsClass)
						{
							// Other reference-type properties are compared recursively under the
							// same rules.
							if (!AreObjectsEqual(property.GetValue(objectA, null), property.GetValue(objectB, null), ignoreList))
							{
								result = false;
							}
						}
						else
						{
							// A property type that is not comparable, not a value type, not
							// enumerable and not a class, such as a plain interface, always makes
							// the objects unequal.
							result = false;
						}
					}
				}
			}
			else
			{
				// With at least one null, object.Equals returns true only when both are null.
				result = Equals(objectA, objectB);
			}

			return result;
		}

		/// <summary>
		/// Determines whether this instance can directly compare the given object type.
		/// </summary>
		/// <param name="type">Type of the object.</param>
		/// <returns>True if given type is IComparable.</returns>
		private static bool CanDirectlyCompare(Type type)
		{
			// Strings qualify through IComparable, and every value type qualifies even without
			// IComparable.
			return typeof(IComparable).IsAssignableFrom(type) || type.IsPrimitive || type.IsValueType;
		}

		/// <summary>
		/// Determines whether the values are equal of the given two objects.
		/// </summary>
		/// <param name="valueA">First object to be compared.</param>
		/// <param name="valueB">Second object to be compared.</param>
		/// <returns>True if both the objects are equal.</returns>
		private static bool AreValuesEqual(object valueA, object valueB)
		{
			var selfValueComparer = valueA as IComparable;

			if ((valueA == null && valueB != null) || (valueA != null && valueB == null))
			{
				return false;
			}

			// CompareTo and Equals must both agree; a type without IComparable relies on Equals
			// alone, and two nulls pass every check and count as equal.
			if (selfValueComparer != null && selfValueComparer.CompareTo(valueB) != 0)
			{
				return false;
			}

			if (!Equals(valueA, valueB))
			{
				return false;
			}

			return true;
		}

      /// <summary>
      /// Sets or Gets the job name for the job that is being worked on
      /// </summary>
      public string JobName { get; set; }

      /// <summary>
      /// Sets or Gets jobnumber for the specified job that is been worked on
      /// </summary>
      public string JobNumber { get; set; }

      /// <summary>
      /// Sets or Gets the page number for each model number.
      /// This will work as a sequence number with every model for which spec sheet is written
      /// </summary>
      public int StartingPageNumber { get; set; }

      /// <summary>
      /// Sets or Gets the cultureName as the user log's in to the system
      /// </summary>
      public string CultureName { get; set; }

      /// <summary>
      /// Sets or Gets the application identifier, based on the application that will be trying to
      /// access the spec sheet service, the appication identifier might change
      /// </summary>
      public string ApplicationIdentifier { get; set; }

      /// <summary>
      /// Sets or Gets an array of model numbers that creates a specific job
      /// </summary>
      public string[] ModelNumbers { get; set; }
   }
}

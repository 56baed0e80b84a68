/*
 * Typed wrappers over System.Enum for one enum type T: its values, and parsing a member name (an
 * unknown name throws ArgumentException, as Enum.Parse does).
 */
namespace Belridor.Core.Utils {
    using System;
    using System.Collections.Generic;

    public static class Enum<T> where T : struct {
        public static IEnumerable<T> GetValues() => (T[])Enum.GetValues(typeof(T));

        public static T Parse(string value) => (T)Enum.Parse(typeof(T), value);
    }
}

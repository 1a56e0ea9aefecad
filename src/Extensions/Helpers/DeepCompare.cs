/*
 * Compares two objects of the same runtime type property by property through reflection.
 */
using System;

namespace GALTEBEX.CheckInApp.Extensions.Helpers
{
    public static class DeepCompare
    {
        public static bool vergleiche(object? obj, object? another)
        {
            // The same reference, or both null, counts as equal; one null, or differing runtime
            // types, counts as unequal.
            if (obj == another) return true;
            if (obj is null || another is null) return false;
            if (obj.GetType() != another.GetType()) return false;

            var result = true;

            foreach (var property in obj.GetType().GetProperties())
            {
                var objValue = property.GetValue(obj);
                var anotherValue = property.GetValue(another);

                // Each public property value is compared with its own Equals, so nested objects
                // match only as far as their Equals allows; a value that is null on only one side
                // makes the result false.
                if (objValue is not null && anotherValue is not null)
                {
                    if (!objValue.Equals(anotherValue))
                        result = false;

                    continue;
                }
                
                //wenn der eine null ist, der andere aber eng soll das nicht gleich sein
                if(anotherValue is not null || objValue is not null)
                {
                    result = false;
                    continue;
                }
            }

            return result;
        }
    }
}

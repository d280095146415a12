/*
 * Sorts any sequence by a property named at run time, returning a new list and leaving the source
 * untouched.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace telnorix.Base
{
    public static class IEnumerableExtensions
    {
        public static List<T> SortList<T>(this IEnumerable<T> dataSource, string fieldName, ListSortDirection sortDirection)
        {
            List<T> sortedList = new List<T>();
            sortedList.AddRange(dataSource);
            
            // fieldName must name a public property of T; it is resolved once rather than on every
            // comparison.
            PropertyInfo propInfo = typeof(T).GetProperty(fieldName);
            sortedList.Sort((T a, T b) =>
                            {
                                bool isSortDirectionAscending = sortDirection == ListSortDirection.Ascending;
                                // Descending order comes from swapping the operands, not from
                                // negating the result.
                                object x = isSortDirectionAscending ? propInfo.GetValue(a, null) : propInfo.GetValue(b, null);
                                object y = isSortDirectionAscending ? propInfo.GetValue(b, null) : propInfo.GetValue(a, null);
                                
                                // A value that is not IComparable, including null, sorts before a
                                // comparable one: ascending [5, null] becomes [null, 5], while
                                // descending puts null last since 5.CompareTo(null) is positive.
                                if (!(x is IComparable))
                                    return y is IComparable ? -1 : 0;

                                return ((IComparable)x).CompareTo(y);
                            });

            return sortedList;
        }
    }
}

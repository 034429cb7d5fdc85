using System;
using System.Collections.Generic;

namespace OpenWa
{
    public static class CollectionExtensions
    {
        /// <summary>
        /// Counts of zero or less, as well as a null collection, count as empty.
        /// </summary>
        public static bool IsNullOrEmpty<T>(this ICollection<T> source) => source == null || source.Count <= 0;

        /// <summary>
        /// Add a new entry in the <see cref="ICollection{T}"/> instance if it's not already there
        /// </summary>
        /// <typeparam name="T">The type of element to add in the collection</typeparam>
        /// <param name="source">The collection instance on which add the new element</param>
        /// <param name="item">The new element to add</param>
        /// <returns>True if the item has been added to the collection, false if it is already in</returns>
        /// <exception cref="ArgumentNullException">The collection instance is null</exception>
        public static bool AddIfNotContains<T>(this ICollection<T> source, T item)
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source));

            // Equality follows the collection's own Contains, so duplicates are judged by its
            // comparer.
            if (source.Contains(item))
            {
                return false;
            }

            source.Add(item);
            return true;
        }
    }
}

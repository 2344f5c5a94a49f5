using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace QUAVADOR.DotNetUtils.Extend
{
    /// <summary>
    /// Helpers on sequences and dictionaries.
    /// </summary>
    public static class CollectionExt
    {
        /// <summary>
        /// Runs at once. On a List&lt;T&gt;, List's own ForEach is chosen instead.
        /// </summary>
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source) action(item);
        }

        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items) collection.Add(item);
        }

        public static int GetCount<T>(this IEnumerable<T> source)
        {
            // Null counts as 0. Count() walks the whole source unless it is a collection.
            return source?.Count() ?? 0;
        }

        /// <summary>
        /// The value under the key, or the default when it is missing.
        /// </summary>
        public static TValue GetValue<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key)
        {
            // A null dictionary or key gives the default instead of throwing.
            if (dictionary == null || key == null) return default(TValue);
            return dictionary.TryGetValue(key, out TValue value) ? value : default(TValue);
        }

        public static bool IsNullOrEmptyExt<T>(this IEnumerable<T> source)
        {
            // Any() reads at most one item.
            return source == null || !source.Any();
        }

        public static bool IsNotNullEmptyExt<T>(this IEnumerable<T> source)
        {
            return !source.IsNullOrEmptyExt();
        }

        public static bool IsNullOrEmpty<T>(this IEnumerable<T> source)
        {
            return source.IsNullOrEmptyExt();
        }

        public static bool IsNotNullEmpty<T>(this IEnumerable<T> source)
        {
            return !source.IsNullOrEmptyExt();
        }

        /// <summary>
        /// For non-generic sources; an item that is not a T throws InvalidCastException.
        /// </summary>
        public static List<T> ToList<T>(this IEnumerable source)
        {
            return source.Cast<T>().ToList();
        }
    }
}

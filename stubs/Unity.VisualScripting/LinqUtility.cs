// Stand-in for Unity Visual Scripting (Unity.VisualScripting): LinqUtility.AddRange on any collection (HashSet callers).
using System.Collections.Generic;

namespace Unity.VisualScripting {
    public static class LinqUtility {
        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items) {
            foreach (var item in items) {
                collection.Add(item);
            }
        }
    }
}

// Stand-in for GalvoLia.Common.Patterns: a lazily created, process-wide instance.
namespace GalvoLia.Common.Patterns {
    public class Singleton<T> where T : class, new() {
        private static T instance;

        public static T Instance => instance ??= new T();
    }
}

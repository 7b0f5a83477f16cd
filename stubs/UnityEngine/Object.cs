// Stand-in for Unity's engine API (UnityEngine.Object).
namespace UnityEngine {
    public class Object {
        public string name { get; set; }
    }
}

// Stand-in for Cinemachine: a virtual camera keeps the target code sets; impulses are counted, nothing is shaken here.
using UnityEngine;

namespace Cinemachine {
    public class CinemachineVirtualCamera : MonoBehaviour {
        public Transform Follow { get; set; }
    }

    public class CinemachineImpulseSource : MonoBehaviour {
        public int impulsesGenerated { get; private set; }
        public void GenerateImpulse() => impulsesGenerated++;
    }
}

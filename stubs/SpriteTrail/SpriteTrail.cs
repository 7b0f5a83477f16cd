// Stand-in for the SpriteTrail asset: the trail component, switched on and off by code; nothing is drawn.
using UnityEngine;

namespace SpriteTrail {
    public class SpriteTrail : MonoBehaviour { }
}

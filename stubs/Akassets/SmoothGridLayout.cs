// Stand-in for Akassets' Smooth Grid Layout: the component that moves a child toward its placeholder, switched off by code.
using UnityEngine;

namespace Akassets.SmoothGridLayout {
    public class LerpToPlaceholder : MonoBehaviour { }
}

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// root is set in the inspector; Start, OnEnable and Update do nothing.
/// </summary>
public class HideModsInMenuForDemo : MonoBehaviour
{
    public GameObject root;

    private void Start()
    {
    }

    private void OnEnable()
    {
    }
    //  Update is called once per frame
    void Update()
    {
    }
}

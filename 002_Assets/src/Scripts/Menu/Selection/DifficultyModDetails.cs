using System;
using UnityEngine;

/// <summary>
/// Serializable so it can be edited in the inspector as a field of other components.
/// </summary>
[Serializable]
public class DifficultyModDetails
{
    [Header("----Details-----")]
    //ONLY USED FOR DISPLAY
    //for artifacts, same as details
    public string name;

    //This should be used internally
    //for artifacts, same as enum ?
    public string internalName;
    public string description;
    public Sprite sprite;
}

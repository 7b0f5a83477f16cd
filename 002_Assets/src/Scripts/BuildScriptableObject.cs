using UnityEngine;

// The build data that MenuManager loads from Resources ("Build"): which build this is.
public class BuildScriptableObject : ScriptableObject
{
    public string buildNumber;
    public string buildDate;
}

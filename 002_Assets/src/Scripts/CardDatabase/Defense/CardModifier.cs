/*
 * A serializable pair of an integer value and a GameObject, both public fields filled by the
 * constructor.
 */
using UnityEngine;

[System.Serializable]
public class CardModifier
{
    public int Value;
    public GameObject GameObject;

    public CardModifier(int value, GameObject gameObject)
    {
        this.Value = value;
        this.GameObject = gameObject;
    }
}

/*
 * Serializable card entry: a name (empty by default), an upgraded flag and a value.
 */
using UnityEngine;

[System.Serializable]
public class CardData
{
    public string name;
    public bool upgraded;
    public int value;

    public CardData () {
        this.name = "";
    }
}

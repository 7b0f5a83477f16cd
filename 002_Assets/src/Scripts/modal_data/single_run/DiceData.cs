/*
 * A serializable die value that is one when constructed without arguments.
 */
using UnityEngine;

[System.Serializable]
public class DiceData
{
    public int value;

    public DiceData () {
        this.value = 1;
    }

    public DiceData (int value) {
        this.value = value;
    }
}

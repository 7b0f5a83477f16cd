/*
 * Implements RNGNeeds' influence provider with a fixed value: ProbabilityInfluence always returns
 * 1, and InfluenceInfo inserts that same value into its label text.
 */
using UnityEngine;
using RNGNeeds;

public class SpawnProbabilityInfluence : MonoBehaviour, RNGNeeds.IProbabilityInfluenceProvider
{
    //how much influence does every turn has when it spawn
    public float incrementProb = -0.15f;
    public int maxCap = 0;
    protected string _unitName;
    void Start()
    {
        
    }

    public string InfluenceInfo
    {
        get
        {
            return $"Distance to player: {ProbabilityInfluence}";
        }
    }

    public float ProbabilityInfluence
    {
        get
        {
            return 1f;
        }
    }
}

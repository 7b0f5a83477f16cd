using UnityEngine;

public class UnitEffect : MonoBehaviour,InternalName
{


    public string description;
    public string statusName;
    public Sprite sprite;
    public string internalName;




    // Start is called before the first frame update
    public virtual void Start()
    {

    }

 

    /// <summary>
    /// Satisfies InternalName with the inspector-set internalName.
    /// </summary>
    public  string getInternalID()
    {
        return internalName;
    }
}

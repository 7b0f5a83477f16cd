/*
 * Keeps at most one ghost copy of its unit. createGhost moves the existing ghost to the given
 * pose, or instantiates one and copies the unit's current sprite into the ghost's first child;
 * endEffect destroys it.
 */
using UnityEngine;
using TbsFramework.Units;
public class UnitGhostProjection : MonoBehaviour
{
    public GameObject ghostPrefab;

    public Unit unit;


    public GameObject ghostInst;
    // Start is called before the first frame update
    void Start()
    {
        unit = GetComponent<Unit>();
    }

    public GameObject createGhost(Vector3 pos,Quaternion rot)
    {
        if(ghostInst != null)
        {
            // A reused ghost keeps the sprite it was given when it was first made.
            ghostInst.transform.position = pos;
            ghostInst.transform.rotation = rot;
            return ghostInst;
        }
        ghostInst = Instantiate(ghostPrefab, pos, rot);




        ghostInst.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = unit.unitSprite.GetComponent<SpriteRenderer>().sprite;


        return ghostInst;
    }

    public void endEffect()
    {
        if(ghostInst == null)
        {
            return;
        }
        // Once the destroy takes effect, Unity's null check treats ghostInst as null, so the next
        // createGhost makes a new instance.
        Destroy(ghostInst);
    }
}

/*
 * Each time this object is enabled, it spawns the deplete animation at the parent's position on
 * the parent's SortingGroup layer, then moves the parent to the world origin 0.1 seconds later.
 */
using UnityEngine;

public class CardDepleteAnimation : MonoBehaviour
{
    public GameObject hideCard;
    public GameObject depleteAnim;

    private void OnEnable() 
    {
        instAnimation();
    }

    void instAnimation()
    {
        GameObject animation = Instantiate(depleteAnim, transform.parent.transform.position, Quaternion.identity);
        // The parent must have a SortingGroup and the prefab must have a SpriteRenderer.
        var pSortingGroup = transform.parent.gameObject.GetComponent<UnityEngine.Rendering.SortingGroup>();
        animation.GetComponent<SpriteRenderer>().sortingLayerID = pSortingGroup.sortingLayerID;
        Invoke("moveCard", 0.1f);
        
    }

    void moveCard()
    {
        transform.parent.transform.position = new Vector3(0,0,0);
    }

    void Update()
    {
        
    }

}

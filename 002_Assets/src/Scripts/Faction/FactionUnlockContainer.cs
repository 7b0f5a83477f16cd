/*
 * fillDetails copies a Faction's animated icon, name and description onto the animator and the two
 * text fields. Until it is called, the tile shows whatever the prefab holds.
 */
using UnityEngine;
using MoreMountains.Tools;
using TMPro;

public class FactionUnlockContainer : MonoBehaviour
{
    
    public ContainerSelect selectController;
    public Animator spriteAnim;
    public TextMeshPro title;
    public TextMeshPro descr;
    public SpriteRenderer background;

    public event System.EventHandler OnBattleModSelected;

    void Start()
    {

    }

    public void fillDetails(Faction faction)
    {
        spriteAnim.runtimeAnimatorController = faction.animatedIcon;
        title.text = faction.name;
        descr.text = faction.description;

    }



    // Update is called once per frame
    void Update()
    {
        
    }

}

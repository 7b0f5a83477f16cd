/*
 * Builds one faction's codex tile from a Dialogue System Lua variable named after the faction. A
 * value of -1, unless unlock_all is true, leaves a locked tile: a black background with the
 * progress bar, texts, icon and selection container hidden. Any other value fills the tile from
 * the faction manager and shows the level. It also subscribes to the container's click, which
 * opens the items controller for this faction.
 */
using UnityEngine;
using TMPro;
using PixelCrushers.DialogueSystem;


public class FactionCodexContainer: MonoBehaviour
{
    public ContainerSelect selectController;

    public Animator spriteAnim;
    public TextMeshPro title;
    public TextMeshPro descr;
    public SpriteRenderer background;

    public Card.CardFaction faction;
    public TextMeshProUGUI level;
    public GameObject progressBar;
    public GameObject selectionContainer;
    public FactionItemsController factionController;
    void Start()
    {
        int factionLevel = DialogueLua.GetVariable(faction.ToString(),0);
        bool unlock_all = DialogueLua.GetVariable("unlock_all", false);

        if (factionLevel == -1 && !unlock_all)
        {
            progressBar.SetActive(false);
            background.color = Color.black;
            title.gameObject.SetActive(false);
            descr.gameObject.SetActive(false);
            spriteAnim.gameObject.SetActive(false);
            selectionContainer.gameObject.SetActive(false);
            return;
        }
        Faction factionInfo = ReferenceManager.instance.factionManager.getFactionInfo(faction);
        spriteAnim.runtimeAnimatorController = factionInfo.animatedIcon;
        title.text = factionInfo.name;
        descr.text = factionInfo.description;
        // Only a negative level other than -1 reaches this line, or -1 when unlock_all is set;
        // either one shows as "00".
        if (factionLevel < 0)
            factionLevel = 0;
        // "D2" pads to two digits, so a level of 3 shows as "03".
        level.text = factionLevel.ToString("D2");
        // Only unlocked tiles get here, so locked tiles never respond to clicks.
        selectionContainer.GetComponent<ContainerSelect>().containerClicked+= OncontainerClicked;
    }

    private void OncontainerClicked(object sender, System.EventArgs e)
    {
      // The faction is set before activation because the controller's OnEnable reads it to build
      // its lists.
      factionController.faction = faction;
      factionController.gameObject.SetActive(true);
    }

    void Update()
    {
        
    }
}

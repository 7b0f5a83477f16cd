/*
 * Shows one selectable battle modifier. fillDetails fills the title, description, sprite and
 * keyword panel from the modifier. Hovering shows the keyword panel, and a click on the container
 * is raised again as OnBattleModSelected with this container as sender.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class BattleModContainer : MonoBehaviour
{
    public ContainerSelect selectController;
    public SpriteRenderer sprite;

    public TextMeshPro title;
    public TextMeshPro descr;

    public BattleModifierBase  battleMod;


    public event System.EventHandler OnBattleModSelected;
    public SpriteRenderer background;
    public KeywordsUIManager keywordsUIManager;

    public ColliderMouseEvents mEvents;
    public GameObject exhaustEffect;

    // Start is called before the first frame update
    void Start()
    {
        // These subscriptions are made in Start, so hover and selection respond only after Start
        // has run; fillDetails does not depend on them.
        selectController.containerClicked += battleModSelected;
       
        mEvents.OnMouseEnterEvent += onMouseEnter;
        mEvents.OnMouseExitEvent += onMouseExit;
    }

    public void fillDetails(BattleModifierBase battleModPrefab) {

        battleMod = battleModPrefab;
        // Looked up here rather than in Start, so fillDetails also works if it is called before
        // Start.
        keywordsUIManager = GetComponent<KeywordsUIManager>();
        keywordsUIManager.keywordsPanel.SetActive(false);

        string descr = LocalHelper.GetLocalizedTextInTable(battleModPrefab.getInternalID(), "battlemod_local");
        List<Keyword> keywords = battleModPrefab.FixedKeywords;
        // Cleared first so that a container refilled with another modifier keeps no keywords from
        // the previous one.
        keywordsUIManager.FixedKeywords.Clear();
        keywordsUIManager.FixedKeywords.AddRange(keywords);

        keywordsUIManager.addKeywords(descr);
        // Keywords are registered with the panel from the raw localized text before the displayed
        // copy gets its underlines.
        this.descr.text = ReferenceManager.instance.keywordManager.underlineKeywordsInString(descr);
        this.title.text = LocalHelper.GetLocalizedTextInTable(battleModPrefab.getInternalID(), "battlemod_name_local");
        this.sprite.sprite = battleMod.details.sprite;

    }
    public void onMouseEnter(object sender, System.EventArgs e)
    {
        SoundEffectManager.instance.battleModHover();
        keywordsUIManager.keywordsPanel.SetActive(true);
    }

    public void onMouseExit(object sender, System.EventArgs e)
    {
        keywordsUIManager.keywordsPanel.SetActive(false);
    }

    public void battleModSelected(object sender, System.EventArgs e) {
        OnBattleModSelected?.Invoke(this, System.EventArgs.Empty);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}

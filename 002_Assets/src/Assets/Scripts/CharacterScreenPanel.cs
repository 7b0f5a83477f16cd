using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class CharacterScreenPanel : MonoBehaviour
{
    public PlayerManager pm;
    public List<RuntimeAnimatorController> animations;
    public TextMeshPro title;
    public List<string> characterName;
    // Start is called before the first frame update
    void Start()
    {
        pm = ReferenceManager.instance.playerManager;
        // Both lists are indexed by the character type's enum value. Their order must follow the
        // enum, with an entry for each type, or indexing throws.
        gameObject.GetComponent<Animator>().runtimeAnimatorController = animations[(int)pm.characterType];
        if (title != null)
        {
            title.text = LocalHelper.GetLocalizedTextInTable(characterName[(int)pm.characterType], "character_selection_local");
        }


    }

    // Update is called once per frame
    void Update()
    {

    }
}

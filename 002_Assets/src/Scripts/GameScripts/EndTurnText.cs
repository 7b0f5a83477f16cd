/*
 * Sets a localized turn banner once in Start. Player number 0 gets the player-turn text and
 * colour, and any other number gets the enemy-turn text; it is not updated if the turn changes
 * later.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
public class EndTurnText : MonoBehaviour
{
    public TextMeshPro text;

    void Start()
    {
        if (ReferenceManager.instance.cellGrid.CurrentPlayerNumber == 0)
        {
            //player turn
            text.text = LocalHelper.GetLocalizedTextInTable("player_turn", "battle_local");
            text.color = new Color(211f / 255f, 222f / 255f, 149f / 255f);

        } else
        {
            //enemy turn
            text.text = LocalHelper.GetLocalizedTextInTable("enemy_turn", "battle_local");
            text.color = new Color(117f / 255f, 35f / 255f, 55f / 255f);



        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}

using System.Collections.Generic;
using UnityEngine;
using PixelCrushers.DialogueSystem;
using TMPro;
public class TipsController : MonoBehaviour
{
    // Start is called before the first frame update
    public List<string> tips;
    public TextMeshPro text;
    void Start()
    {
        // The counter lives in a Dialogue System variable, so tips rotate across loads: with 5
        // tips, counter 7 shows tip 2. tips must not be empty.
        int tipCounter = DialogueLua.GetVariable("tips_counter").asInt;

       int ind =( tipCounter % tips.Count);
        text.text = LocalHelper.GetLocalizedTextInTable(tips[ind],"Tips");
        DialogueLua.SetVariable("tips_counter",tipCounter+1);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}

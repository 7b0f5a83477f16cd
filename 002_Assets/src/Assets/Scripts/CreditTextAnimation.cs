/*
 * Each time the player manager reports a credit change, the text counts from the previous value to
 * the current credit over one second.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

public class CreditTextAnimation : MonoBehaviour{
    public TextMeshPro text;
    public PlayerManager pm;
    void Start(){
        pm = ReferenceManager.instance.playerManager;
        pm.onCreditChange += onCreditChange;
        text = this.gameObject.GetComponent < TextMeshPro >();
    }

    public void onCreditChange(object sender, CreditChangeArgs e){
        text.DOCounter(e.previousCreditVal, pm.getCredit(), 1f, true, null);
    }
}

/*
 * Makes an enemy leave the battle once it is on its own. After any unit is destroyed, it checks
 * whether at most one enemy remains and no enemy spawn portals exist. If so, Flee shows an
 * escaping popup and fades the sprite over 1 s. It then hides the small canvas, reports the unit
 * as self-destroyed, and destroys this object 0.1 s later.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class AutoFleeIfAlone : MonoBehaviour
{

    private TbsFramework.Units.Unit unit;
    public GameObject canvasSmall;
    void Start ()
    {
        ReferenceManager.instance.gameManager.OnUnitDestroyed += GmOnOnUnitDestroyed;
        unit = GetComponent<TbsFramework.Units.Unit>();
    }

    private void GmOnOnUnitDestroyed(object sender, TbsFramework.Units.AttackEventArgs e)
    {
        var portals = ReferenceManager.instance.cellGrid.GetSpawnEnemyPortals();
        // The count includes this unit while it is still listed, so a lone surviving enemy meets
        // the condition.
        if (ReferenceManager.instance.cellGrid.GetPlayerEnemyUnits().Count <= 1 && portals.Count == 0)
        {
            StartCoroutine(Flee());
        }
    }

    public IEnumerator Flee()
    {
        yield return new WaitForSeconds(1f);
        var valueForLocalisationKey = LocalHelper.GetValueForKeyInUI("escaping");
        ReferenceManager.instance.popupTextManager.spawnText(valueForLocalisationKey, unit.transform, "string");
        unit.unitSprite.GetComponent<SpriteRenderer>().DOFade(0, 1f);
        canvasSmall.SetActive(false);
        yield return new WaitForSeconds(1f);
        unit.invokeUnitSelfDestroyed();
        Invoke(nameof(destroySelf), 0.1f);
    }

    private void OnDestroy()
    {
        if (ReferenceManager.instance.gameManager != null) {
            ReferenceManager.instance.gameManager.OnUnitDestroyed -= GmOnOnUnitDestroyed;
        }
    }

    public void destroySelf()
    {
        Destroy(gameObject);
    }

    void Update ()
    {
		
	}
}

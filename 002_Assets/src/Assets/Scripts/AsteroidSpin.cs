/*
 * Speeds up a RandomSprite's rotation when the pointer is released on this object, unless the
 * in-game menu is showing.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

using TbsFramework.Units;

public class AsteroidSpin : MonoBehaviour, IPointerUpHandler
{
    public RandomSprite rs;

    private Sequence s;

    public Unit asteroidUnit;

    public GameObject smallAsteroidWhiteTile;
    
    void Start()
    {
        s = DOTween.Sequence();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (ReferenceManager.instance.menuIngameManager.isShowing) return;
        
        s.Kill();
        // From 0, successive releases give 12, then 36, then 84, and so on, capped at 1100.
        rs.rotationSpeed = Mathf.Min((rs.rotationSpeed + 6f) * 2f, 1100f);
    }
}

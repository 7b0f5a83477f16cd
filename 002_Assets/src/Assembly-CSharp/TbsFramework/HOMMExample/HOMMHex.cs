/*
 * Shows the display states of a battle-grid hexagon by tinting one highlighter sprite and by
 * toggling separate AOE and hazard highlight objects, and it keeps the list of cell effects lying
 * on the hex. Every Mark and UnMark call goes through SetColor. Each highlight call does nothing
 * when its object isn't assigned.
 */
using System.Collections.Generic;
using TbsFramework.Cells;
using UnityEngine;

namespace TbsFramework.HOMMExample
{
    /// <summary>
    /// The hexagon of the battle grid: its highlight sprites and the effects lying on it (mist, debris, turrets...).
    /// </summary>
    public class HOMMHex : Hexagon
    {
        public SpriteRenderer highlighter;
        public GameObject aoeHighlight;
        public GameObject hazardHighlight;
        /// <summary>
        /// Returned as is by GetCellDimensions, and editable in the inspector because the field is
        /// public.
        /// </summary>
        public Vector3 dimensions = new Vector3(1f, 0.866f, 0f);
        public List<CellEffectInterface> effects = new List<CellEffectInterface>();

        private Color currentColor = new Color(1, 1, 1, 0);

        public override Vector3 GetCellDimensions()
        {
            return dimensions;
        }

        public void addEffect(CellEffectInterface effect, bool refresh)
        {
            // Null and duplicate effects are ignored, so each effect appears in the list at most
            // once.
            if (effect != null && !effects.Contains(effect))
            {
                effects.Add(effect);
            }
        }

        public void removeEffect(CellEffectInterface effect)
        {
            // Removing an effect that isn't in the list changes nothing, because List.Remove just
            // returns false.
            effects.Remove(effect);
        }

        // hidden (destroyed) hexes and obstacles take no effect
        public bool preventAddingCellEffects()
        {
            // activeSelf reads only this object's own flag, so a hex under an inactive parent
            // still accepts effects.
            return IsObsticle || !gameObject.activeSelf;
        }

        public void activateAOEHilight()
        {
            if (aoeHighlight != null)
            {
                aoeHighlight.SetActive(true);
            }
        }

        public void deactivateAOEHilight()
        {
            if (aoeHighlight != null)
            {
                aoeHighlight.SetActive(false);
            }
        }

        public override void highlightHazard()
        {
            if (hazardHighlight != null)
            {
                hazardHighlight.SetActive(true);
            }
        }

        public override void dehighlightHazard()
        {
            if (hazardHighlight != null)
            {
                hazardHighlight.SetActive(false);
            }
        }

        public override void MarkAsReachable()
        {
            SetColor(new Color(1, 0.92f, 0.16f, 0.5f));
        }

        public override void MarkAsPath()
        {
            SetColor(new Color(0, 1, 0, 0.5f));
        }

        public override void MarkAsHighlighted()
        {
            SetColor(new Color(0.8f, 0.8f, 0.8f, 0.5f));
        }

        public override void UnMark()
        {
            // Alpha 0 makes the highlighter invisible, while the mark colours above use alpha 0.5
            // so the hex shows through the tint.
            SetColor(new Color(1, 1, 1, 0));
        }

        public override void SetColor(Color color)
        {
            // The colour is stored even when no highlighter sprite is assigned.
            currentColor = color;
            if (highlighter != null)
            {
                highlighter.color = color;
            }
        }
    }
}

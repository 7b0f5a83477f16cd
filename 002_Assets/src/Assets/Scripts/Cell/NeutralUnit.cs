/*
 * A BaseUnit whose Cell property reads and writes the backing cell field directly. Its Start
 * replaces the base one: it fetches the GameManager and a logger and pins the transform's z to
 * -0.01.
 */
using GalvoLia.Common.Patterns;
using GalvoLia.CLog.Core;
using PixelCrushers.DialogueSystem;
using TbsFramework.Cells;
using UnityEngine;

public class NeutralUnit : BaseUnit
{
    public  override Cell Cell
    {
        get
        {
            return cell;
        }
        set
        {
            cell = value;
        }
    }

    public override void Start()
    {
        gm = GameObject.Find("GameManager").GetComponent<GameManager>();
        logger = Singleton<CLogManager>.Instance.GetLogger(this);
        transform.position = new Vector3(transform.position.x, transform.position.y, -0.01f);
    }

    // Update is called once per frame
    private void Update()
    {
    }
}

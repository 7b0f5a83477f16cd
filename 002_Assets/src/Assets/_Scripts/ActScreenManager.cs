/*
 * Runs the act intro screen: it shows the act title, parks the player's ships on anchors, lets the
 * player steer the formation vertically, then flies everything out and loads the wormhole choice
 * scene. FixedUpdate moves the camera target and refreshes timeSinceShipMove while the player
 * steers. The transition coroutine, started by Start, reads that value to decide when to leave.
 */
using System.Collections;
using System.Collections.Generic;
using PixelCrushers.DialogueSystem;
using Cinemachine;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;

public class ActScreenManager : MonoBehaviour, IDataPersistence
{
    public int actNum;
    public TextMeshPro actText;
    public GameObject mainCamera;
    public GameObject moveObject;
    public Vector3 moveSpeed;
    public Animator shipRoot;
    public List<GameObject> shipAnchors;
    public ShipManager shipManager;
    public float shipMoveSpeed;
    /// <summary>
    /// Set to 1 on steering input and counted down otherwise; it starts at 0, so with no input the
    /// screen leaves right after the first wait.
    /// </summary>
    float timeSinceShipMove;
    
    [SerializeField] InputActionReference shipsMovement;
    void Start()
    {
        actText.text = LocalHelper.GetActLocalizedText(actNum);
        SoundEffectManager.instance.actScreenFlyIn();
        List<GameObject> objs = shipManager.loadPlayerShipPrefabs();
        // Ship i is parented to shipAnchors[i]; the empty catch below lets ships without a heat
        // bar still be placed.
        int i = 0;
        foreach (GameObject g in objs)
        {
            g.transform.SetParent(shipAnchors[i].transform);
            g.transform.localPosition = new Vector3();

            try
            {
                g.GetComponent<BaseShip>().heatProgressBar.gameObject.SetActive(false);
            } catch
            {
            }

            i++;
        }
        StartCoroutine("transition");

        mainCamera.GetComponent<CinemachineVirtualCamera>().Follow = moveObject.transform;
        shipsMovement.action.Enable();
    }

    IEnumerator transition()
    {
        yield return new WaitForSeconds(2.5f);
        int i = 0;
        int randomWaitPeriod = Random.Range(35, 70);
        while (timeSinceShipMove > 0)
        {
            yield return new WaitForSeconds(0.1f);
            i++;
            // At 0.1 s per tick, the first idle bark comes after about 3.6 to 7 seconds, and later
            // ones every 2.5 to 6 seconds.
            if (i > randomWaitPeriod)
            {
                DialogueManager.Bark("Barks/ActScreenIdle", shipAnchors[Random.Range(0, shipAnchors.Count)].transform);
                randomWaitPeriod = Random.Range(24, 60);
                i = 0;
            }
        }

        shipRoot.SetBool("flyout", true);
        actText.gameObject.GetComponent<Animator>().SetBool("flyout", true);
        yield return new WaitForSeconds(1.5f);
        NavigationManager.instance.loadEncounter(NavigationManager.SceneEnums.WormholeChoices, false);
    }

    void FixedUpdate()
    {
        moveObject.transform.localPosition += moveSpeed * Time.deltaTime;

        Vector2 shipMovement = shipsMovement.action.ReadValue<Vector2>();
        // Only vertical input counts; y is inverted and applied per fixed step without time
        // scaling, and readings under 0.15 count as idle.
        shipMovement.x = 0;
        Vector3 move = new Vector3(shipMovement.x * shipMoveSpeed, -1 * shipMovement.y * shipMoveSpeed, 0);

        if (Mathf.Abs(shipMovement.x) >= 0.15f || Mathf.Abs(shipMovement.y) >= 0.15f)
        {
            timeSinceShipMove = 1;
        } else
        {
            timeSinceShipMove -= Time.deltaTime;
        }
        moveObject.transform.localPosition += move;

        // Keeps local y within 7.488902 to 9.58891; each clamp also resets z to 0.
        if (moveObject.transform.localPosition.y < 7.488902f)
        {
            moveObject.transform.localPosition = new Vector3(moveObject.transform.localPosition.x, 7.488902f, 0);
        }

        if(moveObject.transform.localPosition.y > 9.58891f)
        {
            moveObject.transform.localPosition = new Vector3(moveObject.transform.localPosition.x, 9.58891f, 0);
        }
    }

    public void LoadData(GameData data)
    {
        actNum = data.act;
    }

    public void SaveData(GameData data)
    {
    }

    public int LoadPriority()
    {
        return 0;
    }
}

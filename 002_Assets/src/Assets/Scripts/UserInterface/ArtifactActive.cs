using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TbsFramework.Units;
using UnityEngine.UI;
using TbsFramework.Grid;
using System;

//Class that displays artifacts that are active on a unit in the artifact panel
public class ArtifactActive : MonoBehaviour
{

    public GameObject ContainerPrefab;

    public GameObject panel;
    public GameManager gm;
    public CellGrid cellGrid;
    List<ShipManager.ArtifactDetails> addedArtifacts = new List<ShipManager.ArtifactDetails>();

    public List<Color> colors;
    private int colorIndex;


    void Start()
    {
        gm = ReferenceManager.instance.gameManager;
        StartCoroutine(animateHighlight());

    }

    //This is to create a cool red light flashing animation on top of artifacts
    IEnumerator animateHighlight()
    {
        // Flips _NegativeAmount between 1 and 0 on every child every 0.2 s, so one full flash
        // takes 0.4 s. Each child must carry an Image component.
        bool flip = false;

        // Unity's overloaded comparison makes this false once the component is destroyed, which
        // ends the loop.
        while (this != null)
        {
            foreach(Transform child in transform)
            {
                child.gameObject.GetComponent<Image>().material.SetFloat("_NegativeAmount", flip ? 0 : 1);
            }

            if (!flip)
            {

                flip = true;
            }
            else
            {
                flip = false;
            }
            yield return new WaitForSeconds(0.2f);
        }

    }

    //This will add an artifact with given details to the overall panel
    public void addArtifact(ShipManager.ArtifactDetails details)
    {
        //only add unique artifacts
        if(addedArtifacts.Contains(details))
            return;

        // Contains uses ArtifactDetails equality, so that type's Equals decides what counts as a
        // duplicate.
        addedArtifacts.Add(details);
        
        //Hacky but seems good enough
        GameObject temp = Instantiate(ContainerPrefab, new Vector3(0, 0, 0), Quaternion.identity);
        temp.GetComponent<Image>().overrideSprite = details.sprite;
        // SetParent keeps world scale by default, so the local scale is reset to 1 after
        // parenting.
        temp.transform.SetParent(panel.transform);
        temp.transform.localScale = new Vector3(1,1, 1);
    }

    //Clears the panel of all artifacts
    public void clearPanel()
    {
        // A fresh list lets the same artifacts be added again. Destroy is deferred to the end of
        // the frame, so the children stay in place while this loop runs.
        addedArtifacts = new List<ShipManager.ArtifactDetails>();

        foreach (Transform child in panel.transform)
        {
            GameObject.Destroy(child.gameObject);
        }
    }
}

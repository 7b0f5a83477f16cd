using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CharacterSelectionManager : MonoBehaviour
{
    public List<GameObject> characterList;
    public List<GameObject> demoCharacterList;

    public GameObject menuButtons;

    public EventSystem eventSystem;

    public Button firstCharacter;
    // Start is called before the first frame update
    void Start()
    {
        

    }

    private void OnEnable()
    {
        menuButtons.SetActive(false);        

        // Started on every enable, so the first character is highlighted each time the panel
        // opens.
        StartCoroutine(highlightCharacter());      
    }

    private IEnumerator highlightCharacter()
    {

        //Need to wait before control over select, otherwise a null reference exception is thrown
        yield return null;

        firstCharacter.Select();

        //needed to highlight the first character without clicking
        firstCharacter.OnSelect(null);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}

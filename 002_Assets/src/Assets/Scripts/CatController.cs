/*
 * When game data loads, shows or hides the cat object from the saved catInTheHouse flag. Saving
 * writes nothing, and the load priority is 0.
 */
using UnityEngine;

public class CatController : MonoBehaviour, IDataPersistence
{

    public GameObject cat;
    // Start is called before the first frame update
    void Start()
    {
        

    }


    public void LoadData(GameData data)
    {
       if(data.catInTheHouse == true)
        {
            cat.SetActive(true);
        }
       else
        {
            cat.SetActive(false);
        }
    }
    public void SaveData(GameData data)
    {

    }

    public int LoadPriority()
    {
        return 0;
    }
}

/*
 * Spawns an announcement prefab at the world origin and passes the given text to its
 * AnnouncementPanel.
 */
using UnityEngine;

public class AnnouncementManager : MonoBehaviour
{
	public GameObject announcementPrefab;
	void Start()
    {
        
    }

    public void newAnnouncement(string text)
    {
        GameObject go = Instantiate(announcementPrefab, new Vector3(0, 0, 0), Quaternion.identity);
        go.GetComponent<AnnouncementPanel>().setText(text);
    }
}

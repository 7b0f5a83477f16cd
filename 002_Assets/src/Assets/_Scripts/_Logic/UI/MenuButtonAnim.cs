using DG.Tweening;
using UnityEngine;

public class MenuButtonAnim : MonoBehaviour
{

    public Animator anim;
    public float endPosX = 4.981f;
    public float time = 0.3f;

    // Start is called before the first frame update
    void Start()
    {
        // The random 0.4–0.6s delay staggers buttons that share this script.
        gameObject.GetComponent<RectTransform>().DOAnchorPosX(endPosX, time).SetDelay(Random.Range(0.4f, 0.6f));
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}

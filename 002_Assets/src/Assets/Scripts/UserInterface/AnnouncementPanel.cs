/*
 * Shows an announcement banner that drops in from above, holds, and leaves when clicked. Start
 * places it at y 11.082, tweens it down to 9.336 and then settles it at 9.636. A click runs hide,
 * which fires the animator's up trigger, tweens the banner back to 11.082 and destroys the object
 * after one second.
 */
using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AnnouncementPanel : MonoBehaviour
{
    public Animator anim;
    public TextMeshPro textPanel;

    private void Start()
    {
        transform.position = new Vector3(3.99f, 11.082f, 0);

        //tween transform.position to y = 9
        DG.Tweening.Sequence seq = DG.Tweening.DOTween.Sequence();
        seq.Append(transform.DOMove(new Vector3(3.99f, 9.336f, 0), 0.5f, false).SetEase(DG.Tweening.Ease.OutQuad));
        seq.Append(transform.DOMove(new Vector3(3.99f, 9.636f, 0), 0.5f, false).SetEase(DG.Tweening.Ease.InQuad));
    }

    private void onDownAnim()
    {
        anim.SetTrigger("down");
    }

    IEnumerator hide(int delay)
    {
        yield return new WaitForSeconds(delay);

        anim.SetTrigger("up");

        //tween transform.position to y = 9
        DG.Tweening.Sequence seq = DG.Tweening.DOTween.Sequence();
        seq.Append(transform.DOMove(new Vector3(3.99f, 9.336f, 0), 0.25f, false).SetEase(DG.Tweening.Ease.OutQuad));
        // The two tweens last 0.75 s in total, so the one-second wait below lets the exit finish
        // before Destroy.
        seq.Append(transform.DOMove(new Vector3(3.99f, 11.082f, 0), 0.5f, false).SetEase(DG.Tweening.Ease.InQuad));

        yield return new WaitForSeconds(1f);
        Destroy(gameObject);



    }

    public void setText(string text)
    {
        textPanel.text = text;
    }

    public void OnMouseDown()
    {
        // A delay of zero makes the exit start on the click itself.
        StartCoroutine(hide(0));
    }

    private void Update()
    {

    }
}

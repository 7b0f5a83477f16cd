// Stand-in for iTween (tweening library): RotateTo and FadeFrom run over game time on the target,
// then send the "oncomplete" message to "oncompletetarget" (or the target). Eases are not rebuilt: linear.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour {
    public static Hashtable Hash(params object[] args) {
        var hash = new Hashtable();
        // Here an odd argument count silently drops the last argument, unlike iTween, which logs
        // an error and returns null.
        for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
        return hash;
    }

    public static void RotateTo(GameObject target, Hashtable args) => Launch(target, args, true);

    public static void FadeFrom(GameObject target, Hashtable args) => Launch(target, args, false);

    private static void Launch(GameObject target, Hashtable args, bool rotate) {
        var runner = target.AddComponent<iTween>();
        runner.StartCoroutine(rotate ? runner.Rotate(args) : runner.Fade(args));
    }

    private static float Number(Hashtable args, string key, float fallback) =>
        args.ContainsKey(key) ? System.Convert.ToSingle(args[key]) : fallback;

    private IEnumerator Rotate(Hashtable args) {
        Vector3 from = transform.localEulerAngles;
        Vector3 to = new Vector3(Number(args, "x", from.x), Number(args, "y", from.y), Number(args, "z", from.z));
        float angle = Vector3.Distance(from, to);
        float time = args.ContainsKey("speed") ? angle / Number(args, "speed", 1f) : Number(args, "time", 1f);
        yield return Run(args, time, t => transform.localEulerAngles = Vector3.Lerp(from, to, t));
    }

    private IEnumerator Fade(Hashtable args) {
        var sprite = GetComponent<SpriteRenderer>();
        float alpha = sprite != null ? sprite.color.a : 1f;
        float fromAlpha = Number(args, "alpha", 0f);
        yield return Run(args, Number(args, "time", 1f), t => {
            if (sprite == null) return;
            Color c = sprite.color;
            c.a = Mathf.Lerp(fromAlpha, alpha, t);
            sprite.color = c;
        });
    }

    private IEnumerator Run(Hashtable args, float time, System.Action<float> apply) {
        float delay = Number(args, "delay", 0f);
        if (delay > 0) yield return new WaitForSeconds(delay);
        for (float elapsed = 0; elapsed < time; elapsed += Time.deltaTime) {
            apply(elapsed / time);
            yield return null;
        }
        apply(1f);
        if (args["oncomplete"] is string message) {
            var receiver = args["oncompletetarget"] as GameObject ?? gameObject;
            receiver.SendMessage(message, SendMessageOptions.DontRequireReceiver);
        }
        Destroy(this);
    }
}

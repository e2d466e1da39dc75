// Stand-in for the iTween plug-in: MoveTo moves an object to "position" over "time" seconds of scaled time
// (evenly, whatever the ease type), then sends "oncomplete", with "oncompleteparams",
// to "oncompletetarget". A new MoveTo replaces the running one.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear, spring, easeOutBack, easeInOutBack }

    Vector3 from, to;
    float time, elapsed;
    GameObject target;
    string oncomplete;
    object oncompleteparams;

    public static Hashtable Hash(params object[] args)
    {
        var hash = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
        return hash;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        var tween = target.GetComponent<iTween>() ?? target.AddComponent<iTween>();
        tween.from = target.transform.position;
        tween.to = (Vector3)args["position"];
        tween.time = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
        tween.elapsed = 0;
        tween.target = args["oncompletetarget"] as GameObject ?? target;
        tween.oncomplete = args["oncomplete"] as string;
        tween.oncompleteparams = args["oncompleteparams"];
        tween.enabled = true;
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        float k = time <= 0 ? 1 : Math.Min(1, elapsed / time);
        transform.position = from + (to - from) * k;
        if (k < 1) return;
        enabled = false;
        if (oncomplete != null && target) target.SendMessage(oncomplete, oncompleteparams);
    }

    void OnDisable() => enabled = false;
}

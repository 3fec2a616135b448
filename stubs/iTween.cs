// Stand-in for the iTween library: ScaleTo, ScaleFrom, MoveTo and RotateTo run over their "time"
// in frames, with linear easing for every ease type, and at the end send "oncomplete", with
// "oncompleteparams", to "oncompletetarget" or else to the tweened object. A tween waits while
// its object is inactive and ends with it; a new tween of the same kind on an object (a ScaleTo
// after a ScaleTo, ...) stops the one still running there, with its oncomplete.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class iTween
{
    public enum EaseType { linear, easeOutBounce }

    static readonly List<iTween> running = new List<iTween>();

    GameObject target;
    string kind;
    Hashtable args;
    Vector3 from, to;
    Action<Vector3> apply;
    float time, elapsed;

    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
            table[args[i]] = args[i + 1];
        return table;
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Transform t = target.transform;
        Start(target, args, "ScaleTo", t.localScale, (Vector3)args["scale"], v => t.localScale = v);
    }

    public static void ScaleFrom(GameObject target, Hashtable args)
    {
        Transform t = target.transform;
        Vector3 end = t.localScale;
        t.localScale = (Vector3)args["scale"];
        Start(target, args, "ScaleFrom", t.localScale, end, v => t.localScale = v);
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        Transform t = target.transform;
        if (IsLocal(args))
            Start(target, args, "MoveTo", t.localPosition, (Vector3)args["position"], v => t.localPosition = v);
        else
            Start(target, args, "MoveTo", t.position, (Vector3)args["position"], v => t.position = v);
    }

    public static void RotateTo(GameObject target, Hashtable args)
    {
        Transform t = target.transform;
        if (IsLocal(args))
            Start(target, args, "RotateTo", t.localRotation.eulerAngles, (Vector3)args["rotation"], v => t.localRotation = Quaternion.Euler(v));
        else
            Start(target, args, "RotateTo", t.eulerAngles, (Vector3)args["rotation"], v => t.eulerAngles = v);
    }

    static bool IsLocal(Hashtable args)
    {
        return args.ContainsKey("islocal") && (bool)args["islocal"];
    }

    static void Start(GameObject target, Hashtable args, string kind, Vector3 from, Vector3 to, Action<Vector3> apply)
    {
        float time = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1;
        running.RemoveAll(tween => tween.target == target && tween.kind == kind);
        running.Add(new iTween { target = target, kind = kind, args = args, from = from, to = to, apply = apply, time = time });
    }

    /// <summary>Advances every running tween by one frame; the player loop calls it.</summary>
    internal static void Step(float deltaTime)
    {
        foreach (iTween tween in running.ToList())
        {
            if (!running.Contains(tween))
                continue;
            if (tween.target.destroyed)
            {
                running.Remove(tween);
                continue;
            }
            if (deltaTime == 0 || !tween.target.activeInHierarchy)
                continue;
            tween.elapsed += deltaTime;
            if (tween.elapsed < tween.time)
            {
                tween.apply(Vector3.Lerp(tween.from, tween.to, tween.elapsed / tween.time));
                continue;
            }
            tween.apply(tween.to);
            running.Remove(tween);
            if (tween.args.ContainsKey("oncomplete"))
            {
                GameObject receiver = tween.args["oncompletetarget"] as GameObject ?? tween.target;
                receiver.SendMessage((string)tween.args["oncomplete"], tween.args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}

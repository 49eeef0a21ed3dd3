// Plain stand-ins for the outside assets that src/ calls (a tween library, an outline effect, a
// one-shot sound helper, a first-person controller and its weapons): only the called members.
using System;
using System.Collections;
using UnityEngine;

/// <summary>Tweens really move the local or world position, or the local scale, over their time.</summary>
public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeOutExpo }

    bool isScale, isLocal;
    Vector3 from, to;
    float startTime, time;
    EaseType easeType;

    public static Hashtable Hash(params object[] args)
    {
        var hash = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
            hash[args[i]] = args[i + 1];
        return hash;
    }

    public static void MoveTo(GameObject target, Hashtable args) => Launch(target, args, false);

    public static void ScaleTo(GameObject target, Hashtable args) => Launch(target, args, true);

    static void Launch(GameObject target, Hashtable args, bool isScale)
    {
        var tween = target.AddComponent<iTween>();
        tween.isScale = isScale;
        tween.isLocal = isScale || args["islocal"] is bool local && local;
        tween.from = tween.Current;
        tween.to = new Vector3(Value(args, "x", tween.from.x), Value(args, "y", tween.from.y), Value(args, "z", tween.from.z));
        tween.time = Value(args, "time", 1f);
        tween.easeType = args["easetype"] is EaseType ease ? ease : EaseType.easeOutExpo;
        tween.startTime = Time.time;
    }

    static float Value(Hashtable args, string key, float otherwise) => args.ContainsKey(key) ? Convert.ToSingle(args[key]) : otherwise;

    Vector3 Current
    {
        get => isScale ? transform.localScale : isLocal ? transform.localPosition : transform.position;
        set
        {
            if (isScale)
                transform.localScale = value;
            else if (isLocal)
                transform.localPosition = value;
            else
                transform.position = value;
        }
    }

    void Update()
    {
        float t = time > 0f ? Mathf.Clamp((Time.time - startTime) / time, 0f, 1f) : 1f;
        float eased = easeType == EaseType.linear || t >= 1f ? t : 1f - (float)Math.Pow(2, -10 * t);
        Current = from + (to - from) * eased;
        if (t >= 1f)
            Destroy(this);
    }
}

/// <summary>The outline effect; nothing is drawn.</summary>
public class Outline : MonoBehaviour { }

public static class PlayAudioAtPos
{
    /// <summary>Plays the clip from a new object at the position; no sound is heard, so the object goes at the frame's end.</summary>
    public static AudioSource PlayClipAt(AudioClip clip, Vector3 position, float volume, float spatialBlend, float pitch, float minDistance, float maxDistance)
    {
        var go = new GameObject("One shot audio");
        go.transform.position = position;
        var source = go.AddComponent<AudioSource>();
        source.clip = clip;
        source.Play();
        UnityEngine.Object.Destroy(go);
        return source;
    }
}

/// <summary>The first-person player's health.</summary>
public class FPSPlayer : MonoBehaviour
{
    public float hitPoints = 100f;

    public void ApplyDamage(float damage, Transform attacker, bool isMeleeAttack)
    {
        hitPoints -= damage;
    }
}

/// <summary>The first-person player's weapon switcher.</summary>
public class PlayerWeapons : MonoBehaviour
{
    public int currentWeaponIndex = -1;

    public void selectWeaponLocal(int index)
    {
        currentWeaponIndex = index;
    }
}

// src/ names these namespaces without using them; a namespace needs a type to be seen from another assembly.
namespace StarterAssets { internal static class StarterAssetsNamespace { } }
namespace RPGCharacterAnims.Lookups { internal static class LookupsNamespace { } }
namespace RootMotion.FinalIK { internal static class FinalIKNamespace { } }

// Stand-in for iTween, the tweening library: a small working replacement for the calls src makes.
// Each tween is an iTween component on the target that advances every frame (scaled time, or
// real time with "ignoretimescale") and calls its "onupdate" method by name with the current
// value, then "oncomplete", through SendMessage.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    /// <summary>
    /// Only four ease types exist here; iTween offers many more, such as easeInQuad or
    /// easeInOutSine, which will not compile against this stub.
    /// </summary>
    public enum EaseType
    {
        linear,
        easeOutSine,
        easeOutExpo,
        easeOutElastic
    }

    private string m_strName;
    private object m_from;
    private object m_to;
    private float m_fTime = 1f;
    private float m_fDelay;
    private float m_fElapsed;
    private EaseType m_eEase = EaseType.easeOutExpo;
    private bool m_bIgnoreTimeScale;
    private bool m_bStopped;
    private string m_strOnUpdate;
    private string m_strOnComplete;
    private GameObject m_onUpdateTarget;
    private GameObject m_onCompleteTarget;
    private AudioSource m_audioSource;

    public static Hashtable Hash(params object[] p_args)
    {
        Hashtable args = new Hashtable();
        for (int i = 0; i + 1 < p_args.Length; i += 2)
        {
            args[p_args[i]] = p_args[i + 1];
        }
        return args;
    }

    // The library warms itself up on the object here; this replacement needs nothing.
    public static void Init(GameObject p_target)
    {
    }

    // Tweens a float, int, Vector2, Vector3 or Color from "from" to "to".
    public static void ValueTo(GameObject p_target, Hashtable p_args)
    {
        iTween tween = Launch(p_target, p_args);
        tween.m_from = p_args["from"];
        tween.m_to = p_args["to"];
    }

    // Fades an AudioSource ("audiosource", or the target's own) to "volume".
    public static void AudioTo(GameObject p_target, Hashtable p_args)
    {
        iTween tween = Launch(p_target, p_args);
        tween.m_audioSource = (p_args["audiosource"] as AudioSource) ?? p_target.GetComponent<AudioSource>();
        tween.m_from = tween.m_audioSource.volume;
        tween.m_to = p_args.Contains("volume") ? Convert.ToSingle(p_args["volume"]) : tween.m_audioSource.volume;
    }

    public static void Stop(GameObject p_target)
    {
        foreach (iTween tween in p_target.GetComponents<iTween>())
        {
            tween.Kill();
        }
    }

    public static void StopByName(GameObject p_target, string p_strName)
    {
        foreach (iTween tween in p_target.GetComponents<iTween>())
        {
            if (tween.m_strName == p_strName)
            {
                tween.Kill();
            }
        }
    }

    private static iTween Launch(GameObject p_target, Hashtable p_args)
    {
        iTween tween = p_target.AddComponent<iTween>();
        tween.m_strName = p_args["name"] as string;
        if (p_args.Contains("time"))
        {
            tween.m_fTime = Convert.ToSingle(p_args["time"]);
        }
        if (p_args.Contains("delay"))
        {
            tween.m_fDelay = Convert.ToSingle(p_args["delay"]);
        }
        if (p_args.Contains("easetype"))
        {
            tween.m_eEase = (EaseType)p_args["easetype"];
        }
        tween.m_bIgnoreTimeScale = p_args.Contains("ignoretimescale") && (bool)p_args["ignoretimescale"];
        tween.m_strOnUpdate = p_args["onupdate"] as string;
        // Only the keys read here take effect: "looptype", "onstart" and "oncompleteparams", which
        // iTween honors, are ignored. A tween here therefore runs once, and oncomplete gets no
        // argument.
        tween.m_strOnComplete = p_args["oncomplete"] as string;
        tween.m_onUpdateTarget = (p_args["onupdatetarget"] as GameObject) ?? p_target;
        tween.m_onCompleteTarget = (p_args["oncompletetarget"] as GameObject) ?? p_target;
        return tween;
    }

    private void Kill()
    {
        m_bStopped = true;
        Destroy(this);
    }

    private void Update()
    {
        if (m_bStopped)
        {
            return;
        }
        m_fElapsed += m_bIgnoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (m_fElapsed < m_fDelay)
        {
            return;
        }

        float t = m_fTime > 0f ? Mathf.Clamp01((m_fElapsed - m_fDelay) / m_fTime) : 1f;
        object value = Evaluate(Ease(t));
        if (m_audioSource != null)
        {
            m_audioSource.volume = (float)value;
        }
        if (m_strOnUpdate != null)
        {
            m_onUpdateTarget.SendMessage(m_strOnUpdate, value);
        }
        if (t >= 1f)
        {
            Kill();
            if (m_strOnComplete != null)
            {
                m_onCompleteTarget.SendMessage(m_strOnComplete);
            }
        }
    }

    private float Ease(float t)
    {
        switch (m_eEase)
        {
            case EaseType.easeOutSine:
                return MathF.Sin(t * MathF.PI * 0.5f);
            case EaseType.easeOutExpo:
                return t >= 1f ? 1f : 1f - MathF.Pow(2f, -10f * t);
            case EaseType.easeOutElastic:
                return t <= 0f || t >= 1f ? t : MathF.Pow(2f, -10f * t) * MathF.Sin((t * 10f - 0.75f) * (2f * MathF.PI / 3f)) + 1f;
            default:
                return t;
        }
    }

    private object Evaluate(float p_fEased)
    {
        if (m_from is Vector3 || m_from is Vector2)
        {
            Vector3 a = m_from is Vector2 v2a ? new Vector3(v2a.x, v2a.y, 0f) : (Vector3)m_from;
            Vector3 b = m_to is Vector2 v2b ? new Vector3(v2b.x, v2b.y, 0f) : (Vector3)m_to;
            Vector3 v = new Vector3(Lerp(a.x, b.x, p_fEased), Lerp(a.y, b.y, p_fEased), Lerp(a.z, b.z, p_fEased));
            return m_from is Vector2 ? (object)new Vector2(v.x, v.y) : v;
        }
        if (m_from is Color)
        {
            Color a = (Color)m_from;
            Color b = (Color)m_to;
            return new Color(Lerp(a.r, b.r, p_fEased), Lerp(a.g, b.g, p_fEased), Lerp(a.b, b.b, p_fEased), Lerp(a.a, b.a, p_fEased));
        }
        float fValue = Lerp(Convert.ToSingle(m_from), Convert.ToSingle(m_to), p_fEased);
        return m_from is int && m_to is int ? (object)Mathf.RoundToInt(fValue) : fValue;
    }

    private static float Lerp(float a, float b, float t)
    {
        return a + (b - a) * t;
    }
}

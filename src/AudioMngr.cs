/*
 * Base for singleton audio managers. Awake collects the AudioSources in its children, and the
 * manager keeps one 0–1 volume that is persisted in PlayerPrefs under a key each subclass must
 * set. RetrieveVolume loads that volume through the virtual SetVolume, defaulting to 1.
 */
using UnityEngine;

public abstract class AudioMngr<T> : MonoManager<T> where T : MonoBehaviour {
    protected AudioSource[] m_listAudioSource;
    protected string m_keyPlayerPrefs;

    protected float m_volume;
    
    protected override void Awake() {
        base.Awake();

        m_listAudioSource = GetComponentsInChildren<AudioSource>();
    }

    public virtual float GetVolume() {
        return m_volume;
    }
    public virtual void SetVolume(float p_volume) {
        m_volume = Mathf.Clamp01(p_volume);
    }
    protected void RetrieveVolume() {
        SetVolume(PlayerPrefs.GetFloat(m_keyPlayerPrefs, 1));
    }
    public void SaveVolume() {
        PlayerPrefs.SetFloat(m_keyPlayerPrefs, m_volume);
    }
}

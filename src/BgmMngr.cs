/*
 * Adds clip playback with iTween volume fades. Awake sets the PlayerPrefs key, prepares iTween on
 * every source, silences them all and only then loads the saved volume. In that order, volumes
 * that a subclass's SetVolume applies are not zeroed afterwards.
 */
using UnityEngine;

public class BgmMngr<T> : AudioMngr<T> where T : MonoBehaviour {
    [SerializeField]
    protected AudioClip[] m_listMusic;
    
    protected override void Awake() {
        base.Awake();

        m_keyPlayerPrefs = "bgmVolume";

        foreach (AudioSource source in m_listAudioSource) {
            iTween.Init(source.gameObject);
        }
        ResetAudioSources();
        RetrieveVolume();
    }

    public override void SetVolume(float p_volume) {
        base.SetVolume(p_volume);
    }

    public virtual void ResetAudioSources() {
        foreach (AudioSource source in m_listAudioSource) {
            iTween.Stop(source.gameObject);
            source.clip = null;
            source.volume = 0;
        }
    }

    /// <summary>
    /// Starts the clip at volume 0 and tweens it up to p_volume, ignoring time scale so the fade
    /// still runs while the game is paused. Earlier tweens are stopped first so they do not compete
    /// with the new fade.
    /// </summary>
    protected void Play(int p_sourceIdex, int p_bgmIndex, bool p_bLoop, float p_volume = 1, float p_fadeDuration = 1) {
        AudioSource source = m_listAudioSource[p_sourceIdex];

        source.clip = m_listMusic[p_bgmIndex];
        source.volume = 0;
        source.loop = p_bLoop;
        source.Play();

        iTween.Stop(source.gameObject);
        iTween.AudioTo(source.gameObject,
            iTween.Hash("volume", p_volume, "time", p_fadeDuration, "ignoretimescale", true));
    }
}

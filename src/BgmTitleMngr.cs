/*
 * Plays the title music as a one-shot intro followed by a looping track. Update watches source 0
 * and, just before the intro ends, crossfades to clip 1 on source 1. A flag makes this happen once
 * per PlayTitleMusic call, and all sources ignore the listener volume and take the manager's
 * volume directly.
 */
using UnityEngine;

public class BgmTitleMngr : BgmMngr<BgmTitleMngr> {
    private const float TITLE_CROSSFADE = 0.1f;
    private bool m_bTitleHadLoop;

    protected override void Awake() {
        base.Awake();

        foreach (AudioSource source in m_listAudioSource) {
            source.ignoreListenerVolume = true;
        }
    }

    public override void SetVolume(float p_volume) {
        base.SetVolume(p_volume);

        foreach (AudioSource source in m_listAudioSource) {
            source.volume = p_volume;
        }
    }
    public override void ResetAudioSources() {
        base.ResetAudioSources();

        m_bTitleHadLoop = false;
    }

    public void PlayTitleMusic() {
        m_bTitleHadLoop = false;
        // The intro starts on source 0 with clip 0, without looping and with no fade-in time.
        Play(0, 0, false, m_volume, 0);
    }
    private void PlayTitleLoopMusic() {
        m_bTitleHadLoop = true;
        
        AudioSource currSource = m_listAudioSource[0];
        iTween.Stop(currSource.gameObject);
        iTween.AudioTo(currSource.gameObject,
            iTween.Hash("volume", 0, "time", TITLE_CROSSFADE, "ignoretimescale", true));

        Play(1, 1, true, m_volume, TITLE_CROSSFADE);
    }

    private void Update() {
        if (m_bTitleHadLoop) {
            return;
        }

        AudioSource source = m_listAudioSource[0];
        if (!source.isPlaying) {
            return;
        }
        if (source.clip == null) {
            return;
        }

        // Example: a 12-second intro switches once playback reaches 11.9 seconds, leaving
        // TITLE_CROSSFADE for the fade.
        if (source.time >= source.clip.length - TITLE_CROSSFADE) {
            PlayTitleLoopMusic();
        }
    }
}

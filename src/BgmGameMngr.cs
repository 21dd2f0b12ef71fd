/*
 * Plays in-game music: a solo track on its own source, and ambient tracks that crossfade between
 * two alternating sources whenever the ambient type changes.
 */
using UnityEngine;

public class BgmGameMngr : BgmMngr<BgmGameMngr> {
    private enum SourceIndex {
        Solo,
        Game01,
        Game02,
        MAX_COUNT,
    };

    private bool m_bGameMusicSwitch;
    private BgmAmbientType m_lastAmbientType;

    protected override void Awake() {
        base.Awake();
        
        // The solo source ignores the AudioListener volume, so only SetVolume and Play set its
        // loudness.
        m_listAudioSource[(int)SourceIndex.Solo].ignoreListenerVolume = true;
    }
    
    public override void SetVolume(float p_volume) {
        base.SetVolume(p_volume);

        m_listAudioSource[(int)SourceIndex.Solo].volume = p_volume;
    }
    public virtual void ResetAudioSources() {
        base.ResetAudioSources();

        m_bGameMusicSwitch = false;
        m_lastAmbientType = BgmAmbientType.None;
    }

    /// <summary>
    /// Unmuting fades clip 0 in on the solo source at half the stored volume. Muting also clears
    /// the clip of source 0, which is the solo slot.
    /// </summary>
    public void PlayPauseMusic(bool p_bPlay) {
        m_listAudioSource[(int)SourceIndex.Solo].mute = !p_bPlay;
        if (p_bPlay) {
            Play((int)SourceIndex.Solo, 0, true, m_volume * 0.5f);
        } else {
            m_listAudioSource[0].clip = null;
        }
    }
    public void PlayGameMusic(BgmAmbientType p_bgmAmbient, float p_fadeDuration = 1) {
        if (p_bgmAmbient == m_lastAmbientType) {
            return;
        }
        m_lastAmbientType = p_bgmAmbient;

        m_listAudioSource[(int)SourceIndex.Solo].clip = null;

        // With the switch flag false, Game02 fades out over twice the fade time while Game01
        // starts clip (int)p_bgmAmbient at 0.5. The flag then flips, so the next call swaps the
        // two sources' roles.
        SourceIndex index = !m_bGameMusicSwitch ? SourceIndex.Game02 : SourceIndex.Game01;
        AudioSource currSource = m_listAudioSource[(int)index];
        iTween.Stop(currSource.gameObject);
        iTween.AudioTo(currSource.gameObject,
            iTween.Hash("volume", 0, "time", p_fadeDuration * 2, "ignoretimescale", true));
        
        Play(m_bGameMusicSwitch ? (int)SourceIndex.Game02 : (int)SourceIndex.Game01, (int)p_bgmAmbient, true, 0.5f, p_fadeDuration);
        
        m_bGameMusicSwitch = !m_bGameMusicSwitch;
    }
}

using UnityEngine;

/// <summary>
/// Base code for all particles. 
/// If you see that all particles are basically the same, this is why.
/// </summary>
public class BaseParticle : MonoBehaviour
{

    // ¡Member Variables --------------------------------------------------------------

    [SerializeField] private ParticleSystem m_particle = null;

    // ¡Unity Methods --------------------------------------------------------------------

    protected virtual void Awake()
    {
        // Every instance starts stopped and inactive, so callers should call Show before Play.
        Hide();
    }

    // Actions ----------------------------------------------------------------------

    public void Show()
    {
        gameObject.SetActive(true);
    }
    /// <summary>
    /// Play does not activate the object; m_particle must be assigned in the Inspector.
    /// </summary>
    public void Play()
    {
        m_particle.Play();
    }
    public void Hide()
    {
        m_particle.Stop();
        gameObject.SetActive(false);
    }
}

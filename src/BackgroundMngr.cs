/*
 * Fits the sprite on this object to the main camera's orthographic view and exposes the most
 * recently awakened instance through a static property. Awake caches the SpriteRenderer and Start
 * stretches the current sprite over the whole view. SetBackgroundSprite only swaps the sprite, so
 * Scale has to be called again for the new sprite to fill the view.
 */
using UnityEngine;

public class BackgroundMngr : MonoBehaviour {
	private static BackgroundMngr m_instance;
	
	private SpriteRenderer m_spriteRenderer;

	// Properties
	public static BackgroundMngr Instance {
		get {
			return m_instance;
		}
	}

	void OnDestroy() {
		m_instance = null;
	}

	// Monobehaviour 
	void Awake() {
		m_instance = this;

		m_spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
	}

	void Start() {
		// Using ScaleType.FitContainer stretches the background over the whole screen.
		// Note: The image may look distorted.
		Scale(ScaleType.FitContainer);
	}

	// Managing methods
	public void SetBackgroundSprite(string p_spritePath) {
		m_spriteRenderer.sprite = Resources.Load<Sprite>(p_spritePath);
	}

	public void Scale(ScaleType p_scaleType, float p_valueX=0f, float p_valueY=0f) {
		// Backup sprite dimensions
		float spriteWidth = m_spriteRenderer.sprite.bounds.size.x;
		float spriteHeight = m_spriteRenderer.sprite.bounds.size.y;

		// Get screen size
		float screenHeight = Camera.main.orthographicSize * 2f;
		// World width follows from world height and the screen's pixel aspect: orthographicSize 5
		// on a 1920x1080 screen gives height 10 and width about 17.78.
		float screenWidth =  (screenHeight/Screen.height) * Screen.width;

		// Get screen/sprite ratio
		Vector2 minimumScale = new Vector2(screenWidth/spriteWidth, 
		                                   screenHeight/spriteHeight);


		// Calculate final scale
		switch (p_scaleType) {
		case ScaleType.FitContainer:
			transform.localScale = new Vector3(minimumScale.x, minimumScale.y, 1f);
			break;
		case ScaleType.FitContainerHeight:
			transform.localScale = new Vector3(minimumScale.y, minimumScale.y, 1f);
			break;
		case ScaleType.FitContainerWidth:
			transform.localScale = new Vector3(minimumScale.x, minimumScale.x, 1f);
			break;
		// Other types scale the full-view fit per axis by p_valueX and p_valueY, so 0.5 on both
		// gives half the view.
		default:
			transform.localScale = new Vector3(minimumScale.x*p_valueX, minimumScale.y*p_valueY, 1f);
			break;
		}
	}
}

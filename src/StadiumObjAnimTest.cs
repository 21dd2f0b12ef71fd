/*
 * Draws four debug buttons that act on the child named "anim". They fire its destroy trigger, hide
 * it, show it, or show it and jump its animator into the destroy state.
 */
using UnityEngine;

public class StadiumObjAnimTest : MonoBehaviour {

	void Awake() {
	
	}

	void OnGUI() {
		
		if(GUI.Button(new Rect(10, 10, 100, 100), "DESTROY"))
		{
			Transform child = transform.Find("anim");

			if(child != null)
			{
				Animator animator = child.GetComponent<Animator>();
				animator.SetTrigger("TriggerDestroy");
			}
		}


		if(GUI.Button(new Rect(10, 110, 100, 100), "DISABLE"))
		{
			Transform child = transform.Find("anim");

			child.gameObject.SetActive(false);
		}

		if(GUI.Button(new Rect(10, 210, 100, 100), "ENABLE"))
		{
			Transform child = transform.Find("anim");
			child.gameObject.SetActive(true);
		}


		if(GUI.Button(new Rect(10, 310, 100, 100), "ENABLE DESTROYED"))
		{
			Transform child = transform.Find("anim");
			child.gameObject.SetActive(true);
			Animator animator = child.GetComponent<Animator>();
			animator.Play("Base_AnimStateIdle", 0, 0.5f);
			// A normalized time of 1.0 starts the destroy state at its end, so the destroyed pose
			// shows at once.
			animator.Play("Base_AnimStateDestroy", 0, 1.0f);
		}
	}
}

/*
 * Hidden from Awake; Open stores a callback and shows the canvas, OnEventClose hides it and runs
 * the callback, and OnEventUnlock plays the unlock sound.
 */
using UnityEngine;
using System;

public class UnlockStadiumCanvas : BaseCanvas<UnlockStadiumCanvas>
{
	private Action m_callback;

	protected override void Awake()
	{
		base.Awake();
		gameObject.SetActive(false);
	}

	public void Open(Action p_callback)
	{
		m_callback = p_callback;
		gameObject.SetActive(true);
	}

	private void OnEventUnlock()
	{
		SfxMngr.PlaySfxUI(SfxUiType.UnlockSlice);
	}

	private void OnEventClose()
	{
		gameObject.SetActive(false);

		if (m_callback != null)
		{
			m_callback();
		}
	}
}

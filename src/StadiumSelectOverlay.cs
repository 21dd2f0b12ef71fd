using UnityEngine;

/// <summary>
/// Stadium and game selection. The StadiumSelectMngr child builds the stadium panels when the
/// overlay is first opened; busy (during an unlock) blocks the way back to the title.
/// </summary>
public class StadiumSelectOverlay : BaseOverlay<StadiumSelectOverlay>
{
	[SerializeField]
	private Animator m_animator;
	[SerializeField]
	private StadiumSelectMngr m_stadiumSelectMngr;

	public void AnimIn(float p_fDelay = 0)
	{
		Invoke("PlayAnimIn", p_fDelay);
	}

	private void PlayAnimIn()
	{
		m_animator.Play("AnimIn", 0, 0.0f);
	}

	public void SetBusy(bool p_bBusy)
	{
		m_bIsBusy = p_bBusy;
	}

	/// <summary>
	/// Back to the title the way the title left for this screen.
	/// </summary>
	public override void OnClickBack()
	{
		if (m_bIsBusy) return;

		base.OnClickBack();
		BaseCanvas<TopBarHud>.Instance.ShowFor(TopBarHudType.Transition);
		BaseCanvas<TitleOverlay>.Instance.Open();
		BaseCanvas<TitleOverlay>.Instance.AnimIn();
		BaseCanvas<MainMenuBGCanvas>.Instance.MoveDown();
		BaseCanvas<EventChallengeCanvas>.Instance.ShowViewEventButton(BaseCanvas<EventChallengeOverlay>.Instance.EventData.iUniqueID > 0);
	}
}

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tells the player the next stadium can now be unlocked, once per stadium: SaveMngr.StadiumNotified
/// keeps the highest stadium index already announced (or unlocked).
/// </summary>
public class StadiumNotifOverlay : BaseAnimatedOverlay<StadiumNotifOverlay>
{
	[SerializeField]
	private Text m_txtStadiumName;
	[SerializeField]
	private Image m_imgLogo;

	public static bool IsShownAlready(int p_iStadium)
	{
		return p_iStadium <= SaveMngr.Instance.StadiumNotified;
	}

	public void Open(int p_iStadium)
	{
		base.Open();
		m_txtStadiumName.text = Constants.STADIUM_NAME[p_iStadium];
		m_imgLogo.sprite = Resources.Load<Sprite>(Constants.STADIUM_LOGO_PATH[p_iStadium]);

		SaveMngr.Instance.StadiumNotified = Mathf.Max(SaveMngr.Instance.StadiumNotified, p_iStadium);
		SaveMngr.Instance.SaveMiscData();
	}

	protected override void CheckDeviceBackButton()
	{
		if (ShouldTriggerBackButton(false))
		{
			Close();
		}
	}

	/// <summary>
	/// EndGameOverlay hid its Next button while this notice was pending.
	/// </summary>
	public override void Close()
	{
		base.Close();
		BaseCanvas<EndGameOverlay>.Instance.CallbackEnableNextButton();
	}
}

/*
 * Credits panel that builds its text once in Awake from the GameData/Credits resource. Every Open
 * resets the scroll content to a y position of 400.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class CreditsOverlay : BaseAnimatedOverlay<CreditsOverlay>
{
	private const float HMARGIN = 1000f;

	[SerializeField]
	private GameObject m_goScrollRect;

	[SerializeField]
	private GameObject m_goPanelCredits;

	[SerializeField]
	private GameObject m_goTxtCredits;

	private ScrollRect m_scrollRect;

#region BaseOverlay
	protected override void Awake()
	{
		base.Awake();
		m_scrollRect = m_goScrollRect.GetComponent<ScrollRect>();

		GetCreditsText();
		SetCreditsSize();
	}

	protected override void CheckDeviceBackButton()
	{
		if (ShouldTriggerBackButton())
		{
			Close();
		}
	}

	IEnumerator SetPosition()
	{
		yield return new WaitForSeconds(0.001f);
		m_scrollRect.content.anchoredPosition = new Vector2(0f, 200f);
	}

	public override void Open()
	{
		base.Open();
		m_scrollRect.content.anchoredPosition = new Vector2(0f, 400f);
	}

	private void GetCreditsText()
	{
		TextAsset CreditsText = (TextAsset)Resources.Load("GameData/Credits");
		
		Text lowerCredits = m_goTxtCredits.GetComponent<Text>();
		lowerCredits.text = string.Empty;
		string[] Credits = CreditsText.text.Split('\n');
		foreach (string credit in Credits)
		{
			// A line starting with an asterisk becomes a heading. The asterisk is dropped, and the
			// rest is wrapped in bold, size 60 and colour rich-text tags, closed in reverse order
			// so the tags nest correctly.
			if (credit.StartsWith("*"))
			{
				lowerCredits.text += "<b>";
				lowerCredits.text += "<size=60>";
				lowerCredits.text += "<color=#8B6ACB>";
				lowerCredits.text += credit.Substring(1);
				lowerCredits.text += "</color>";
				lowerCredits.text += "</size>";
				lowerCredits.text += "</b>";
			}
			else
			{
				lowerCredits.text += credit;
			}

			// Each split line gets its newline back, including the last one.
			lowerCredits.text += "\n";
		}
	}

	private void SetCreditsSize()
	{
	}
#endregion BaseOverlay
}

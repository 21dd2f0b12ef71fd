using UnityEngine.UI;

/// <summary>
/// Extensions for UI labels.
/// </summary>
public static class TextExtensions
{
	/// <summary>
	/// Lets a one-line label shrink below its set size until it fits the width of its rect.
	/// </summary>
	public static void FitSingleLineLabelInRectWidth(this Text p_text)
	{
		p_text.resizeTextMaxSize = p_text.fontSize;
		p_text.resizeTextForBestFit = true;
	}
}

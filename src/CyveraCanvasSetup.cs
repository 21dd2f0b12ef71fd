/*
 * Sets the attached canvas, scaler, raycaster and canvas group to fixed values when
 * ResetToCyveraSetup is called; RequireComponent guarantees all four exist, so each GetComponent
 * there finds one.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(GraphicRaycaster))]
[RequireComponent(typeof(CanvasGroup))]
[RequireComponent(typeof(Canvas))]
[RequireComponent(typeof(CanvasScaler))]
public class CyveraCanvasSetup : MonoBehaviour
{
	protected void Awake()
	{
	}

	public void ResetToCyveraSetup()
	{
		Canvas canvas = GetComponent<Canvas>();
		canvas.renderMode = RenderMode.ScreenSpaceOverlay;
		canvas.pixelPerfect = false;

		CanvasScaler scaler = GetComponent<CanvasScaler>();
		scaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
		scaler.referenceResolution = new Vector2(2048, 1536);
		scaler.screenMatchMode = CanvasScaler.ScreenMatchMode.MatchWidthOrHeight;
		// With a 2048x1536 reference and a match of 0.75, scaling is weighted three quarters
		// toward screen height and one quarter toward width.
		scaler.matchWidthOrHeight = 0.75f;
		scaler.referencePixelsPerUnit = 100;

		GraphicRaycaster raycaster = GetComponent<GraphicRaycaster>();
		raycaster.ignoreReversedGraphics = true;
		raycaster.blockingObjects = GraphicRaycaster.BlockingObjects.None;

		CanvasGroup group = GetComponent<CanvasGroup>();
		group.alpha = 1;
		group.interactable = true;
		group.blocksRaycasts = true;
		group.ignoreParentGroups = false;
	}
}

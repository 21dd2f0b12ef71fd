using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sits on an overlay the cards and boosts onboarding points into: the pulsing arrow is moved to
/// the target registered for a step, and a focus panel can dim everything but the overlay.
/// Targets come from the serialized step/target pairs and from AddToDictionary; the dictionary is
/// ready without Awake, since overlays register while they are still inactive.
/// </summary>
public class CardsBoostsTutorialHelper : MonoBehaviour
{
	public static event Action activatePulsingArrow;
	public static event Action deactivatePulsingArrow;

	[SerializeField]
	private RectTransform m_rtPulsingArrow = null;
	[SerializeField]
	private GameObject m_objFocus = null;
	[SerializeField]
	private List<CardsBoostsTutorialSteps> m_listSteps = new List<CardsBoostsTutorialSteps>();
	[SerializeField]
	private List<Transform> m_listTargets = new List<Transform>();

	private Dictionary<CardsBoostsTutorialSteps, Transform> m_dictTargets = new Dictionary<CardsBoostsTutorialSteps, Transform>();

	public void AddToDictionary(CardsBoostsTutorialSteps p_step, Transform p_target)
	{
		m_dictTargets[p_step] = p_target;
	}

	private Transform GetTarget(CardsBoostsTutorialSteps p_step)
	{
		Transform target;
		if (m_dictTargets.TryGetValue(p_step, out target))
		{
			return target;
		}

		int index = m_listSteps.IndexOf(p_step);
		return (index >= 0 && index < m_listTargets.Count) ? m_listTargets[index] : null;
	}

	/// <summary>
	/// Returns false, showing nothing, when this overlay has no target for the step.
	/// </summary>
	public bool ActivatePulsingArrowPanel(CardsBoostsTutorialSteps p_step)
	{
		Transform target = GetTarget(p_step);
		if (target == null)
		{
			return false;
		}

		m_rtPulsingArrow.position = target.position;
		m_rtPulsingArrow.gameObject.SetActive(true);
		if (activatePulsingArrow != null)
		{
			activatePulsingArrow();
		}
		return true;
	}

	public void DeactivatePulsingArrowPanel(CardsBoostsTutorialSteps p_step)
	{
		m_rtPulsingArrow.gameObject.SetActive(false);
		if (deactivatePulsingArrow != null)
		{
			deactivatePulsingArrow();
		}
	}

	public void FocusOverlay()
	{
		m_objFocus.SetActive(true);
	}

	public void RemoveFocusOverlay()
	{
		m_objFocus.SetActive(false);
	}
}

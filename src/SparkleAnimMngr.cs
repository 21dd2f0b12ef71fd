/*
 * Setup adds three copies of the sparkle template as children of this transform at unit scale,
 * then activates the template itself.
 */
using UnityEngine;

public class SparkleAnimMngr : MonoBehaviour 
{
	[SerializeField] GameObject m_objSparkle;

	public void Setup()
	{
		for(int i = 0; i < 3; ++i)
		{
			GameObject sparkleObj = Instantiate(m_objSparkle) as GameObject;
			RectTransform rectTransform = sparkleObj.GetComponent<RectTransform>();
			rectTransform.SetParent(transform);
			rectTransform.localScale = Vector3.one;
		}

		m_objSparkle.SetActive(true);
	}
}

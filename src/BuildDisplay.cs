/*
 * On Awake, replaces the attached Text with a build label made from the bundle version and the
 * integer build version constant.
 */
using UnityEngine;

using UnityEngine.UI;

public class BuildDisplay : MonoBehaviour
{
    #region Initialization
    // Use this for initialization
    void Awake()
    {
        Text text = gameObject.GetComponent<Text>();
        if (text.text != null)
        {
            text.text = "Build " + Constants.BUNDLE_VERSION + " " + Constants.BUILD_VERSION_INT;
        }
    }

    #endregion
}

/*
 * Shows the background from Awake, fades the fader out at Start, then after the fade time plus
 * 0.05 seconds hides the background and this object. A fade time of zero or less skips the fade
 * but still waits 0.05 seconds.
 */
using System.Collections;
using UnityEngine;

public class FadeInLevel : MonoBehaviour
{
    #region serialize fields

    [SerializeField]
    private GameObject backgroundGo = null;

    [SerializeField]
    private float fadeOutTransitionTime = 0.5f;

    [SerializeField]
    private FaderCanvasGroup faderCanvasGroup = null;

    #endregion

    #region MonoBehaviour Methods
    private void Awake()
    {
        backgroundGo.SetActive(true);
    }

    private IEnumerator Start()
    {
        if(fadeOutTransitionTime > 0) faderCanvasGroup.FadeOut(fadeOutTransitionTime);

        yield return new WaitForSeconds(fadeOutTransitionTime + 0.05f);

        backgroundGo.SetActive(false);
        gameObject.SetActive(false); // disable faderCanvasGroup
    }

    #endregion
}

/*
 * Shows the startup logo for at least a set time while the next scene loads in the background,
 * then fades out and lets the loaded scene activate only after the fade-out time has passed.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class StartUpTitleLoader : MonoBehaviour
{
    [SerializeField]
    private float minTimeToShowLogo = 3f;
    [SerializeField]
    private float fadeInTransitionTime = 0.5f;
    [SerializeField]
    private float fadeOutTransitionTime = 0.5f;

    private FaderCanvasGroup faderCanvasGroup;

    private AsyncOperation async;

    private void Start()
    {
        faderCanvasGroup = FindObjectOfType<FaderCanvasGroup>();
        if (fadeInTransitionTime > 0f)
        {
            faderCanvasGroup.FadeIn(fadeInTransitionTime);
        }

        StartCoroutine(LoadMainMenu());
    }

    private IEnumerator LoadMainMenu()
    {
        float logoTimeShown = 0f;
        // Activation is held back so the scene can load during the logo without switching in
        // early, and FadeAndTransition releases it.
        async = SceneManager.LoadSceneAsync("2_Level");
        async.allowSceneActivation = false;
        // Unity keeps isDone false while activation is held, so in practice this loop ends once
        // minTimeToShowLogo seconds of frame time have added up, e.g. 3 s at 60 fps is about 180
        // frames.
        while (logoTimeShown < minTimeToShowLogo && !async.isDone)
        {
            logoTimeShown = logoTimeShown + Time.deltaTime;
            yield return null;
        }

        StartCoroutine(FadeAndTransition());
    }

    private IEnumerator FadeAndTransition()
    {
        faderCanvasGroup.FadeOut(fadeOutTransitionTime);
        yield return new WaitForSeconds(fadeOutTransitionTime);
        async.allowSceneActivation = true;
    }
}

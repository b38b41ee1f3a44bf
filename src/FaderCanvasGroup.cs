/*
 * Fades a CanvasGroup's alpha in or out over a given time, stepping once per frame in a coroutine;
 * each call stops running fades first, so the latest request wins.
 */
using UnityEngine;
using System.Collections;

public class FaderCanvasGroup : MonoBehaviour
{

    CanvasGroup canvasGroup;

    private void Awake()
    {
       // Cached once; without a CanvasGroup, both fades return early.
       canvasGroup = GetComponent<CanvasGroup>();
    }

    public void FadeIn(float fadeTime)
    {

        if(canvasGroup == null)
        {
            return;
        }
        

        StopAllCoroutines();
 

        canvasGroup.alpha = 0;
       
        StartCoroutine(FadeInCo(fadeTime));
    }


    

    public void FadeOut(float fadeTime)
    {

        if (canvasGroup == null)
        {
            Debug.Log("Canvas Group Is Null");
            return;
        }


        StopAllCoroutines();
        


        canvasGroup.alpha = 1;
      
        StartCoroutine(FadeOutCo(fadeTime));
    }



    

    IEnumerator FadeInCo(float fadeTime)
    {

        float t = 0;
        while (t < 1)
        {

            canvasGroup.alpha = t;
            yield return null;

            // Steps by the frame's share of fadeTime: fadeTime 2 with 0.5s frames sets alpha to 0,
            // 0.25, 0.5, 0.75.
            t += Time.deltaTime / fadeTime;
            
        }

        // Pins the exact end value, since t usually overshoots 1.
        canvasGroup.alpha = 1;
    }

    IEnumerator FadeOutCo(float fadeTime)
    {

        float t = 1;
        while (t > 0)
        {

            canvasGroup.alpha = t;
            yield return null;

            t -= Time.deltaTime / fadeTime;
        }

        canvasGroup.alpha = 0;
    }

} // END FaderCanvasGroup Class

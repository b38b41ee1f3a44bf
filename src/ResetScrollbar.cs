/*
 * Each time the object is enabled, waits three frames and then sets its Scrollbar's value to 1,
 * caching the component on first use.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ResetScrollbar : MonoBehaviour
{
    private Scrollbar scrollbar;

    private void OnEnable()
    {
        StartCoroutine(ResetScrollPosition());
    }

    IEnumerator ResetScrollPosition()
    {
        yield return null;
        yield return null;
        yield return null;
        if (scrollbar == null)
        {
            scrollbar = GetComponent<Scrollbar>();
        }

        scrollbar.value = 1;
    }
}

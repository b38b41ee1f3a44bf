/*
 * Hides objectToEnable at Start and shows it again after framesToWait frames; with 0 it reappears
 * in the same frame.
 */
using System.Collections;
using UnityEngine;

public class EnableGOAfterFrames : MonoBehaviour
{
    [SerializeField]
    private GameObject objectToEnable = null;

    [SerializeField]
    private int framesToWait = 1;

    private IEnumerator Start()
    {
        objectToEnable.SetActive(false);

        for(int i = 0; i < framesToWait; i++)
        {
            yield return null;
        }
        objectToEnable.SetActive(true);
    }
}

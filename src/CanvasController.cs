/*
 * Base class for the game's popup canvases: it shows and hides one canvas either at once or with a
 * coroutine that scales its background and fades its CanvasGroup. DoIn grows the background from
 * zero to 110% over duration, then settles it back to full size over overshootBackDuration. DoOut
 * shrinks and fades from full to zero over duration, then deactivates the canvas. EnableCanvas and
 * DisableCanvas cancel any running animation before starting the next. Both animations step by
 * Time.deltaTime, so they stall while Time.timeScale is 0.
 */
using System.Collections;
using UnityEngine;

public class CanvasController : MonoBehaviour
{
    [SerializeField] protected GameObject mainCanvasGo;
    [SerializeField] protected CanvasGroup canvasGroup;
    [SerializeField] protected Transform backgroundTransform;
    [SerializeField] protected UnityEngine.UI.CanvasScaler canvasScaler;
    /// <summary>
    /// Seconds for the main grow or shrink step.
    /// </summary>
    [SerializeField] protected float duration = .5f;
    [SerializeField] protected float overshootBackDuration = .22f;
    /// <summary>
    /// When set, DoIn holds alpha at 1 instead of fading it in.
    /// </summary>
    [SerializeField] protected bool doNotChangeAlphaIn;
    /// <summary>
    /// When set, DoOut leaves alpha as it is while the background shrinks.
    /// </summary>
    [SerializeField] protected bool doNotChangeAlphaOut;

    /// <summary>
    /// True while DoIn or DoOut runs; EnableCanvas and DisableCanvas use it to stop the old
    /// animation first.
    /// </summary>
    private bool isAnimating;

    /// <summary>
    /// Filled in Start, so a subclass that overrides Start must call base.Start before using them.
    /// </summary>
    protected UIManager uIManager;
    protected GameManager gameManager;

    protected virtual void Awake()
    {
        
    }
    
    protected virtual void Start()
    {
        uIManager = UIManager.Instance;
        gameManager = GameManager.Instance;
    }
    
    protected virtual IEnumerator DoIn()
    {
        isAnimating = true;
        canvasGroup.alpha = doNotChangeAlphaIn ? 1f : 0f;
        backgroundTransform.localScale = Vector3.zero;
        Vector3 targetScale = new Vector3(1.1f, 1.1f, 1.1f);
        mainCanvasGo.SetActive(true);
        // t runs from 0 to 1 as elapsed time over duration. It advances after the yield, so the
        // first frame shows scale and alpha at 0. E.g. duration 0.5 at 60 frames per second adds
        // about 0.033 a frame, about 30 frames in all.
        float t = 0;
        while (t < 1f)
        {
            backgroundTransform.localScale = Vector3.Lerp(Vector3.zero, targetScale, t);
            if (t < 1 && doNotChangeAlphaIn == false)
            {
                canvasGroup.alpha = t;
            }
            yield return null;
            t += Time.deltaTime / duration;
        }
        
        if (!doNotChangeAlphaIn)
        {
            canvasGroup.alpha = 1;
        }

        // A second pass from the 110% scale back to 1 gives the pop-in a short bounce.
        t = 0;
        while (t < 1)
        {
            backgroundTransform.localScale = Vector3.Lerp(targetScale, Vector3.one, t);
            yield return null;
            t += Time.deltaTime/ overshootBackDuration;
        }

        // Final values are set outright because the loops stop with t at or past the end, not
        // exactly on it.
        backgroundTransform.localScale = Vector3.one;
        isAnimating = false;
    }

    protected virtual IEnumerator DoOut()
    {
        isAnimating = true;
        if (!doNotChangeAlphaOut)
        {
            canvasGroup.alpha = 1;
        }

        backgroundTransform.localScale = Vector3.one;
        float t = 1f;
        
        while (t > 0f)
        {
            backgroundTransform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, t);
            if (!doNotChangeAlphaOut)
            {
                canvasGroup.alpha = t;
            }
            yield return null;
            t -= Time.deltaTime / duration;
        }

        if (!doNotChangeAlphaOut)
        {
            canvasGroup.alpha = 0;
        }

        backgroundTransform.localScale = Vector3.zero;
        mainCanvasGo.SetActive(false);
        isAnimating = false;
    }
    
    /// <summary>
    /// Tall screens with an aspect below 0.81, e.g. 9:16 portrait at 0.5625, match the reference
    /// width (0). Wider ones, e.g. 16:9 landscape at 1.78, match the height (1). Nothing changes
    /// when no scaler is assigned.
    /// </summary>
    protected void SetScalerMatchDependingOnResolution()
    {
        if (canvasScaler == null)
        {
            return;
        }
        
        canvasScaler.matchWidthOrHeight = Camera.main.aspect < .81f ? 0f : 1f;
    }

    /// <summary>
    /// Shows or hides without animation and without touching alpha or scale, so those keep whatever
    /// values the last animation or call left.
    /// </summary>
    public virtual void SimpleEnableDisableCanvas(bool enabledOrFalse)
    {
        SetScalerMatchDependingOnResolution();
        mainCanvasGo.SetActive(enabledOrFalse);
    }

    public virtual void EnableCanvas(bool doAnimate=true)                             //all child classes should call this base functionality
    {
        SetScalerMatchDependingOnResolution();
        if (isAnimating)
        {
            // StopAllCoroutines stops every coroutine on this component, including any a subclass
            // started.
            StopAllCoroutines();
            isAnimating = false;
        }
        if (doAnimate)
        {
            StartCoroutine(nameof(DoIn));
        }
        else
        {
            // The instant path forces alpha to 1 even when doNotChangeAlphaIn is set.
            canvasGroup.alpha = 1f;
            backgroundTransform.localScale = Vector3.one;
            mainCanvasGo.SetActive(true);
        }
    }

    public virtual void DisableCanvas(bool doAnimate=true)
    {
        if (isAnimating)
        {
            StopAllCoroutines();
            isAnimating = false;
        }
        if (doAnimate)
        {
            StartCoroutine(nameof(DoOut));
        }
        else
        {
            // Hides at once, leaving alpha and scale as they were.
            mainCanvasGo.SetActive(false);
        }
    }

    public virtual void SetDoNotChangeAlphaBools(bool doNotChangeIn, bool doNotChangeOut)
    {
        doNotChangeAlphaIn = doNotChangeIn;
        doNotChangeAlphaOut = doNotChangeOut;
    }
}

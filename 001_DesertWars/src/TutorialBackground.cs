/*
 * Full-screen dimming overlay for the tutorial: it fades its image alpha in and out with
 * coroutines, shows a bouncing arrow rotated for one of four sides, and raises OnBackgroundClick
 * on any pointer click on it. Fading out ends by hiding the overlay through Gui. Arrow position,
 * rotation and parent are set by the Tutorial that shows a step.
 */
using DraviBex.UI;
using System;
using UnityDI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TutorialBackground : MonoBehaviour, IPointerClickHandler
{
    /// <summary>
    /// Starts with an empty delegate so invoking it never meets a null.
    /// </summary>
    public Action OnBackgroundClick = delegate { };

    [SerializeField] private Image image;
	[SerializeField] private Transform arrow;
	[SerializeField] private RectTransform arrowSprite;

    [Dependency] private Gui _gui;

    private Vector2 pivotUp = new Vector2(0.5f, 0);
    private Vector2 anchorUp = new Vector2(0.5f, 1f);

    private float timer = 0;

    void Awake()
    {
        ContainerHolder.Container.BuildUp(this);
    }

    public void SetTransparent()
    {
        StopAllCoroutines();
        // Multiplying by alpha 0 keeps the RGB tint and makes the image fully clear; stopping
        // coroutines keeps a running fade from raising it again.
        image.color = image.color * new Color(1, 1, 1, 0);
    }

    public void FadeIn()
    {
        var color = image.color;
        color.a = 0;
        image.color = color;
        
        StopAllCoroutines();
        StartCoroutine(FadeInRoutine());
    }

    private System.Collections.IEnumerator FadeInRoutine()
    {
        var color = image.color;
        // Alpha rises at 1/1.5 per second to a cap of 0.5, so a fade from 0 lasts 0.75 s.
        while (color.a < 0.5f)
        {
            yield return null;
            color.a = Mathf.MoveTowards(color.a, 0.5f, Time.deltaTime / 1.5f);
            image.color = color;
        }
    }
    
    public void FadeOut(bool showFadeAnimation)
    {
        StopAllCoroutines();
	    if (showFadeAnimation)
	    {
            StartCoroutine(FadeOutRoutine());
	    }
	    else
	    {
            // Without animation the overlay is hidden at once.
            _gui.Hide<TutorialBackground>(false);
	    }
    }

    private System.Collections.IEnumerator FadeOutRoutine()
    {
        var color = image.color;
        // Alpha drops at 1.5 per second, so from 0.5 it reaches 0 in about a third of a second,
        // then the overlay is hidden.
        while (color.a > 0)
        {
            yield return null;
            color.a = Mathf.MoveTowards(color.a, 0, Time.deltaTime * 1.5f);
            image.color = color;
        }
        _gui.Hide<TutorialBackground>(false);
    }

	public void ShowArrowTop(Vector3 pos)
	{
		arrow.gameObject.SetActive(true);
		arrow.localPosition = pos;
		arrow.localRotation = Quaternion.Euler(0, 0, 0);
		// Resetting the timer starts each newly shown arrow at the top of its bounce.
		timer = 0;
	}

	public void ShowArrowDown(Vector3 pos)
	{
		arrow.gameObject.SetActive(true);
		arrow.localPosition = pos;
		arrow.localRotation = Quaternion.Euler(0, 0, 180);
		timer = 0;
	}

	public void ShowArrowRight(Vector3 pos)
	{
		arrow.gameObject.SetActive(true);
		arrow.localPosition = pos;
		arrow.localRotation = Quaternion.Euler(0, 0, -90);
		timer = 0;
	}

	public void ShowArrowLeft(Vector3 pos)
	{
		arrow.gameObject.SetActive(true);
		arrow.localPosition = pos;
		arrow.localRotation = Quaternion.Euler(0, 0, 90);
		timer = 0;
	}

	public void HideArrow()
	{
		arrow.gameObject.SetActive(false);
		// The hidden arrow is reparented back to this overlay, so it isn't left under a step's
		// target.
		AttachArrow(transform);
	}

	void Update()
	{
		// The timer advances 2 per second, so PingPong runs 0 to 1 and back in 1 s; f = 1 − p²
		// ranges 1 to 0, giving an offset of 75·f plus half the sprite height, for example p = 0.5
		// gives 56.25 + height/2.
		float f = Mathf.PingPong(timer, 1);
		f = 1 - f * f;

		arrowSprite.transform.localPosition = new Vector3(0, 75 * f + arrowSprite.rect.height / 2, 0);
		timer += Time.deltaTime * 2;
	}

	public void AttachArrow(Transform target)
	{
		arrow.transform.SetParent(target);
	}

	public void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)
	{
		OnBackgroundClick();
	}
}

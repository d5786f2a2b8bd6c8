/*
 * Drives the match HUD text: a pulsing countdown label, a big banner message with a background
 * image, a pre-match warm-up timer and a per-second match-start countdown. Label changes made
 * through ChangeWithTween swap the text and restart a short scale pulse. Timers and hints run as
 * coroutines started on the injected update provider, and the warm-up and start-countdown handles
 * are kept so they can be stopped later.
 */
using System;
using System.Collections;
using System.Text;
using DesertWars;
using DG.Tweening;
using DraviBex.Localization;
using DraviBex.Utils;
using TMPro;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

public class HUDMessage : MonoBehaviour
{
    [Dependency] private LocalizationData _localizationData;
    [Dependency] private UpdateProvider _updateProvider;
    

    [SerializeField] private Image _bigTextBG;
    [SerializeField] private TextMeshProUGUI _bigText;
    [SerializeField] private TextMeshProUGUI _countdownText;
    [SerializeField] private TextMeshProUGUI _matchStartCountdownText;

    [SerializeField] private Material _myTeamMaterial;
    [SerializeField] private Material _enemyTeamMaterial;

    /// <summary>
    /// The current pulse sequences, kept so the next change can complete and replace them.
    /// </summary>
    private Sequence _bigTextTween;
    private Sequence _countdownTextTween;

    private Coroutine WarmingTimerCoroutine;
    private Coroutine _startMatchCountdown;
    /// <summary>
    /// A reused buffer for the warm-up text, cleared by setting Length to 0 on each tick.
    /// </summary>
    private StringBuilder _stringBuilder = new StringBuilder(); 


    private void Awake()
    {
        // Fills the [Dependency] fields, which must be set before any method uses localization or
        // the update provider.
        ContainerHolder.Container.BuildUp(this);
    }

    /// <summary>
    /// The coroutines were started on the update provider rather than on this component, so they
    /// are stopped here by their handles.
    /// </summary>
    private void OnDestroy()
    {
        if (WarmingTimerCoroutine != null)
        {
            _updateProvider.StopCoroutine(WarmingTimerCoroutine);
        }

        if (_startMatchCountdown != null)
        {
            _updateProvider.StopCoroutine(_startMatchCountdown);
        }
    }

    public void SetCountdownTick(string text)
    {
        _countdownTextTween = ChangeWithTween(_countdownTextTween, _countdownText, text);
    }
    
    public void SetCountdownTick(string text, bool isMyTeam)
    {
        // The material sets the label's team styling, and false selects the enemy material.
        _countdownText.fontSharedMaterial = isMyTeam == false ? _enemyTeamMaterial : _myTeamMaterial;
        _countdownTextTween = ChangeWithTween(_countdownTextTween, _countdownText, text);
    }


    public void StartWarmingTimer(int amount, bool isBigText = false)
    {
        // Stopping the earlier run leaves only one timer writing to the big text.
        if (WarmingTimerCoroutine != null)
        {
            _updateProvider.StopCoroutine(WarmingTimerCoroutine);
        }

        // If this HUD is inactive, no timer starts and the old handle stays stored.
        if (gameObject.activeInHierarchy)
        {
            WarmingTimerCoroutine = _updateProvider.StartCoroutine(WarmingTimer(amount, isBigText));
        }
    }

    public void StopWarmingTimer(bool isBigText = false)
    {
        if (WarmingTimerCoroutine != null)
        {
            _updateProvider.StopCoroutine(WarmingTimerCoroutine);
        }
        _bigTextBG.enabled = false;
    }

    public void ShowHint(string text)
    {
        // Waits 2 seconds, shows the text for 4 seconds, then clears it, which also hides the
        // banner background.
        _updateProvider.StartCoroutine(DoShowHint(text, 4, 2));
    }

    private IEnumerator DoShowHint(string text, float duration, float delay)
    {
        yield return new WaitForSeconds(delay);
        SetBigText(text);
        yield return new WaitForSeconds(duration);
        SetBigText(string.Empty);
    }

    public void SetBigText(string text, float delay = 0)
    {
        // The background is shown only while there is text to display.
        _bigTextBG.enabled = string.IsNullOrEmpty(text) == false;
        _bigTextTween = ChangeWithTween(_bigTextTween, _bigText, text);
    }

    private IEnumerator WarmingTimer(int remainTime, bool isBigText = false)
    {
        _bigTextBG.enabled = true;
        // Ticks once per second down to 0 inclusive, so 2 shows 2, 1 and 0 seconds, then one
        // second later clears the text and hides the background.
        while (remainTime >= 0)
        {
            _stringBuilder.Length = 0;
            // The text is the localized prefix, a localized separator and the formatted remaining
            // time.
            _stringBuilder.Append(_localizationData.Get("TimeUntilMatch"));
            _stringBuilder.Append(_localizationData.Get(" "));
            _stringBuilder.Append(StringCache.FormatTime( TimeSpan.FromSeconds(remainTime), _localizationData));
            _bigText.SetText(_stringBuilder);

            remainTime--;
            yield return new WaitForSeconds(1);
        }
        _stringBuilder.Length = 0;
        _stringBuilder.Append(_localizationData.Get(" "));
        _bigText.SetText(_stringBuilder);

        _bigTextBG.enabled = false;
    }

    public void BeginStartingMatchCountdown(int duration)
    {
        // The handle is stored so OnDestroy can stop the countdown.
        _startMatchCountdown = _updateProvider.StartCoroutine(StartingMatchCountdown(duration));
    }


    public IEnumerator StartingMatchCountdown(int amount, bool isBigText = false)
    {
        var timeLeft = amount;
        // For example, an amount of 3 shows 3, 2 and 1 a second apart, then pulses an empty label,
        // and after one more second clears it directly.
        while (timeLeft >= 0)
        {
            if (timeLeft > 0)
            {
                _bigTextTween = ChangeWithTween(_bigTextTween, _matchStartCountdownText,
                    StringCache.ToStringFast(timeLeft));
            }
            else
            {
                _bigTextTween = ChangeWithTween(_bigTextTween, _matchStartCountdownText, string.Empty);
            }

            timeLeft--;
            yield return new WaitForSeconds(1);
        }

        _matchStartCountdownText.text = string.Empty;
    }
    public static Sequence ChangeWithTween(Sequence sequence, TextMeshProUGUI label, string text)
    {
        if (label.text != text)
        {
            label.text = text;
        }

        // Kill(true) completes the old pulse, so the label is back at full scale before the new
        // pulse starts and two sequences never drive the scale at once.
        sequence?.Kill(true);
        Sequence newScaleTween = DOTween.Sequence();
        // The label scales up to 1.5 over 0.05 s, then back to 1 over 0.2 s.
        newScaleTween.Append(label.transform.DOScale(1.5f, 0.05f));
        newScaleTween.Append(label.transform.DOScale(1, 0.2f));
        return newScaleTween;
    }

    public void Clear()
    {
        // Only the background is hidden here; the text and any running timers stay as they are.
        _bigTextBG.enabled = false;
    }
}

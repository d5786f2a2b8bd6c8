/*
 * Fades a CanvasGroup in each time the object is enabled and fades it out before going back or
 * hiding through Gui. Both directions run through one stored tween that is killed before a new one
 * starts, so an older fade can't keep changing alpha. Fade time scales with the remaining alpha
 * distance.
 */
using DG.Tweening;
using DraviBex.UI;
using System;
using UnityDI;
using UnityEngine;

namespace DesertWars
{
    public class AnimatedShowHide : MonoBehaviour
    {
        [Dependency] private Gui _gui;
        [SerializeField] private CanvasGroup _canvasGroup;
        private Tweener _tweener;
        /// <summary>
        /// Seconds per full unit of alpha: a fade from 0 to 1 lasts 0.3 s.
        /// </summary>
        private float _tweenSpeed = 0.3f;

        private void KillTweener()
        {
            if (_tweener != null)
            {
                _tweener.Kill();
                _tweener = null;
            }
        }

        void Awake()
        {
            // Starts invisible so nothing flashes before the fade-in tween begins.
            _canvasGroup.alpha = 0f;
        }
        // Use this for initialization
        void Start()
        {
            // _gui is only injected here, after Awake and OnEnable have run.
            ContainerHolder.Container.BuildUp(this);
        }

        void OnDestroy()
        {
            KillTweener();
        }

        void OnEnable()
        {
            // Resets alpha to 0 on every enable, so each show fades in from fully transparent.
            _canvasGroup.alpha = 0f;
            KillTweener();
            _tweener = DOTween.To(() => _canvasGroup.alpha, x => _canvasGroup.alpha = x, 1, DurationToValue(1));
        }

        /// <summary>
        /// Duration is the distance left times _tweenSpeed; hiding from alpha 0.5 takes 0.5 × 0.3 =
        /// 0.15 s, and a target already reached gives zero.
        /// </summary>
        private float DurationToValue(float target)
        {
            return Mathf.Abs(_canvasGroup.alpha - target) * _tweenSpeed;
        }

        public void Back()
        {
            HideAnim(() => _gui.GoBack());
        }

        public void Hide()
        {
            HideAnim(() => _gui.Hide(gameObject, false));
        }

        private void HideAnim(Action onComplete)
        {
            KillTweener();
            // The Gui call passed in runs only after the fade ends; killing this tween first
            // (OnEnable or OnDestroy) means that call never happens.
            _tweener = DOTween.To(() => _canvasGroup.alpha, x => _canvasGroup.alpha = x, 0, DurationToValue(0)).OnComplete(()=>onComplete());
        }
    }
}

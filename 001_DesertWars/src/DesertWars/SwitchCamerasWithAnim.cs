/*
 * Slides the main camera's viewport sideways with a DOTween animation to reveal or hide a second
 * camera registered on an injected camera stack. Show pushes that camera, enables the main camera
 * and tweens its rect.x towards -0.99. Hide tweens rect.x back to 0, then removes and disables the
 * camera. All animation goes through TweenCamera, which keeps at most one tweener alive.
 */
using DG.Tweening;
using UnityDI;
using UnityEngine;

namespace DesertWars
{
    public class SwitchCamerasWithAnim : MonoBehaviour
    {
        [SerializeField] private Camera _camera;
        
        [Dependency]
        private CameraStack _stack;

        private Camera _menuCamera;
        private Tweener _tweener;
        private bool inGarage = false;
        private FixUIDisappear fixUIDisappear = null;

        [SerializeField] private float _animationDuration = 0.5f;

        private void Start()
        {
            // Injection must run before Hide, whose completion callback uses _stack.
            ContainerHolder.Container.BuildUp(this);
            Hide();
            fixUIDisappear = GameObject.FindObjectOfType<FixUIDisappear>();
        }

        private void OnDestroy()
        {
            if (!(_tweener is null))
            {
                _tweener.Kill();
                _tweener = null;
            }
        }

        private void Update()
        {
            // F6 and F7 move the viewport to 0 or 1 without touching the stack or the enabled
            // state of either camera.
            if (Input.GetKeyDown(KeyCode.F6))
            {
                TweenCamera(0);
            }
            
            if (Input.GetKeyDown(KeyCode.F7))
            {
                TweenCamera(1);
            }
        }

        public void Show()
        {
            // A second Show while already shown is ignored, so the camera is not pushed twice.
            if (inGarage)
            {
                return;
            }
            
            _stack.Push(_camera);

            if (_menuCamera == null)
            {
                _menuCamera = GameObject.FindWithTag ("MainCamera").GetComponent<Camera>();
            }
            
            _menuCamera.enabled = true;
            
            // At -0.99 the main camera's viewport sits almost entirely left of the screen; it is
            // disabled only once the slide finishes.
            TweenCamera(-0.99f)
                .OnStart(() =>
                {
                    _camera.enabled = true;
                    
                    if (fixUIDisappear)
                        fixUIDisappear.enabled = true;
                })
                .OnComplete(() =>
                {
                    _menuCamera.enabled = false;
                    
                    if (fixUIDisappear)
                        fixUIDisappear.enabled = false;
                });
            
            inGarage = true;
        }

        public void Hide()
        {
            if (fixUIDisappear)
                fixUIDisappear.enabled = true;
            TweenCamera(0)
                .OnComplete(() =>
                    {
                        _stack.RemoveCamera(_camera);
                        _camera.enabled = false;
                        if (fixUIDisappear)
                            fixUIDisappear.enabled = false;
                    });
            
            inGarage = false;
        }

        private Tweener TweenCamera(float targetValue)
        {
            // A killed tweener does not run its OnComplete, so an interrupted Show or Hide skips
            // its final camera switch.
            if (!(_tweener is null))
            {
                _tweener.Kill();
                _tweener = null;
            }
            
            if (_menuCamera == null)
            {
                _menuCamera = GameObject.FindWithTag ("MainCamera").GetComponent<Camera>();
            }
            
            // Camera.rect is a struct, so each step writes a whole new Rect with only x changed.
            _tweener = DOTween.To(() => _menuCamera.rect.x,
                (float x) => _menuCamera.rect = new Rect(x, _menuCamera.rect.y,
                    _menuCamera.rect.width, _menuCamera.rect.height), targetValue, _animationDuration);

            return _tweener;
        }
    }
}

/*
 * Shows king chest star progress out of 25 and closes from its close button or from a tap outside.
 * Listeners are attached in OnEnable and removed in OnDisable, so reopening does not stack them.
 * The progress text is rebuilt on each enable; for example, 7 stars gives the colored count
 * followed by "/25".
 */
using DraviBex.Localization;
using DraviBex.SharedLogic.Modules;
using DraviBex.UI;
using TMPro;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace DesertWars
{
    public class SuperChestPopupScreen : MonoBehaviour
    {
        [SerializeField]
        private Button _closeOnTapAnywhere;
        [SerializeField]
        private Button _closeButton;
        [SerializeField]
        private TextMeshProUGUI _progressText;

        [Dependency]
        private Gui _gui;
        [Dependency]
        private LocalizationData _localizationData;
        [Dependency]
        private KingChestModule _kingChestModule;

        private void Awake()
        {
            ContainerHolder.Container.BuildUp(this);
        }

        private void OnEnable()
        {
            _closeOnTapAnywhere.onClick.AddListener(CloseOnTapAnywhere);
            _closeButton.onClick.AddListener(Close);
            _progressText.text = $"<color=#74E3E8FF>{_kingChestModule.Stars}</color>/{25}";
        }

        private void OnDisable()
        {
            _closeOnTapAnywhere.onClick.RemoveAllListeners();
            _closeButton.onClick.RemoveAllListeners();
        }

        private void CloseOnTapAnywhere()
        {
            // An outside tap is reported to game statistics under this type's name before the
            // popup closes.
            GameStatistics.OnOutsideClick(GetType().Name);
            Close();
        }

        private void Close()
        {
            _gui.Hide(gameObject, false);
        }
    }
}

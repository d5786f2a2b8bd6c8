/*
 * Profile screen whose dependencies are filled by the container. On Awake it adds a click sound to
 * every child button, inactive ones included. Close hides the screen through the Gui, and a helper
 * turns a distance in meters into a localized miles string.
 */
using DarkTonic.MasterAudio;
using DraviBex.Localization;
using DraviBex.SharedLogic.Modules;
using DraviBex.UI;
using TMPro;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace DesertWars
{
    public class ProfileScreen : MonoBehaviour
    {
        [Dependency]
        private Gui _gui;
        
        [Dependency]
        private ExperienceModule _experienceModule;

        [Dependency]
        private LocalizationData _localizationData;

        [SerializeField] 
        private Text _playerName;
        
        [SerializeField] 
        private Text _level;
        
        [SerializeField] 
        private Text _cups;
        
        [SerializeField] 
        private Text _totalKills;
        
        [SerializeField] 
        private Text _totalDeaths;
        
        [SerializeField] 
        private Text _killDeathCoeff;
        
        [SerializeField] 
        private Text _travelledDistance;
        
        [SerializeField] 
        private Text _playedGames;
        
        [SerializeField] 
        private Text _credits;
        
        [SerializeField] 
        private Text _crystalls;

        private void Awake()
        {
            UnityDI.ContainerHolder.Container.BuildUp(this);
            // Passing true includes inactive children, so buttons that are hidden at Awake also
            // get the click sound.
            foreach (var button in GetComponentsInChildren<Button>(true))
            {
                button.onClick.AddListener(() => MasterAudio.PlaySound("UiClick"));
            }
        }

        private string FormatTravelledDistance(int distanceMeters)
        {
            // This value is kilometres despite the variable's name; the next line divides by
            // 1.60934, so 5000 m becomes 5 and then about 3.11 miles.
            var miles = distanceMeters / 1000.0f;
            return string.Format(_localizationData.Get("distance_in_miles"), miles / 1.60934f);
        }

        public void Close()
        {
            _gui.Hide(gameObject);
        }
    }
}

/*
 * Fills one row of the battle result table from a PlayerResult. Kills, deaths, score and name come
 * straight from the result. The league icon and level depend on whether the row belongs to the
 * local player. Opponents get GetFakeLeagueIconForOpponents and a random level near the player's
 * own, and the add-friend button always ends up hidden.
 */
using DraviBex.ServerClientUtils;
using TMPro;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace DesertWars
{
public class ResultScoreItem : MonoBehaviour
{
    [Dependency] private HonorPointsCalculator _honorPointsCalculator;
    [Dependency] private DraviBex.SharedLogic.Modules.ExperienceModule _experienceModule;
    [Dependency] private BattleResultsCollector _battleResultsCollector;

    [SerializeField] private TextMeshProUGUI _levelText;
    [SerializeField] private TextMeshProUGUI _nicknameText;
    [SerializeField] private TextMeshProUGUI _killsText;
    [SerializeField] private TextMeshProUGUI _deathsText;
    [SerializeField] private TextMeshProUGUI _scoreText;
    [SerializeField] private Image _leagueIcon;
    [SerializeField] private GameObject _mvpContainer;
    [SerializeField] private Button _addFriendButton;

    public void ApplyPlayerResult(PlayerResult result)
    {
        // This is the only place the [Dependency] fields are filled, so it has to run before they
        // are read below.
        ContainerHolder.Container.BuildUp(this);
        _killsText.text = StringCache.ToStringFast(result.Kills);
        _deathsText.text = StringCache.ToStringFast(result.Deaths);       
        _scoreText.text = StringCache.ToStringFast(result.Score);
        _nicknameText.text = result.Name;
        var deserveHonorPoints = _battleResultsCollector.PlayerId == result.UnitId;
        _leagueIcon.sprite = deserveHonorPoints
            ? _honorPointsCalculator.GetLeagueIcon()
            : _honorPointsCalculator.GetFakeLeagueIconForOpponents();

        var opponentLevel = _experienceModule.Level;
        if (!deserveHonorPoints)
        {
            // The opponent level is drawn around the player's level ±3, floored at 1 and
            // truncated. Level 5 gives a float in 2..8, mostly 2 to 7 after the cast; level 2
            // gives 1..5, mostly 1 to 4.
            opponentLevel = (int)Random.Range(Mathf.Max(1f, opponentLevel - 3f), opponentLevel + 3f);
        }
        _levelText.text = StringCache.ToStringFast(opponentLevel);
        _addFriendButton.interactable = false;
        _addFriendButton.gameObject.SetActive(false);
        // The MVP badge shows when the collector marks this unit as its team's MVP.
        var isMvp = _battleResultsCollector.IsTeamMvp(result.UnitId);
        _mvpContainer.SetActive(isMvp);
    }
}
}

/*
 * Maps a Photon player to a team through the scoreboard holder, which is resolved from the
 * container on the first call and then cached.
 */
using DesertWars;
using TestPlugins.DesertWars.Protobuff;
using UnityDI;

public static class TeamExtensions
{
    private static ScoreboardStateHolder _scoreboardStateHolder;

    public static Team GetTeam(this PhotonPlayer player)
    {
        if(_scoreboardStateHolder == null)
        {
            _scoreboardStateHolder = ContainerHolder.Container.Resolve<ScoreboardStateHolder>();
        }
        return _scoreboardStateHolder.GetTeam(player.ID);
    }
}

/*
 * Activates the scene's game-mode object that matches the static GameMode and keeps it in step
 * when that value changes. Start and Update each turn on either the tutorial object or the
 * GameModeBase whose Mode matches, with Update first turning all of them off. instance is set when
 * a mode is activated and cleared in OnDestroy. IsGameModeSwitched lets components such as
 * GameModeDependent wait until the active object agrees with GameMode.
 */
using System.Linq;
using DesertWars;
using UnityEngine;

public class GameModePicker : MonoBehaviour
{
    public static GameMode GameMode = GameMode.TeamDeathmatch;

    private static GameMode[] _dumbModes = new[] { GameMode.TutorialMission, GameMode.DebugScene };

    public static GameModePicker instance;

    private GameMode currentGameMode;

    [SerializeField]
    private GameModeBase[] gameModes;

    [SerializeField]
    private TutorialGameMode tutorialGameMode;

    public static bool IsGameModeSwitched
    {
        // && binds tighter than ||, so this is true when the instance's current mode matches
        // GameMode, or unconditionally for the modes in _dumbModes.
        get { return instance != null && instance.currentGameMode == GameMode || _dumbModes.Contains(GameMode); }
    }

    void Start()
    {
        currentGameMode = GameMode;
        if (GameMode == GameMode.TutorialMission)
        {
            tutorialGameMode.gameObject.SetActive(true);
        }
        else
        {
            GameModeBase mode = GameModeObject;
            if (mode != null)
            {
                instance = this;
                mode.gameObject.SetActive(true);
            }
        }
    }

    void OnDestroy()
    {
        instance = null;
    }

    public static GameModeBase GameModeController
    {
        get
        {
            if (instance == null)
            {
                return null;
            }

            return instance.GameModeObject;
        }
    }

    public GameModeBase GameModeObject
    {
        get
        {
            for (int i = 0; i < gameModes.Length; i++)
            {
                // Linear search for the first configured mode whose Mode equals GameMode; if none
                // matches, it logs an error and returns null.
                if (gameModes[i].Mode == GameMode)
                {
                    return gameModes[i];
                }
            }

            Debug.LogError("Missing " + GameMode.ToString() + " object in scene");
            return null;
        }
    }

    void Update()
    {
        // Changes to the static GameMode are detected by polling here every frame.
        if (currentGameMode != GameMode)
        {
            foreach (GameModeBase gameMode in gameModes)
            {
                gameMode.gameObject.SetActive(false);
            }
            tutorialGameMode.gameObject.SetActive(false);

            currentGameMode = GameMode;
            instance = this;
            if (GameMode == GameMode.TutorialMission)
            {
                tutorialGameMode.gameObject.SetActive(true);
            }
            else
            {
                GameModeBase mode = GameModeObject;
                if (mode != null)
                {
                    mode.gameObject.SetActive(true);
                }

                Debug.LogError("GameMode set to " + GameMode);
            }
        }
    }
}

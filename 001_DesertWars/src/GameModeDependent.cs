/*
 * Turns its game object on or off to match the selected game mode. Start polls each frame until
 * GameModePicker reports the switch, then calls SetActive only when the current state disagrees
 * with EnabledInGameModes, and finally sets Initialized.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

internal class GameModeDependent : MonoBehaviour
{
    public bool Initialized { get; private set; }

    public GameMode[] EnabledInGameModes;

    private IEnumerator Start()
    {
        while (!GameModePicker.IsGameModeSwitched)
        {
            yield return null;
        }

        bool enable = EnabledInGameModes.Contains(GameModePicker.GameMode);
        if (gameObject.activeSelf ^ enable)
        {
            gameObject.SetActive(enable);
        }

        Initialized = true;
    }
}

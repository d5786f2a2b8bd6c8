/*
 * Checks the name typed into the input field and, if it passes, sends it to the shared logic as
 * the new player name; otherwise it writes the reason into the status line. Close hands the screen
 * back to the Gui.
 */
using DraviBex.SharedLogicClient;
using DraviBex.UI;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace DesertWars
{
    public class ChangeNameScreen : MonoBehaviour
    {
        [Dependency] private Gui _gui;
        [SerializeField] private InputField _inputField;
        [SerializeField] private Text _statusLine;

        private void Start()
        {
            // Injects _gui, which Close needs.
            ContainerHolder.Container.BuildUp(this);
        }

        /// <summary>
        /// Checks run in order and stop at the first failure: empty, then under 5 characters, then
        /// over 12, then the word filter. So "Bob" gets the too-short message, and 5 to 12
        /// characters are allowed.
        /// </summary>
        public void TrySetNewName()
        {
            if (string.IsNullOrEmpty(_inputField.text))
            {
                _statusLine.text = "Error: empty name";
                return;
            }

            if (_inputField.text.Length < 5)
            {
                _statusLine.text = "Name is too short, 5 symbols at least";
                return;
            }

            if (_inputField.text.Length > 12)
            {
                _statusLine.text = "Your name is too long. You can use only 12 symbols";
                return;
            }

            if (BadWordsFilter.IsBadWord(_inputField.text))
            {
                _statusLine.text = "You can't use this name. Pick another one.";
                return;
            }

            SharedLogicCommand.PlayerIdentity.SetPlayerName(_inputField.text);
        }

        public void Close()
        {
            _gui.Close(gameObject);
        }
    }
}

/*
 * Tags a tutorial popup object with the TutorialStep it belongs to, which Tutorial.ShowStep
 * compares with CurrentStep to choose which popups to activate.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialPopup : MonoBehaviour
{
	public TutorialStep step;
}

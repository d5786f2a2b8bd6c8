/*
 * Labels an offscreen marker with the distance from the player car to the aligned target, rounded
 * down to tens of meters. When the score is positive, it also shows the score with a cube sprite.
 * The text refreshes about once per second in a coroutine, and Update counter-rotates the cube
 * graphic each frame.
 */
using System;
using System.Collections;
using System.Text;
using DesertWars;
using DraviBex.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class OffscreenIndicator : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI _scores;
    [SerializeField] private Transform _cubes;

    private AlignToWorldObject _aligner;

    private int _scoresAmount = -1;
    public int Score
    {
        set
        {
            // Zero or negative scores, including the initial -1, show only the distance.
            if (value == _scoresAmount)
            {
                return;
            }

            _scoresAmount = value;
        }
    }

    private StringBuilder _stringBuilder = new StringBuilder(64, 64);

    private void Awake()
    {
        _aligner = GetComponent<AlignToWorldObject>();
        _scores.SetText(string.Empty);
    }

    private void OnEnable()
    {
        // The coroutine runs on this object, so deactivating the GameObject ends it and enabling
        // it again restarts it.
        StartCoroutine(EverySecondUpdate());
    }

    private IEnumerator EverySecondUpdate()
    {
        while (true)
        {
            if (_aligner != null && _aligner.Target && CarScript.Player)
            {
                _stringBuilder.Length = 0;
                var distance = (int) ((_aligner.Target.position - CarScript.Player.transform.position).magnitude);
                // Truncates to a multiple of 10, so a distance of 137.6 becomes 137 and then 130.
                distance = (distance / 10) * 10;
                if (_scoresAmount > 0)
                {
                    _stringBuilder.ConcatFormat("<sprite name=cubes><color=#02B5FFFF>{0}</color>\n<size=70%>{1}m",
                        _scoresAmount, distance);
                }
                else
                {
                    _stringBuilder.ConcatFormat("<size=70%>{0}m", distance);
                }

                _scores.SetText(_stringBuilder);
            }

            // The random wait keeps several indicators from refreshing in the same frame.
            yield return new WaitForSeconds(Random.Range(0.8f, 1.2f));
        }
    }

    private void Update()
    {
        _cubes.rotation = Quaternion.Euler(0f, 0f, -_aligner.transform.rotation.z);
    }
}

/*
 * Spinner strip for chest rarities. Spin rotates the grid's children until the target rarity is
 * first. Update then scrolls the grid left while speed decays, moving the first cell to the end
 * each time a full cell width passes. Once slow enough it stops, plays a glow on the second child
 * and calls the done callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class Roulette : MonoBehaviour
{
    private readonly string[] chestRarities = {"Common", "Rare", "Epic", "Legendary"};

    public GridLayoutGroup grid;
    private Vector2 startingPos;
    private float speed;
    private const float baseSpeed = 3000.0f;
    private int count;
    private Action _onDone;
    private Animation currentAnimation;

    public void Spin(ChestType type, Action onDone)
    {
        speed = baseSpeed;
        count = 0;
        grid.transform.localPosition = startingPos;
        _onDone = onDone;
        while (true)
        {
            var entry = grid.transform.GetChild(0);
            // The target name is chestRarities[(2 + type) % 4]: type 0 gives Epic, and type 2
            // wraps to Common.
            if (entry.name != chestRarities[(2 + (int) type) % 4])
                entry.SetAsLastSibling();
            else
            break;
        }

    }

    void Start()
    {
        startingPos = grid.transform.localPosition;
    }

    void Update()
    {
        // Speed 0 means idle, which is the state before any Spin and after stopping.
        if (speed == 0)
        {
            return;
        }

        grid.transform.localPosition -= Vector3.right * speed * Time.deltaTime;
        if (grid.transform.localPosition.x < startingPos.x - grid.cellSize.x)
        {
            grid.transform.GetChild(0).SetAsLastSibling();
            grid.transform.localPosition += Vector3.right * grid.cellSize.x;
            // Below 200 the strip stops on a cell boundary; the check below stops it anywhere once
            // decay drops it under 50.
            if (speed < 200)
            {
                speed = 0;
                StartCoroutine(Animate());
                return;
            }
        }

        speed *= Mathf.Exp(-1.046f * Time.deltaTime);
        if (speed < 50)
        {
            speed = 0;
            StartCoroutine(Animate());
            return;
        }
    }

    private IEnumerator Animate()
    {
        currentAnimation = grid.transform.GetChild(1).GetComponent<Animation>();
        currentAnimation.enabled = true;
        currentAnimation.Play("roulette_glow");
        while (currentAnimation.IsPlaying("roulette_glow"))
        {
            yield return null;
        }
        currentAnimation.Stop();
        currentAnimation.enabled = false;
        Image glowImage = currentAnimation.transform.Find("Glow").GetComponent<Image>();
        Color color = glowImage.color;
        color.a = 0;
        glowImage.color = color;
        _onDone();
    }
}

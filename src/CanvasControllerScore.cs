/*
 * Writes the given score into the on-screen text as "Score: N".
 */
using UnityEngine;
using TMPro;

public class CanvasControllerScore : CanvasController
{
    [SerializeField] private TMP_Text gameScoreText;

    public void UpdateScore(int score)
    {
        gameScoreText.text = "Score: " + score;
    }
}

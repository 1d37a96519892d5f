/*
 * Keeps the running score, refreshes its label every frame, and spawns a floating change indicator
 * for each update.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreManager : MonoBehaviour
{
    public int Score { get; internal set; }
    public Text ScoreText;
    public GameObject ScoreHighlightPrefab;

    // Update is called once per frame
    void Update()
    {
        ScoreText.text = "Score: " + Score;
    }

    public void UpdateScore(int deltaScore)
    {
        Score += deltaScore;
        
        GameObject scoringText = Instantiate(ScoreHighlightPrefab, transform);
        scoringText.GetComponent<DeltaScoreEvent>().DeltaScore = deltaScore;
        // Set before the instance's Start runs; each indicator lasts 1.3 to 2.7 seconds.
        scoringText.GetComponent<DeltaScoreEvent>().Duration = UnityEngine.Random.Range(1.3f, 2.7f);
    }
}

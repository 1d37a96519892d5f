/*
 * Shows a floating score change that drifts up or down and then destroys itself; ScoreManager sets
 * DeltaScore and Duration right after instantiating it, before Start runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class DeltaScoreEvent : MonoBehaviour
{
    public int DeltaScore;
    public Text ScoreText;
    public float Duration;
    private float StartTime;
    private Vector3 InitialOffset;

    // Start is called before the first frame update
    void Start()
    {
        StartTime = Time.time;
        // Positive values get an explicit plus sign; negatives already carry their minus, and zero
        // shows as 0.
        ScoreText.text = (DeltaScore > 0 ? "+" : "") + DeltaScore;
        InitialOffset = new Vector3(UnityEngine.Random.Range(60, 180), UnityEngine.Random.Range(-60, 60), 0);
        transform.localPosition = InitialOffset;
    }

    // Update is called once per frame
    void Update()
    {
        // Fraction of Duration elapsed, e.g. 0.5 s into a 2 s Duration gives 0.25; a zero delta
        // takes the downward branch.
        var Ease = (Time.time - StartTime) / Duration;
        if (DeltaScore > 0)
        {
            transform.localPosition = new Vector3(InitialOffset.x,
                Mathf.SmoothStep(InitialOffset.y, 60, Ease),
                0);
        }
        else
        {
            transform.localPosition = new Vector3(InitialOffset.x,
                Mathf.SmoothStep(InitialOffset.y, -60, Ease),
                0);
        }

        if (Ease >= 1)
        {
            Destroy(gameObject);
        }
    }
}

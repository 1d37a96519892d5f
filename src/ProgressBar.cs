/*
 * Animates a three-segment progress bar between four circle markers. OnEnable resets every image
 * to one color. UpdateProgress then starts the fill coroutine for station 1, 2 or 3; each fills
 * its segment over the given seconds and, on finishing, swaps the circle at that segment's end to
 * the full sprite. Only one fill runs at a time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ProgressBar : MonoBehaviour
{
    [SerializeField] public Text S1;
    [SerializeField] public Text S2;
    [SerializeField] public Text S3;
    [SerializeField] public Text S4;
    

    [SerializeField] private Image Fill;
    [SerializeField] private Image Fill2;
    [SerializeField] private Image Fill3;
    [SerializeField] private Image Bar;
    [SerializeField] private Image Bar2;
    [SerializeField] private Image Bar3;

    [SerializeField] private Image Circle1;
    [SerializeField] private Image Circle2;
    [SerializeField] private Image Circle3;
    [SerializeField] private Image Circle4;

    [SerializeField] private Color bckgr_color;
    [SerializeField] private Color color;
    public Sprite circleFull;

    private float currentAmount;
    private Coroutine routine;

    void OnEnable()
    {
         InitColor();
         currentAmount =0;
    }

    /// <summary>
    /// S1 alone takes the background color; every other image and text takes color.
    /// </summary>
    void InitColor()
    {
        this.Circle1.color = color;
        this.Circle2.color = color;
        this.Circle3.color = color;
        this.Circle4.color = color;
        this.Fill.color = color;
        this.Fill2.color = color;
        this.Fill3.color = color;
        this.Bar.color = color;
        this.Bar2.color = color;
        this.Bar3.color = color;
        S1.color = bckgr_color;
        S2.color = color;
        S3.color = color;
        S4.color = color;
    }

    public void UpdateProgress(int stationIndex, float duration)
    {
        // Stopping the previous fill leaves its segment part-filled and its circle unchanged.
        if(null != routine)
            StopCoroutine(routine);

        // Indices other than 1 to 3 start nothing, but a running fill is still stopped.
        if(stationIndex == 1)
        {
            routine = StartCoroutine(FillRoutine(duration));
        }

        if(stationIndex == 2)
        {     
            routine = StartCoroutine(FillRoutine2(duration));
        }        

        if(stationIndex == 3)
        {
            routine = StartCoroutine(FillRoutine3(duration));
        }
    }

    IEnumerator FillRoutine(float duration)
    {
        float time = 0;
        // Fill fraction is elapsed time over duration, e.g. 0.5 s of a 2 s duration gives 0.25; a
        // zero duration skips the loop and swaps the circle at once.
        while(time < duration)
        {
            time += Time.deltaTime;
            var newAmount = time/duration;

            Fill.fillAmount = newAmount;

            yield return null;
        }
        // Segment 1 ends at the second circle, so its completion marks Circle2.
        Circle2.GetComponent<Image>().sprite = circleFull;
    }

    IEnumerator FillRoutine2(float duration)
    {
        float time = 0;
        while(time < duration)
        {
            time += Time.deltaTime;
            var newAmount = time/duration;

            Fill2.fillAmount = newAmount;

            yield return null;
        }
        Circle3.GetComponent<Image>().sprite = circleFull;
    }

    IEnumerator FillRoutine3(float duration)
    {
        float time = 0;
        while(time < duration)
        {
            time += Time.deltaTime;
            var newAmount = time/duration;

            Fill3.fillAmount = newAmount;

            yield return null;
        }
        Circle4.GetComponent<Image>().sprite = circleFull;
    }
}

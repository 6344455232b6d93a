/*
 * Counts elapsed time up to duration through DoUpdate or DoFixedUpdate, which the owner must call
 * each frame. currentTime stops advancing once it reaches duration.
 */
using UnityEngine;

public class Timer
{
    public float duration;

    private float currentTime = 0;

    public Timer(float durationInSeconds, bool ready = true)
    {
        this.duration = durationInSeconds;
        // Passing ready = false starts the timer already done. The default starts it counting from
        // zero.
        if (!ready)
            currentTime = duration;
    }

    public void Reset() {
        currentTime = 0;
    }

    public void Reset(float newDuration) {
        duration = newDuration;
        currentTime = 0;
    }

    public void DoUpdate() {
        if (!IsDone())
        {
            // One frame's step can carry currentTime past duration, so TimeLeft can come out
            // slightly negative.
            currentTime += Time.deltaTime;
        }
    }

    public void DoFixedUpdate()
    {
        if (!IsDone())
        {
            currentTime += Time.fixedDeltaTime;
        }
    }

    public bool IsDone()
    {
        return currentTime >= duration;
    }

    public float TimeLeft()
    {
        return duration - currentTime;
    }

    public void Finish()
    {
        currentTime = duration;
    }

    public void Extend(float f) 
    {
        // Extending a finished timer makes it not done again, so it resumes counting.
        duration += f;
    }
}

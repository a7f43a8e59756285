using UnityEngine;

/// <summary>
/// While enabled, moves one value of its own object from From to To over Duration, once or back
/// and forth. One that plays once turns itself off at its end, so the next enable plays it again.
/// </summary>
public abstract class XTween : MonoBehaviour
{
    public Vector3 From;
    public Vector3 To;
    public float Duration = 0.5f;
    public bool PingPong;
    float Elapsed;

    void OnEnable()
    {
        Elapsed = 0;
        Apply(From);
    }

    void Update()
    {
        Elapsed += Time.deltaTime;
        float t = Elapsed / Duration;
        if (PingPong)
        {
            t %= 2;
            if (t > 1)
            {
                t = 2 - t;
            }
        }
        else if (t >= 1)
        {
            t = 1;
            enabled = false;
        }
        Apply(From + (To - From) * t);
    }

    protected abstract void Apply(Vector3 value);
}

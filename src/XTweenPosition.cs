using UnityEngine;

/// <summary>
/// Tweens its object's local position.
/// </summary>
public class XTweenPosition : XTween
{
    protected override void Apply(Vector3 value)
    {
        transform.localPosition = value;
    }
}

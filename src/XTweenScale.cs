using UnityEngine;

/// <summary>
/// Tweens its object's scale.
/// </summary>
public class XTweenScale : XTween
{
    protected override void Apply(Vector3 value)
    {
        transform.localScale = value;
    }
}

using UnityEngine;

/// <summary>
/// Tweens its object's rotation (about z when only From.z and To.z differ).
/// </summary>
public class XTweenRotation : XTween
{
    protected override void Apply(Vector3 value)
    {
        transform.localEulerAngles = value;
    }
}

using UnityEngine;

/// <summary>
/// Tweens its object's rotation about z, from From.z to To.z.
/// </summary>
public class XTweenRotation : XTween
{
    protected override void Apply(Vector3 value)
    {
        Vector3 angles = transform.localEulerAngles;
        angles.z = value.z;
        transform.localEulerAngles = angles;
    }
}

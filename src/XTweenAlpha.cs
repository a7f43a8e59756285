using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tweens the alpha of its object's graphic, from From.x to To.x.
/// </summary>
public class XTweenAlpha : XTween
{
    protected override void Apply(Vector3 value)
    {
        Graphic graphic = GetComponent<Graphic>();
        Color color = graphic.color;
        color.a = value.x;
        graphic.color = color;
    }
}

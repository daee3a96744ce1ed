using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A vertical layout group that reports its minimum and preferred widths capped at MaxWidth.
/// </summary>
public class VerticalLayoutGroupMaxWidth : VerticalLayoutGroup
{
    /// <summary>
    /// -1 or less disables the cap. With a cap of 300, a preferred width of 420 is reported as 300,
    /// while 250 is reported unchanged.
    /// </summary>
    public float MaxWidth = -1.0f;

    [SerializeField]
    private bool _useMaxWidth;

    public override float minWidth
    {
        get
        {
            if (MaxWidth > -1.0f && base.minWidth > MaxWidth)
            {
                return MaxWidth;
            }

            return base.minWidth;
        }
    }

    public override float preferredWidth
    {
        get
        {
            if (MaxWidth > -1.0f && base.preferredWidth > MaxWidth)
            {
                return MaxWidth;
            }

            return base.preferredWidth;
        }
    }
}

/*
 * A horizontal layout group that reports its minimum and preferred heights capped at MaxHeight, so
 * layout never reads a larger height from it.
 */
using UnityEngine;
using UnityEngine.UI;

public class HorizontalLayoutGroupMaxHeight : HorizontalLayoutGroup
{
    /// <summary>
    /// -1 or less disables the cap. With a cap of 200, a preferred height of 250 is reported as
    /// 200, while 150 passes through unchanged.
    /// </summary>
    public float MaxHeight = -1.0f;

    [SerializeField]
    private bool _useMaxHeight;

    public override float minHeight
    {
        get
        {
            if (MaxHeight > -1.0f && base.minHeight > MaxHeight)
            {
                return MaxHeight;
            }

            return base.minHeight;
        }
    }

    public override float preferredHeight
    {
        get
        {
            if (MaxHeight > -1.0f && base.preferredHeight > MaxHeight)
            {
                return MaxHeight;
            }

            return base.preferredHeight;
        }
    }
}

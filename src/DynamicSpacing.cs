/*
 * Each frame, sets a horizontal layout's spacing so that the children, each dotWidth wide, span
 * the width of _maxNormalSpacesElementCount dots.
 */
using UnityEngine;
using UnityEngine.UI;

public class DynamicSpacing : MonoBehaviour
{
    public HorizontalLayoutGroup layoutGroup;
    public float dotWidth;
    public int _maxNormalSpacesElementCount;
    
    private void Update()
    {
        var itemsCount = transform.childCount;
        if (itemsCount == 1)
        {
            layoutGroup.spacing = 0;
            return;
        }
        
        // Example: a maximum of 5, a width of 10 and 3 items give (50 - 30) / 2 = 10. More items
        // than the maximum give negative spacing, so the items overlap.
        layoutGroup.spacing = (_maxNormalSpacesElementCount * dotWidth - itemsCount * dotWidth) / (itemsCount - 1);
    }
}

/*
 * Asset pairing a tutorial id with the ordered pages that TutorialPopup shows.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Tutorial Data", menuName = "Tutorial data holder")]
public class TutorialDataHolder : ScriptableObject
{
    public string TutorialId;

    [NonReorderable]
    public TutorialData[] TutorialsData;
}

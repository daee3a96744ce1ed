/// <summary>
/// An empty OnEnable override, so the base trigger's prerequisite and popup logic never runs for
/// this component.
/// </summary>
public class BattleSoulshardsTutorialTrigger : OneTimeTutorialPopupTrigger
{
    protected override void OnEnable()
    {
    }
}

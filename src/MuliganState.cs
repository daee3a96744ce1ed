/// <summary>
/// Shows the mulligan panel when a cast makes the first character result discard cards, opening it
/// with that DiscardCardCount. Once the panel closes, it continues to AfterCastStatusEffectState
/// with the same ability result. When there is no character result, or the first one discards
/// nothing, it moves on at once without subscribing to the panel.
/// </summary>
public class MuliganState : GameStateWithData<AbilityResultState.Data>
{
    [UnityEngine.SerializeField]
    private MulliganPanel _mulliganPanel;

    protected override void OnActivate()
    {
        if (stateData.abilityResult.CharactersAbilityResult != null && stateData.abilityResult.CharactersAbilityResult.Count > 0 && stateData.abilityResult.CharactersAbilityResult[0].DiscardCardCount > 0)
        {
            _mulliganPanel.gameObject.SetActive(true);
            _mulliganPanel.Open(stateData.abilityResult.CharactersAbilityResult[0].DiscardCardCount);
        }
        else
        {
            stateMachine.GotoState<AfterCastStatusEffectState, AbilityResultState.Data>(new AbilityResultState.Data{abilityResult = stateData.abilityResult}) ;
            return;
        }
        _mulliganPanel.Closed += ClosedMuliganPanel;
    }

    protected override void OnActiveUpdate()
    {
    }

    protected override void OnDeactivate()
    {
        _mulliganPanel.Closed -= ClosedMuliganPanel;
    }
    private void ClosedMuliganPanel()
    {
        if (stateData.abilityResult.CharactersAbilityResult != null && stateData.abilityResult.CharactersAbilityResult.Count > 0 && stateData.abilityResult.CharactersAbilityResult[0].DiscardCardCount > 0)
        {
            stateMachine.GotoState<AfterCastStatusEffectState, AbilityResultState.Data>(new AbilityResultState.Data{abilityResult = stateData.abilityResult}) ;
        }
    }
}

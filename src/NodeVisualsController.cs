/*
 * Drives how a campaign map node looks in each of its states by toggling a decoration object, a
 * highlight flag on an animator and an outline. For fight nodes, Initialize also shows an
 * indicator matching the node's sin type. Every SetNode method routes through UpdateDeco and
 * UpdateOutlinable. Only the highlighted state turns the outline on in white and sets the animator
 * flag; selectable shows the decoration without a highlight, and the remaining states hide it. The
 * outline's starting colour, enabled flag and blur are captured on first use and restored whenever
 * highlight is off.
 */
using EPOOutline;
using I2.Loc;
using UnityEngine;

public class NodeVisualsController : MonoBehaviour
{
    [SerializeField] private Animator _decoAnimator;
    [SerializeField] private SinTypesNodeIndicatorsProvider _sinTypesNodeIndicatorObjects;
    
    public Outlinable Outlinable;
    public GameObject DecoHolder;

    private Color _originalColor;
    private bool _originalEnabledState;
    private float _originalBlurValue;
    private bool _startValuesCached;

    private CampaignMapNodeData _nodeData;
    private string _highlightedAnimatorStateName = "Highlighted";


    public void Initialize(CampaignMapNodeData nodeData)
    {
        _nodeData = nodeData;
        // Only regular and elite fight nodes show a sin indicator; the null-conditional skips the
        // call when the indexer returns null.
        if (nodeData.NodeType == CampaignMapNodeType.RegularFight || nodeData.NodeType == CampaignMapNodeType.EliteFight)
            _sinTypesNodeIndicatorObjects[nodeData.NodeSinType]?.SetActive(true);
    }
    public void SetNodeSelectable()
    {
        UpdateDeco(true);
        // Clears the same animator bool that SetNodeHighlighted sets.
        _decoAnimator?.SetBool(_highlightedAnimatorStateName, false);
        UpdateOutlinable(false);
    }

    public void SetNodeHighlighted()
    {
        UpdateDeco(true);
        _decoAnimator?.SetBool(_highlightedAnimatorStateName, true);
        UpdateOutlinable(true, Color.white);
    }

    public void SetNodeCurrentlySelected()
    {
        UpdateDeco(false);
        UpdateOutlinable(false);
    }

    public void SetNodeCompleted()
    {
        UpdateDeco(false);
        UpdateOutlinable(false);
    }

    public void SetNodeUnselectable()
    {
        UpdateDeco(false);
        UpdateOutlinable(false);
    }

    public void SetNodeInactiveCircle()
    {
        UpdateDeco(false);
        UpdateOutlinable(false);
    }

    public void UpdateDeco(bool state)
    {
        if (DecoHolder == null)
            return;

        DecoHolder.SetActive(state);
    }

    public void UpdateOutlinable(bool state, Color? newColor = null)
    {
        if (Outlinable == null)
            return;

        var outlinableParams = Outlinable.GetOutlineParameters();
        // The captured values come from the outline as it is on the very first call, so every
        // later call restores to that state rather than to any value set in between.
        if (!_startValuesCached)
        {
            _originalColor = outlinableParams.Color;
            _originalEnabledState = Outlinable.enabled;
            _originalBlurValue = outlinableParams.BlurShift;
            _startValuesCached = true;
        }

        if (newColor == null)
            newColor = _originalColor;

        // An outline that was enabled at first stays on; otherwise it is on only while
        // highlighted.
        Outlinable.enabled = state || _originalEnabledState;

        outlinableParams.Color = newColor.Value;
        // The blur is 1 while highlighted and the cached value otherwise; with no colour given,
        // the cached original colour is used.
        outlinableParams.BlurShift = state ? 1 : _originalBlurValue;
    }
}

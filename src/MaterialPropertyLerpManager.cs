/*
 * Inspector tool that runs both in edit mode and in play mode. When its update flag is ticked, it
 * finds every MeshRenderer under the parent transform, makes sure each one has a
 * MaterialPropertyLerper, and pushes the same property name, value range and duration to all of
 * them. A second flag destroys every MaterialPropertyLerper under the same parent. Update treats
 * both flags as one-shot buttons.
 */
using System.Collections.Generic;
using EPOOutline;
using UnityEngine;

[ExecuteInEditMode]
public class MaterialPropertyLerpManager : MonoBehaviour
{
    /// <summary>
    /// Root of the scan, including inactive descendants; if it is unassigned, both actions throw
    /// when they reach it.
    /// </summary>
    [SerializeField] private Transform _parentTransform;
    [SerializeField] private string _propertyToChange = "_fade";
    [SerializeField] private float _startValue = -1;
    [SerializeField] private float _endValue = 2;
    [SerializeField] private float _lerpDurationSec = 1.0f;

    [Header("Update all materials under Parent Transform, overrides existed settings")]
    [SerializeField] private bool _updateAll;

    [Header("Removes all MaterialPropertyLerp items under Parent transform")]
    [SerializeField] private bool _removeAll;
    
    private List<MaterialPropertyLerper> _propertyLerps = new List<MaterialPropertyLerper>();


    private void Update()
    {
        if (_updateAll)
        {
            // The flag is cleared before the work runs, so the checkbox acts as a button; if it
            // stayed set, the scan would repeat every frame.
            _updateAll = false;
            ManageMaterialsUnderGO();
        }

        if (_removeAll)
        {
            _removeAll = false;
            DestroyAllPropertyLerpComponents();
        }
    }

    private void ManageMaterialsUnderGO()
    {
        // The list is rebuilt from scratch on each run, so lerpers destroyed since the last run
        // are not kept.
        _propertyLerps.Clear();
        
        // Passing true includes renderers on inactive objects.
        MeshRenderer[] renderers = _parentTransform.GetComponentsInChildren<MeshRenderer>(true);
        int rendererLength = renderers.Length;
        int existCounter = 0;
        int addCounter = 0;
        
        for (int i = 0; i < rendererLength; i++)
        {
            var go = renderers[i].gameObject;
            var lerperExists = go.TryGetComponent<MaterialPropertyLerper>(out var lerper);
            if (lerperExists)
            {
                _propertyLerps.Add(lerper);
                ++existCounter;
            }
            else
            {
                lerper = go.AddComponent<MaterialPropertyLerper>();
                _propertyLerps.Add(lerper);
                ++addCounter;
            }
        }

        int modifyCounter = 0;
        // The counter is reused for the list size, which matches the renderer count because each
        // renderer adds exactly one entry.
        rendererLength = _propertyLerps.Count;

        for (int i = 0; i < rendererLength; i++)
        {
            // Already-running lerps also pick up the new values, because their coroutine reads
            // these fields every frame.
            _propertyLerps[i].Setup(_propertyToChange, _startValue, _endValue, _lerpDurationSec);
            ++modifyCounter;
        }

        // Example: with 5 renderers of which 3 already had a lerper, this prints existed 3, added
        // 2 and modified 5.
        print($"Total meshRenderers: {renderers.Length}; total MaterialPropertyLerps: {_propertyLerps.Count}; existed: {existCounter}; added: {addCounter}; modified: {modifyCounter}.");
    }

    private void DestroyAllPropertyLerpComponents()
    {
        MaterialPropertyLerper[] lerpers = _parentTransform.GetComponentsInChildren<MaterialPropertyLerper>(true);
        int lerperLength = lerpers.Length;
        int counter = 0;
        
        for (int i = 0; i < lerperLength; i++)
        {
            // DestroyImmediate is used because Destroy is not allowed in edit mode, and this
            // component runs there through ExecuteInEditMode.
            DestroyImmediate(lerpers[i]);
            ++counter;
        }
        
        print($"Total MaterialPropertyLerp found: {lerperLength}; destroyed: {counter}.");
    }
}

/*
 * Shows one tooltip entry: a title, a description and a row of will cost icons drawn from a pool
 * built on the icon prefab in Awake.
 */
using TMPro;
using Tools.Pooling;
using UnityEngine;
using UnityEngine.UI;

public class DamnedTooltipLitItem : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI _damnedName;
    [SerializeField] private TextMeshProUGUI _damnedDescription;
    [SerializeField] private Transform _willCostIconsContainer;
    [SerializeField] private Transform _willCostIconPrefab;

    private ObjectPool<Transform> _objectPool;

    private void Awake()
    {
        _objectPool = new ObjectPool<Transform>(_willCostIconPrefab, _willCostIconsContainer);
        _willCostIconPrefab.gameObject.SetActive(false);
    }

    public void SetData(string name, string description, int willCost)
    {
        _damnedName.text = name;
        _damnedDescription.text = description;
        SetupWillCost(willCost);
    }

    private void SetupWillCost(int willCost)
    {
        // Costs above 3 return here and leave the icon row as it was. Otherwise all icons are
        // disabled, the container is hidden at 0, and one pooled icon is requested per point of
        // cost.
        if (willCost > 3) return;
        _objectPool.DisableAll();
        _willCostIconsContainer.gameObject.SetActive(willCost > 0);
        for (int i = 0; i < willCost; i++)
        {
            _objectPool.GetPooledObject();
        }
    }
}

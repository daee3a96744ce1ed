/*
 * Hooks the Button on this object so that each click asks the SceneLoader singleton to load the
 * scene named in _targetScene.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ChangeSceneBehavior : MonoBehaviour
{
    [SerializeField] private string _targetScene = "GeneratedMap";

    private void Start()
    {
        GetComponent<Button>().onClick.AddListener(NewRunButtonOnClicked);
    }

    private void NewRunButtonOnClicked()
    {
        SingletonMonoBehaviour<SceneLoader>.Instance.LoadScene(_targetScene);
    }
}

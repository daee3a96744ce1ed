/*
 * Shows, hides or blinks one fill image by fading its alpha, using the Image cached in Awake.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TCListItem : MonoBehaviour
{
    [SerializeField] private GameObject _fill;

    private Image _image;

    private void Awake()
    {
        _image = _fill.GetComponent<Image>();
    }

    public void ShowFill()
    {
        _fill.SetActive(true);
        _image.color = new Color(_image.color.r, _image.color.g, _image.color.b, 1);
    }

    public void HideFill()
    {
        _fill.SetActive(false);
    }

    public void StartBlink()
    {
        _image.color = new Color(_image.color.r, _image.color.g, _image.color.b, 1);
        _fill.gameObject.SetActive(true);
        // Fades alpha to 0 over 0.3 seconds and back, looping without end (-1) until StopBlink
        // kills the tween.
        _image.DOFade(0, 0.3f).SetLoops(-1, LoopType.Yoyo);
    }

    public void StopBlink()
    {
        _image.DOKill();
        // The fill stays active but fully transparent; ShowFill restores alpha 1.
        _image.color = new Color(_image.color.r, _image.color.g, _image.color.b, 0);
    }
}

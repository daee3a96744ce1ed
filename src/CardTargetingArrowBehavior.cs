/*
 * Draws a curved targeting arrow from a card's RectTransform to the pointer, or to the gamepad
 * target point. The arrow is a chain of segment copies followed by the head. Start builds that
 * chain, and ActivateArrow and DeactivateArrow show or hide it. While the arrow is active,
 * LateUpdate places each element along a quadratic Bezier curve and turns it to follow the curve.
 * SetArrowPotentialTargetState tints every element by the mana colour of the hovered stele. Start
 * must run before activation, because the element array is created there.
 */
using Extensions;
using UnityEngine;
using CoreGame.Data.Characters;
using CoreGame.Data.Ability;
using CoreGame.Data.Skin;
using UnityEngine.UI;

public class CardTargetingArrowBehavior : SingletonMonoBehaviour<CardTargetingArrowBehavior>
{
    [SerializeField]
    BattleInputController _inputController;

    [SerializeField]
    int _arrowBodySegmentsCount = 17;
    [SerializeField]
    Transform _arrowHead;
    [SerializeField]
    Transform _arrowBodySegmentPrefab;

    [SerializeField]
    Color _regularColorTint = Color.white;
    [SerializeField]
    Color _activeColorTintSacrum = Color.cyan;
    [SerializeField]
    Color _activeColorTintProfanum = Color.red;

    Canvas _parentCanvas;
    Canvas ParentCanvas => _parentCanvas ?? (_parentCanvas = GetComponentInParent<Canvas>());
    Camera _localCamera;
    Camera LocalCamera => _localCamera ?? (_localCamera = ParentCanvas.worldCamera);

    bool _arrowActive = false;

    Transform[] _arrowElements;
    RectTransform _arrowMounting;

    void Start()
    {
        // With the default count of 17, the array holds 18 entries: indexes 0 to 16 are
        // instantiated segments and index 17 is the head.
        _arrowElements = new Transform[_arrowBodySegmentsCount + 1];
        for (int i = 0; i < _arrowElements.Length ; i++)
        {
            if (i < _arrowElements.Length - 1)
            {
                _arrowElements[i] = Instantiate(_arrowBodySegmentPrefab, transform);

                _arrowElements[i].gameObject.SetActive(false);
            }
            else
            {
                _arrowElements[i] = _arrowHead;

                _arrowHead.gameObject.SetActive(false);
            }
        }

        _arrowBodySegmentPrefab.gameObject.SetActive(false);
        // Moving the head to the end of its siblings puts it after the segments in UI draw order,
        // so the head is drawn on top of them.
        _arrowHead.SetAsLastSibling();
    }

    public void ActivateArrow(Transform arrowMounting)
    {
        // The mounting must be a RectTransform. Any other Transform makes the cast return null.
        _arrowMounting = arrowMounting as RectTransform;
        _arrowActive = true;

        SetArrowElementsState(true);
    }

    public void DeactivateArrow()
    {
        _arrowMounting = null;
        _arrowActive = false;

        SetArrowElementsState(false);
    }

    public void SetArrowPotentialTargetState(bool potentialTarget, SacrumProfanumLI targetStele)
    {
        Color newColor;
        if (potentialTarget)
        {
            // targetStele is read only when potentialTarget is true. Red mana gives the profanum
            // tint and every other mana type gives the sacrum tint.
            if (targetStele.SelectAbility.AbilityManaType == AbilityManaType.Red)
                newColor = _activeColorTintProfanum;
            else
                newColor = _activeColorTintSacrum;
        }
        else
        {
            newColor = _regularColorTint;
        }

        SetArrowElementsColor(newColor);
    }

    void LateUpdate()
    {
        if (_arrowActive)
            UpdateArrowPosition();
    }

    void UpdateArrowPosition()
    {
        Vector2 arrowStart = _arrowMounting.GetCenterPosition();
        
        Vector3 arrowEnd = GetTargetPosition();

        // The control point lies 1/1.65 of the span away from the start, mirrored on x. For a
        // start of (0,0) and an end of (165,165), middle is (-100,100), which bows the curve to
        // the opposite side.
        Vector2 middle = new Vector2(arrowStart.x - ((arrowEnd.x - arrowStart.x) / 1.65f), arrowStart.y + ((arrowEnd.y - arrowStart.y) / 1.65f));

        for (int i = 0; i < _arrowElements.Length ; i++)
        {
            // The factor runs from 0 for the first segment to exactly 1 for the last element,
            // which is the head, so the head sits on the arrow end.
            float percentage = (float)i / (_arrowElements.Length - 1);

            var newPos = BezierCurve.GetPositionAt(arrowStart, middle, arrowEnd, percentage);
            newPos.z = transform.position.z;
            
            Vector2 tangent;
            if (i == 0)
            {
                // The first element has no earlier neighbour, so its direction is taken toward the
                // next curve point.
                var nextPosition = BezierCurve.GetPositionAt(arrowStart, middle, arrowEnd, (1f / (_arrowElements.Length - 1))).WithZ(0f);
                tangent = nextPosition - newPos;
            }
            else
            {
                // The previous element was already moved earlier in this same loop, so this
                // difference uses this frame's positions.
                tangent = newPos - _arrowElements[i-1].position;
            }

            // The tangent is turned 90° clockwise and used as the up axis, facing the camera, so
            // each sprite follows the direction of the curve.
            tangent = Quaternion.Euler(0f, 0f, -90f) * tangent;

            Quaternion rot = Quaternion.LookRotation(Vector3.back, tangent);

            _arrowElements[i].position = newPos;
            _arrowElements[i].rotation = rot;
        }
    }

    Vector3 GetTargetPosition()
    {
        if (InputHelper.IsGamepadMode())
        {
            // In gamepad mode, the last selected stela's target marker position is used as the
            // screen point in place of the mouse.
            return LocalCamera.ScreenToWorldPoint(SacrumProfanumActionPanel.Instance.LastSelectedStela.GamepadTargetPos.position);
        }
        
        return LocalCamera.ScreenToWorldPoint(Input.mousePosition);
    }

    void SetArrowElementsState(bool state)
    {
        foreach (var element in _arrowElements)
        {
            element.gameObject.SetActive(state);
        }
    }

    void SetArrowElementsColor(Color color)
    {
        foreach (var element in _arrowElements)
        {
            // Every element, including the head, must have an Image component.
            element.GetComponent<Image>().color = color;
        }
    }
}

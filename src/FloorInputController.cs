/*
 * Drives gamepad and keyboard navigation on the floor map. Start registers the map actions with a
 * UI input context, OnDestroy unregisters it, and Update polls those actions each frame. Left and
 * right cycle the highlight through the attainable nodes ordered by screen x, replaying mouse-exit
 * and mouse-enter events on them. Submit replays a pointer-down on the highlighted node, the path
 * a mouse click takes. The floor action forwards the right-stick vertical axis to the camera as a
 * scroll.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using CoreGame.Data.Characters;

public class FloorInputController : InputController
{
    [SerializeField] Button _optionsButton = default;
    [SerializeField] private LongPressButtonBehaviour _descendButton = default;
    [SerializeField] CharacterScreensManager _charScreensManager = default;
    [SerializeField] PauseMenuManager _pauseManager = default;
    [SerializeField] AnvilOfSoulsManager _anvilOfSoulsManager = default;
    [SerializeField] RestView _restView = default;
    /// <summary>
    /// The node highlighted by pad navigation. It is null until the first left or right press, and
    /// only OnNodeSet changes it.
    /// </summary>
    CircleMapNode _currentNode;
    Camera _mainCamera;
    UiInputContext _inputContext;
    private CircleMapManager CircleMapManager
    {
        get
        {
            return SingletonMonoBehaviour<CircleMapManager>.Instance;
        }
    }

    protected override void Start()
    {
        base.Start();
        _mainCamera = Camera.main;
        _inputContext = new UiInputContext(true, null, 9);
        // Actions registered with a null callback have no handler here; the ones this class reacts
        // to are polled in Update or read by the camera methods.
        _inputContext.RegisterInputAction(InputActions.Pause, null);
        _inputContext.RegisterInputAction(InputActions.RotateCamera, null);
        _inputContext.RegisterInputAction(InputActions.MoveFloors, null);
        _inputContext.RegisterInputAction(InputActions.SubmitMapElement, null);
        _inputContext.RegisterInputAction(InputActions.SelectMapElement, null);
        _inputContext.RegisterInputAction(InputActions.UIReturnToNadir, null);
        _inputContext.RegisterInputAction(InputActions.UIOpenDeck, _charScreensManager.ShowDeckPreviewScreen);
        // CanDescend is checked once, in Start, so descend is registered only if it was possible
        // when the scene began.
        if (CircleMapManager.CanDescend())
        {
            _inputContext.RegisterInputAction(InputActions.UIDescend, null);
        }
        UiInputListener.RegisterContext(_inputContext);
    }

    public void ShowDeckPreviewScreen() {
        _charScreensManager.ShowDeckPreviewScreen();
    }

    private void OnDestroy()
    {
        UiInputListener.UnregisterContext(_inputContext);
    }

    private void Update()
    {
        // Selection and submit run only while SubmitMapElement reports itself registered; the
        // floor-scroll check below runs regardless.
        if (CanSelectNodeOrDescend())
        {
            // Both sides of one action pick the direction; if both read as pressed in the same
            // frame, left wins.
            if (InputActions.SelectMapElement.WasPressedNegative())
            {
                SelectLeftTarget();
            }
            else
            {
                if (InputActions.SelectMapElement.WasPressed())
                {
                    SelectRightTarget();
                }
            }

            if (InputActions.SubmitMapElement.WasPressed() && _currentNode != null)
            {
                GoToCurrentNode();
            }
        }

        if (InputActions.MoveFloors.WasPressed() || InputActions.MoveFloors.WasPressedNegative())
        {
            // Only deflections beyond 0.5 either way reach the camera, so 0.3 does nothing and
            // -0.8 scrolls with -0.8.
            float zoomAxis  =  _player.GetAxis("Move Vertical Right Joystick");
            if (Mathf.Abs(zoomAxis) > 0.5f) {
                SingletonMonoBehaviour<SimpleFloorCameraController>.Instance.HandleMouseScroll(zoomAxis);
            }
        }
    }
    public bool CanSelectNodeOrDescend()
    {
        return InputActions.SubmitMapElement.IsRegistered;
    }

    public float GetCamXAxis () {
        // Mouse X counts only while the right button is held, and the rotate axis is added on top:
        // Mouse X 0.3 with a stick value of 0.5 gives 0.8.
        return (Input.GetMouseButton(1) ? Input.GetAxis("Mouse X") : 0) + InputActions.RotateCamera.GetAxisValue();
    }

    public bool CanRotateCamera () {
        return Input.GetMouseButton(1) || InputActions.RotateCamera.GetAxisValue() != 0;
    }

    void GoToCurrentNode()
    {
        if (_currentNode != null)
        {
            _currentNode.TriggerOnPointerDownEvent();
        }
    }

    /// <summary>
    /// Moves the highlight one node left in screen order and wraps from first to last. With nothing
    /// selected it starts at the leftmost node, and with no attainable nodes it does nothing.
    /// </summary>
    void SelectLeftTarget()
    {
        List<CircleMapNode> nodesSortedByPositionOnScreen = GetNodesSortedByPositionOnScreen();
        if (nodesSortedByPositionOnScreen.Count > 0)
        {
            if (_currentNode == null)
            {
                OnNodeSet(nodesSortedByPositionOnScreen[0]);
                return;
            }

            // IndexOf gives -1 when the current node is no longer attainable; decrementing gives
            // -2, which wraps to the last node.
            int numOfCurrentSelectedNode = nodesSortedByPositionOnScreen.IndexOf(_currentNode);
            if (numOfCurrentSelectedNode == 0)
            {
                OnNodeSet(nodesSortedByPositionOnScreen.Last());
                return;
            }
            else
            {
                numOfCurrentSelectedNode--;
                if (numOfCurrentSelectedNode < 0)
                {
                    numOfCurrentSelectedNode = nodesSortedByPositionOnScreen.Count - 1;
                }

                OnNodeSet(nodesSortedByPositionOnScreen[numOfCurrentSelectedNode]);
            }
        }
    }

    /// <summary>
    /// Mirror of SelectLeftTarget: moves one node right and wraps from last to first. If the
    /// current node has left the list, IndexOf's -1 increments to 0, the leftmost node.
    /// </summary>
    void SelectRightTarget()
    {
        List<CircleMapNode> nodesSortedByPositionOnScreen = GetNodesSortedByPositionOnScreen();
        if (nodesSortedByPositionOnScreen.Count > 0)
        {
            if (_currentNode == null)
            {
                OnNodeSet(nodesSortedByPositionOnScreen[0]);
                return;
            }

            int numOfCurrentSelectedNode = nodesSortedByPositionOnScreen.IndexOf(_currentNode);
            if (numOfCurrentSelectedNode == nodesSortedByPositionOnScreen.Count - 1)
            {
                OnNodeSet(nodesSortedByPositionOnScreen.First());
                return;
            }
            else
            {
                numOfCurrentSelectedNode++;
                if (numOfCurrentSelectedNode > nodesSortedByPositionOnScreen.Count - 1)
                {
                    numOfCurrentSelectedNode = 0;
                }
                
                OnNodeSet(nodesSortedByPositionOnScreen[numOfCurrentSelectedNode]);
            }
        }
    }

    List<CircleMapNode> GetNodesSortedByPositionOnScreen()
    {
        List<CircleMapNode> attainableNodes = CircleMapManager.GetAttainableNodes();
        // The comparer subtracts truncated screen x values, so nodes at x 120.7 and 120.2 compare
        // equal and have no fixed order. The list is re-sorted on every press, so the order
        // follows camera movement.
        attainableNodes.Sort((x, y) => (int)_mainCamera.WorldToScreenPoint(x.transform.position).x - (int)_mainCamera.WorldToScreenPoint(y.transform.position).x);
        return attainableNodes;
    }

    /// <summary>
    /// Replays mouse-exit on every attainable node before mouse-enter on the chosen one, so among
    /// attainable nodes only that one stays highlighted. Passing null only clears.
    /// </summary>
    void OnNodeSet(CircleMapNode mapNode)
    {
        _currentNode = mapNode;
        List<CircleMapNode> attainableNodes = CircleMapManager.GetAttainableNodes();
        for (int i = 0; i < attainableNodes.Count; i++)
        {
            attainableNodes[i].TriggerOnMouseExitEvent();
        }

        if (_currentNode != null) {
            _currentNode.TriggerOnMouseEnterEvent();
        }
    }
}

/*
 * Builds explicit keyboard and gamepad navigation links between uGUI Selectables. The chain
 * methods walk a sequence, clear one axis on each control and skip filtered ones. They link each
 * kept control to the previous kept one through the pairwise Setup methods, and can close the
 * chain into a loop. The toggle helpers move the on state one step along a list. The
 * explicit-navigation methods find neighbours in one of two ways. One uses Unity's
 * FindSelectableOn queries limited to a parent subtree. The other uses FindSelectable, a scoring
 * search over a given list that starts from the control's rect edge.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Tools.uGUI
{
    public static class ControlsNavigationHelper
    {
        /// <summary>
        /// Every control's left and right links are reset before filtering, so skipped controls end
        /// up with no horizontal links. Despite the names, firstControl tracks the most recent kept
        /// control, while lastControl holds the first one. Example: with kept A, B, C, D, E, the
        /// links are A-B, B-C, C-D and D-E. The count of 5 is above 4, so E.selectOnRight becomes A
        /// and A.selectOnLeft becomes E.
        /// </summary>
        public static void SetupControlsHorizontalNavigation(this IEnumerable<Selectable> controls, bool skipNonInteractable = true, bool skipDisabled = true, bool? wrap = null)
        {
            Selectable firstControl = null;
            Selectable lastControl = null;
            Selectable loopBackControl = null;

            int controlsCount = 0;

            foreach (var control in controls)
            {
                ResetHorizontalNavigation(control);

                // The filters are checked after the reset, so a skipped control still loses its
                // old left and right links.
                if (!control.IsInteractable() && skipNonInteractable) continue;

                if (!control.IsActive() && skipDisabled) continue;

                if (firstControl == null)
                {
                    // The first kept control becomes both the running predecessor and the target
                    // that the loop closes back to.
                    firstControl = lastControl = control;
                    controlsCount++;
                    continue;
                }

                SetupControlsHorizontalNavigation(firstControl, control);

                firstControl = control;
                // loopBackControl stays null until a second control is kept. With exactly one kept
                // control and wrap true, the closing call passes a null left side. That only sets
                // the control's mode to Explicit and its selectOnLeft to null.
                loopBackControl = control;
                controlsCount++;
            }

            // When wrap is null, the loop closes only if more than four controls were kept.
            var needWrap = wrap.HasValue ? wrap.Value : (controlsCount > 4);
            if (lastControl != loopBackControl && needWrap)
            {
                // The last kept control is passed as the left side and the first as the right
                // side, so moving right from the end returns to the start.
                SetupControlsHorizontalNavigation(loopBackControl, lastControl);
            }
        }

        /// <summary>
        /// Only the left and right links are cleared, and the mode and vertical links are left as
        /// they were.
        /// </summary>
        private static void ResetHorizontalNavigation(Selectable selectable)
        {
            var nav = selectable.navigation;
            nav.selectOnLeft = null;
            nav.selectOnRight = null;
            selectable.navigation = nav;
        }

        private static void ResetVerticalNavigation(Selectable selectable)
        {
            var nav = selectable.navigation;
            nav.selectOnUp = null;
            nav.selectOnDown = null;
            selectable.navigation = nav;
        }

        /// <summary>
        /// This vertical chain works like the horizontal one. With clearNavigation, every control
        /// first loses all four links and gets mode None. Kept controls become Explicit again when
        /// linked. A kept control that ends up with no link, such as a single one with no wrap,
        /// stays at None. Activity is judged from the GameObject, either activeSelf or
        /// activeInHierarchy, not through IsActive as in the horizontal version.
        /// </summary>
        public static void SetupControlsVerticalNavigation(this IEnumerable<Selectable> controls, bool skipNonInteractable = true, bool skipDisabled = true, bool? wrap = null, bool clearNavigation = false, bool checkActiveInHierarchy = false)
        {
            Selectable firstControl = null;
            Selectable lastControl = null;
            Selectable loopBackControl = null;

            var controlsCount = 0;

            foreach (var control in controls)
            {
                if(clearNavigation)
                {
                    ClearNavigation(control);
                }

                ResetVerticalNavigation(control);

                if (!control.IsInteractable() && skipNonInteractable) continue;

                var isActive = checkActiveInHierarchy ? control.gameObject.activeInHierarchy : control.gameObject.activeSelf;
                if (!isActive && skipDisabled) continue;

                if (firstControl == null)
                {
                    firstControl = lastControl = control;
                    controlsCount++;
                    continue;
                }

                SetupControlsVerticalNavigation(firstControl, control);

                firstControl = control;
                loopBackControl = control;
                controlsCount++;
            }

            // The default is the same as horizontal: when wrap is null, the loop closes only above
            // four kept controls.
            var needWrap = wrap.HasValue ? wrap.Value : (controlsCount > 4);
            if (lastControl != loopBackControl && needWrap)
            {
                SetupControlsVerticalNavigation(loopBackControl, lastControl);
            }
        }

        /// <summary>
        /// Either side may be null. A null side skips its own update, and the other side's link in
        /// that direction is set to null. Both sides are switched to Explicit so Unity follows the
        /// links.
        /// </summary>
        public static void SetupControlsHorizontalNavigation(Selectable leftControl, Selectable rightControl)
        {
            if (leftControl != null)
            {
                // Navigation is a struct, so it is copied, edited and assigned back. Editing the
                // copy alone would change nothing on the control.
                var leftControlNavigation = leftControl.navigation;
                leftControlNavigation.mode = Navigation.Mode.Explicit;
                leftControlNavigation.selectOnRight = rightControl;
                leftControl.navigation = leftControlNavigation;
            }
            if (rightControl != null)
            {
                var rightControlNavigation = rightControl.navigation;
                rightControlNavigation.mode = Navigation.Mode.Explicit;
                rightControlNavigation.selectOnLeft = leftControl;
                rightControl.navigation = rightControlNavigation;
            }
        }

        /// <summary>
        /// This is the vertical counterpart of the pairwise link: topControl gets selectOnDown and
        /// bottomControl gets selectOnUp.
        /// </summary>
        public static void SetupControlsVerticalNavigation(Selectable topControl, Selectable bottomControl)
        {
            if (topControl != null)
            {
                var firstControlNav = topControl.navigation;
                firstControlNav.mode = Navigation.Mode.Explicit;
                firstControlNav.selectOnDown = bottomControl;
                topControl.navigation = firstControlNav;
            }
            if (bottomControl != null)
            {
                var currNav = bottomControl.navigation;
                currNav.mode = Navigation.Mode.Explicit;
                currNav.selectOnUp = topControl;
                bottomControl.navigation = currNav;
            }
        }

        /// <summary>
        /// This starts from the first toggle that is on, or index 0 if none is on, and moves one
        /// step forward. Example: with three toggles and index 2 on, the step gives 3. With wrap
        /// that becomes 0; without wrap it is clamped back to 2. The method only turns the new
        /// toggle on and never sets the old one off.
        /// </summary>
        public static void SelectNextToggle(IList<Toggle> toggles, bool wrap = false)
        {
            var currentToggleIndex = 0;
            for (int i = 0; i < toggles.Count; i++)
            {
                if (toggles[i].isOn)
                {
                    currentToggleIndex = i;
                    break;
                }
            }

            currentToggleIndex++;
            if (currentToggleIndex >= toggles.Count && wrap) currentToggleIndex = 0;

            currentToggleIndex = Mathf.Clamp(currentToggleIndex, 0, toggles.Count - 1);
            toggles[currentToggleIndex].isOn = true;
        }

        /// <summary>
        /// Example: with index 0 on, the step gives -1. With wrap that becomes the last index;
        /// without wrap the clamp keeps index 0. If none is on, index 0 is also the result.
        /// </summary>
        public static void SelectPreviousToggle(IList<Toggle> toggles, bool wrap = false)
        {
            var currentToggleIndex = 0;
            for (int i = 0; i < toggles.Count; i++)
            {
                if (toggles[i].isOn)
                {
                    currentToggleIndex = i;
                    break;
                }
            }

            currentToggleIndex--;
            if (currentToggleIndex < 0 && wrap) currentToggleIndex = toggles.Count - 1;

            currentToggleIndex = Mathf.Clamp(currentToggleIndex, 0, toggles.Count - 1);
            toggles[currentToggleIndex].isOn = true;
        }

        /// <summary>
        /// This runs the control's deselect handling with no event data, then removes every link
        /// and sets mode None. FindSelectable later skips controls in mode None as candidates.
        /// </summary>
        private static void ClearNavigation(Selectable selectable)
        {
            if (selectable == null) return;

            selectable.OnDeselect(null);

            var nav = selectable.navigation;
            nav.selectOnDown = null;
            nav.selectOnLeft = null;
            nav.selectOnRight = null;
            nav.selectOnUp = null;
            nav.mode = Navigation.Mode.None;
            selectable.navigation = nav;
        }

        /// <summary>
        /// Clearing the links and setting Automatic first makes Unity's FindSelectableOn queries do
        /// a spatial search instead of returning existing explicit links. A result is kept only if
        /// its transform lies under commonParent, which includes commonParent itself. Directions
        /// with no such result stay null once the mode becomes Explicit.
        /// </summary>
        public static void SetupExplicitNavigationWithCommonParent(this Selectable selectable, Transform commonParent)
        {
            var nav = selectable.navigation;
            nav.selectOnLeft = null;
            nav.selectOnRight = null;
            nav.selectOnUp = null;
            nav.selectOnDown = null;
            nav.mode = Navigation.Mode.Automatic;
            selectable.navigation = nav;

            nav = selectable.navigation;

            var sel = selectable.FindSelectableOnDown();
            if (sel != null && sel.transform.IsChildOf(commonParent))
            {
                nav.selectOnDown = sel;
            }
            
            sel = selectable.FindSelectableOnUp();
            if (sel != null && sel.transform.IsChildOf(commonParent))
            {
                nav.selectOnUp = sel;
            }

            sel = selectable.FindSelectableOnLeft();
            if (sel != null && sel.transform.IsChildOf(commonParent))
            {
                nav.selectOnLeft = sel;
            }

            sel = selectable.FindSelectableOnRight();
            if (sel != null && sel.transform.IsChildOf(commonParent))
            {
                nav.selectOnRight = sel;
            }

            nav.mode = Navigation.Mode.Explicit;
            selectable.navigation = nav;
        }

        public static void SetupExplicitNavigationForSelectables(IList<Selectable> selectables)
        {
            // turn off auto navigation
            for (int i = 0; i < selectables.Count; i++)
            {
                var sel = selectables[i];
                var selectableNavigation = sel.navigation;
                selectableNavigation.mode = Navigation.Mode.Explicit;
                sel.navigation = selectableNavigation;
            }

            // The first pass made every entry Explicit. So no list member is skipped as mode None,
            // and wantsWrapAround is false inside FindSelectable. Each direction therefore gets
            // the best candidate ahead of the control, or null.
            for (int i = 0; i < selectables.Count; i++)
            {
                var sel = selectables[i];
                var selectableNavigation = sel.navigation;
                selectableNavigation.selectOnUp = FindSelectable(selectables[i], Vector3.up, selectables);
                selectableNavigation.selectOnDown = FindSelectable(selectables[i], Vector3.down, selectables);
                selectableNavigation.selectOnLeft = FindSelectable(selectables[i], Vector3.left, selectables);
                selectableNavigation.selectOnRight = FindSelectable(selectables[i], Vector3.right, selectables);
                sel.navigation = selectableNavigation;
            }
        }

        /// <summary>
        /// This scores only the given list instead of every Selectable in the scene. It rotates the
        /// direction into world space and starts from the point on the target's rect edge in that
        /// direction. The highest-scoring candidate ahead wins.
        /// </summary>
        private static Selectable FindSelectable(Selectable target, Vector3 dir, IList<Selectable> s_Selectables)
        {
            dir = target.transform.rotation * dir;
            dir = dir.normalized;

            // The world direction is turned back into local space so GetPointOnRectEdge can work
            // in rect coordinates. Its z component is dropped when it is passed as a Vector2.
            var localPos = target.transform.InverseTransformDirection(dir);
            var pos = target.transform.TransformPoint(GetPointOnRectEdge(target.transform as RectTransform, localPos));
            var maxScore = Mathf.NegativeInfinity;
            var maxFurthestScore = Mathf.NegativeInfinity;
            var score = 0f;

            var navigation = target.navigation;
            // Wrap-around is only considered when the target's mode is Vertical or Horizontal.
            var wantsWrapAround = navigation.wrapAround && (navigation.mode == Navigation.Mode.Vertical || navigation.mode == Navigation.Mode.Horizontal);

            Selectable bestPick = null;
            Selectable bestFurthestPick = null;
            for (var i = 0; i < s_Selectables.Count; ++i)
            {
                var sel = s_Selectables[i];

                if (sel == target)
                    continue;

                if (sel.navigation.mode == Navigation.Mode.None)
                    continue;
                var selRect = sel.transform as RectTransform;
                // Candidates without a RectTransform are measured from their transform origin.
                var selCenter = selRect != null ? (Vector3)selRect.rect.center : Vector3.zero;
                var myVector = sel.transform.TransformPoint(selCenter) - pos;

                // Value that is the distance out along the direction.
                var dot = Vector3.Dot(dir, myVector);

                // If we are searching for wrapping around, make sure it is the max object.
                if (wantsWrapAround && dot < 0)
                {
                    // Behind the target, a larger -dot times squared distance is better, so the
                    // farthest control opposite the direction becomes the wrap target.
                    score = -dot * myVector.sqrMagnitude;

                    if (score > maxFurthestScore)
                    {
                        maxFurthestScore = score;
                        bestFurthestPick = sel;
                    }
                    continue;
                }

                // Skip over any object where the object is in the wrong direction.
                if (dot <= 0)
                {
                    continue;
                }

                // This calculation finds the closest object to the direction asked  for using orthogonal projection.
                // How it works is that it projects the vector from current selectable to the new one on the original direction and gets the length of this projected vector.
                // The idea is that a vector in the same direction will have a projection of the length of the vector. 
                // The closer the new direction is to the original vector, the bigger the projection length.
                score = dot / myVector.sqrMagnitude;

                // Ties keep the earlier list entry because the comparison is strict. Example: an
                // offset of 2 straight ahead scores 2/4 = 0.5, and an offset of 4 ahead scores
                // 4/16 = 0.25, so the nearer one wins.
                if (score > maxScore)
                {
                    maxScore = score;
                    bestPick = sel;
                }
            }

            // The wrap candidate is used only when nothing lies ahead.
            if (wantsWrapAround && null == bestPick)
                return bestFurthestPick;

            return bestPick;
        }

        /// <summary>
        /// The direction is scaled so that its larger component is 1, then mapped from the rect
        /// center by half the size. Example: a 100x50 rect centered at the origin with direction
        /// (0.6, 0.8) scales to (0.75, 1) and gives (37.5, 25), a point on the top edge. A null
        /// rect yields the origin.
        /// </summary>
        private static Vector3 GetPointOnRectEdge(RectTransform rect, Vector2 dir)
        {
            if (rect == null)
                return Vector3.zero;
            if (dir != Vector2.zero)
                dir /= Mathf.Max(Mathf.Abs(dir.x), Mathf.Abs(dir.y));
            dir = rect.rect.center + Vector2.Scale(rect.rect.size, dir * 0.5f);
            return dir;
        }
    }
}

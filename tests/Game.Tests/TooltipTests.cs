/*
 * Checks world-space tooltip triggers against the tooltip manager. A hovered trigger writes its
 * key's translation into the manager's title, and leaving hides the manager's container. A trigger
 * hovered before any manager exists shows nothing and does not bring one into being.
 */
using TMPro;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class TooltipTests
    {
        [Fact]
        public void AWorldSpaceTooltipShowsItsTranslatedTitleUntilThePointerLeaves()
        {
            EngineLoop.Reset();
            var canvas = new GameObject("Canvas").AddComponent<RectTransform>();
            // The manager is built with a CanvasGroup and parented under the same canvas the
            // trigger is later made under.
            var tooltip = TestScene.Make<TooltipManager>();
            tooltip.gameObject.AddComponent<CanvasGroup>();
            tooltip.transform.SetParent(canvas, false);
            TestScene.Own(tooltip);
            var trigger = TestScene.Make<SimpleWorldSpaceTooltipTrigger>(canvas);
            trigger.TitleKey = "UI/UI_Credits";

            trigger.OnPointerEnter(null);
            // The key "UI/UI_Credits" is translated to "Credits" and read back from the manager's
            // private _titleText.
            Assert.Equal("Credits", TestScene.Field<TextMeshProUGUI>(tooltip, "_titleText").text);

            trigger.OnPointerExit(null);
            // Leaving deactivates the private _container object.
            Assert.False(TestScene.Field<RectTransform>(tooltip, "_container").gameObject.activeSelf);
        }

        [Fact]
        public void AWorldSpaceTooltipHoveredBeforeTheTooltipManagerExistsShowsNothing()
        {
            EngineLoop.Reset();
            var trigger = TestScene.Make<SimpleWorldSpaceTooltipTrigger>(new GameObject("Canvas").AddComponent<RectTransform>());
            trigger.TitleKey = "UI/UI_Credits";

            trigger.OnPointerEnter(null);
            trigger.OnPointerExit(null);

            // Neither enter nor exit creates the manager, so the handlers must cope with its
            // absence.
            Assert.False(TooltipManager.IsInstantiated);
        }
    }
}

/*
 * ScriptableObject asset holding sprite sets for the keyboard and three gamepad families. It picks
 * the set that matches the last used Rewired controller and returns the sprite for the element
 * bound to a given action for player 0. The sets are indexed once Rewired is ready. The current
 * set and controller live in static fields shared by every caller, and IconSetChanged tells
 * listeners to refresh their icons. Keyboard icons are found by element name, gamepad icons by a
 * number taken from the sprite name.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using Tools.uGUI;

[CreateAssetMenu]
public class InputIcons : ScriptableObject
{
    [Serializable]
    public class IconSet
    {
        public Sprite[] Sprites;
    }

    const string DUALSHOCK_4_GUID = "cd9718bf-a87a-44bc-8716-60a0def28a9f";
    const string XBOX_ONE_GUID = "19002688-7406-4f4a-8340-8d25335406c8";
    const string JOYCON_DUAL_GUID = "521b808c-0248-4526-bc10-f1d16ee76bf1";
    const string JOYCON_HANDHELD_GUID = "1fbdd13b-0795-4173-8a95-a2a75de9d204";
    const string PROCONTROLLER_GUID = "7bf3154b-9db8-4d52-950f-cd0eed8a5819";

    public IconSet Keyboard;
    public IconSet DualShock4;
    public IconSet Xbox;
    public IconSet Nintendo;

    class IconSetInternal
    {
        private Dictionary<int, Sprite> _spriteMap = new Dictionary<int, Sprite>();
        private Dictionary<string, Sprite> _spritesMapByName = new Dictionary<string, Sprite>();

        /// <summary>
        /// Indexes each sprite twice: by its full name, and by the first run of digits in that
        /// name. A sprite named "button_12" lands under 12. A name without digits gives an empty
        /// match, TryParse fails, and only the name entry is made. A later sprite with the same
        /// number or name overwrites the earlier one.
        /// </summary>
        public IconSetInternal(Sprite[] sprites)
        {
            for(int i = 0; i < sprites.Length; i++)
            {
                if (sprites[i] == null)
                    continue;

                int spriteId;
                // Only the first digit run counts, so "a1_b2" is indexed under 1.
                var result = Regex.Match(sprites[i].name, @"\d+").Value;
                
                if (Int32.TryParse(result, out spriteId))
                    _spriteMap[spriteId] = sprites[i];

                _spritesMapByName[sprites[i].name] = sprites[i];
            }
        }
            
        /// <summary>
        /// Returns null when no sprite carries that number.
        /// </summary>
        public Sprite GetSprite(int id)
        {
            Sprite sprite;
            _spriteMap.TryGetValue(id, out sprite);
            return sprite;
        }
            
        public Sprite GetSprite(string name)
        {
            Sprite sprite;
            _spritesMapByName.TryGetValue(name, out sprite);
            return sprite;
        }
    }
    
    public static event Action IconSetChanged;

    /// <summary>
    /// Static, so every instance of this asset shares it; the last instance to initialize
    /// overwrites the four entries.
    /// </summary>
    static Dictionary<string, IconSetInternal> _iconSetMap = new Dictionary<string, IconSetInternal>();
    private static IconSetInternal _currentIconSet;
    /// <summary>
    /// Stays null until the first last-active-controller change arrives.
    /// </summary>
    private static Controller _lastUsedController;

    void OnEnable()
    {
        // A ScriptableObject can be enabled before Rewired has started, so indexing waits for
        // InitializedEvent when needed.
        if (ReInput.isReady)
            OnRewiredInitialized();
        else
            ReInput.InitializedEvent += OnRewiredInitialized;
    }

    private void OnRewiredInitialized()
    {
        ReInput.controllers.AddLastActiveControllerChangedDelegate(OnLastActiveControllerChanged);

        _iconSetMap["Keyboard"] = new IconSetInternal(Keyboard.Sprites);
        _iconSetMap["PS4"] = new IconSetInternal(DualShock4.Sprites);
        _iconSetMap["Xbox"] = new IconSetInternal(Xbox.Sprites);
        _iconSetMap["Nintendo"] = new IconSetInternal(Nintendo.Sprites);

        // The keyboard set stays in use until the first controller change.
        _currentIconSet = _iconSetMap["Keyboard"];
    }

    private static void OnLastActiveControllerChanged(Controller controller)
    {
        // Mouse activity is treated as keyboard, so moving the mouse shows keyboard icons and
        // switches away from the gamepad set.
        if (controller.type == ControllerType.Mouse)
            controller = ReInput.controllers.Keyboard;
        _lastUsedController = controller;

        // Name prefixes are matched case-insensitively. A controller whose name starts with "SONY"
        // gets the "PS4" set, and the exact name "pro controller" maps to "Nintendo". Any
        // controller that matches nothing falls back to the Xbox set.
        if (_lastUsedController.type == ControllerType.Keyboard)
            _currentIconSet = _iconSetMap["Keyboard"];
        else if (_lastUsedController.name.StartsWith("xbox", StringComparison.OrdinalIgnoreCase))
            _currentIconSet = _iconSetMap["Xbox"];
        else if (_lastUsedController.name.StartsWith("sony", StringComparison.OrdinalIgnoreCase))
            _currentIconSet = _iconSetMap["PS4"];
        else if (_lastUsedController.name.StartsWith("nintendo", StringComparison.OrdinalIgnoreCase) || _lastUsedController.name.Equals("pro controller", StringComparison.OrdinalIgnoreCase))
            _currentIconSet = _iconSetMap["Nintendo"];
        else
            _currentIconSet = _iconSetMap["Xbox"];

        if(IconSetChanged != null)
        {
            IconSetChanged();
        }
    }


    /// <summary>
    /// Finds the first element mapped to the action on the last used controller, or returns null
    /// when there is none. Keyboard bindings are matched by element name and gamepad bindings by
    /// element id, which is why each set keeps both maps.
    /// </summary>
    public static Sprite GetIconForAction(int action)
    {
        ActionElementMap executeActionMap = ReInput.players.GetPlayer(0).controllers.maps.GetFirstElementMapWithAction(_lastUsedController, action, false);
        if (executeActionMap == null)
            return null;

        if (_lastUsedController.type == ControllerType.Keyboard)
            return _currentIconSet.GetSprite(executeActionMap.elementIdentifierName);
        return _currentIconSet.GetSprite(executeActionMap.elementIdentifierId);
    }

    /// <summary>
    /// Same lookup as the overload above, with the action given by name.
    /// </summary>
    public static Sprite GetIconForAction(string action)
    {
        ActionElementMap executeActionMap = ReInput.players.GetPlayer(0).controllers.maps.GetFirstElementMapWithAction(_lastUsedController, action, false);
        if (executeActionMap == null)
            return null;

        if (_lastUsedController.type == ControllerType.Keyboard)
            return _currentIconSet.GetSprite(executeActionMap.elementIdentifierName);
        return _currentIconSet.GetSprite(executeActionMap.elementIdentifierId);
    }
}

/*
 * Scene singleton holding UI styling set in the Inspector: text, background and objective-bar
 * colors, highlight hex strings, checkmark and shop-level sprites, customization button colors,
 * thought preview icons and per-gamepad shortcut icons. These are served through static members
 * that read _instance. The lookup methods scan these small arrays linearly and return null or a
 * default struct on a miss instead of throwing.
 */
using UnityEngine;

public class UIParameters : Singleton<UIParameters>
{
    //------------ Text Colors -------------
    [Header("Text Colors")]
    [SerializeField] Color _colorPositive;
    [SerializeField] Color _colorNegative;
    [SerializeField] Color _colorMoney;

    //------------ Thought Highlights Hexa Colors -------------
    [Header("Thought Highlights Hexa Colors")]
    [SerializeField] string _hexaEmphasis = "FF0000";
    /// <summary>
    /// All three default to the same hex string, so distinct highlight colors have to come from the
    /// Inspector.
    /// </summary>
    [SerializeField] string _hexaPositive = "FF0000";
    [SerializeField] string _hexaNegative = "FF0000";
    
    //------------ BackgroundColors -------------
    [Header("BackgroundColors")]
    [SerializeField] Color _colorBackgroundPositive;
    [SerializeField] Color _colorBackgroundNeutral;
    [SerializeField] Color _colorBackgroundNegative;
    /// <summary>
    /// Cut-offs for GetBackgroundColor: with the defaults, values at or above 0.7 pick positive,
    /// values at or above 0.3 pick neutral, and lower values pick negative.
    /// </summary>
    [SerializeField] private float _positiveBackgroundThreshold = 0.7f;
    [SerializeField] private float _neutralBackgroundThreshold = 0.3f;
    
    //------------ ObjectiveBarsColors -------------
    [Header("ObjectiveBarsColors")]
    [SerializeField] Color _colorObjectivePositive;
    [SerializeField] Color _colorObjectiveNeutral;
    [SerializeField] Color _colorObjectiveNegative;

    //------------ BUTTONS -------------
    [Header("Buttons")]
    [SerializeField] CustomizationButtonColor[] _buttonColors;

    //------------ SHOP LEVELS -------------
    [Header("Shop Levels")]
    [SerializeField] Sprite[] _shopLevelSprites;

    //------------ THOUGHTS ICONS -------------
    [Header("Checkmarks")]
    [SerializeField] Sprite _checkNo;
    [SerializeField] Sprite _checkYes;
    [SerializeField] Sprite _checkMissionNo;
    [SerializeField] Sprite _checkMissionYes;
    [SerializeField] Sprite _checkMissionOptionalNo;
    [SerializeField] Sprite _checkMissionOptionalYes;
    [Header("Thought Previews Icons")]
    [SerializeField] ThoughtPreviewIcon[] _thoughtPreviewIcons;

    //------------ GAMEPAD -------------
    [Header("Gamepad")]
    [SerializeField] GamepadShortcutIconList[] _gamepadShortcutIconLists;

    //------------ PROPERTIES -------------
    public static Color ColorPositive => _instance._colorPositive;
    /// <summary>
    /// These properties read _instance, so the scene's instance must be set before use.
    /// </summary>
    public static Color ColorNegative => _instance._colorNegative;
    public static Color ColorMoney => _instance._colorMoney;
    public static Color ColorObjectivePositive => _instance._colorObjectivePositive;
    public static Color ColorObjectiveNeutral => _instance._colorObjectiveNeutral;
    public static Color ColorObjectiveNegative => _instance._colorObjectiveNegative;

    public static string HexaEmphasis => _instance._hexaEmphasis;
    public static string HexaPositive => _instance._hexaPositive;
    public static string HexaNegative => _instance._hexaNegative;

    public static Sprite CheckNo => _instance._checkNo;
    public static Sprite CheckYes => _instance._checkYes;
    public static Sprite CheckMissionNo => _instance._checkMissionNo;
    public static Sprite CheckMissionYes => _instance._checkMissionYes;
    public static Sprite CheckMissionOptionalNo => _instance._checkMissionOptionalNo;
    public static Sprite CheckMissionOptionalYes => _instance._checkMissionOptionalYes;

    //------------ FUNCTIONS -------------
    
    public static CustomizationButtonColor GetCustomizationButtonColor(ECustomizationColor color)
    {
        // The first entry with the requested color wins; a miss returns a default-constructed
        // CustomizationButtonColor rather than null.
        foreach (CustomizationButtonColor buttonColor in _instance._buttonColors)
        {
            if (color == buttonColor.Color)
            {
                return buttonColor;
            }
        }

        return new CustomizationButtonColor();
    }
    public static Sprite GetShopLevelSprite(int level)
    {
        // Levels are 1-based: with three sprites, level 1 reads index 0 and level 3 reads index 2,
        // while 0 or 4 return null.
        if (level <= 0 || level > _instance._shopLevelSprites.Length)
        {
            return null;
        }
        
        return _instance._shopLevelSprites[level - 1];
    }
    public static Color GetBackgroundColor(float value)
    {
        // The positive threshold is tested first; with the defaults, 0.5 falls through to neutral
        // and 0.1 to negative.
        if (value >= _instance._positiveBackgroundThreshold)
        {
            return _instance._colorBackgroundPositive;
        }
        if (value >= _instance._neutralBackgroundThreshold)
        {
            return _instance._colorBackgroundNeutral;
        }
        return _instance._colorBackgroundNegative;
    }
    
    public static Sprite GetThoughtPreviewIcon(EThoughtPreviewTheme theme)
    {
        // Returns the first icon for the theme, or null when the theme has none.
        foreach (ThoughtPreviewIcon icon in _instance._thoughtPreviewIcons)
        {
            if (theme == icon.Theme)
            {
                return icon.Icon;
            }
        }
        
        return null;
    }
    public static GamepadShortcutIcon GetGamepadShortcutInfo(EUIShortcut shortcut)
    {
        GamepadShortcutIconList currentList = new GamepadShortcutIconList();
        // The gamepad type is read on every call, so the icons follow whichever controller
        // InputsManager reports at that moment.
        EGamepadType currentGamepadType = InputsManager.GetCurrentGamepadType();
        // There is no break here, so if several lists share the current gamepad type the last one
        // is used.
        foreach (GamepadShortcutIconList shortcutIconList in _instance._gamepadShortcutIconLists)
        {
            if (currentGamepadType == shortcutIconList.GamepadType)
            {
                currentList = shortcutIconList;
            }
        }

        // A default list has null ShortcutIcons, which is what remains when no list matches the
        // gamepad type.
        if (currentList.ShortcutIcons == null)
        {
            return new GamepadShortcutIcon();
        }

        foreach (GamepadShortcutIcon gamepadShortcutIcon in currentList.ShortcutIcons)
        {
            if (shortcut == gamepadShortcutIcon.Shortcut)
            {
                return gamepadShortcutIcon;
            }
        }

        // For a shortcut this gamepad doesn't list, a default-constructed icon is returned, as in
        // the no-list case.
        return new GamepadShortcutIcon();
    }

}

using UnityEngine;

/// <summary>
/// Popup shown on a mission's first day to present something it unlocks; the *Key fields are
/// localization keys.
/// </summary>
[CreateAssetMenu(menuName = "Mission/Popup Unlock Data")]
public class PopupUnlockData : ScriptableObject
{
    [SerializeField] private string _titleKey = null;
    [TextArea(2, 5)] [SerializeField] private string _descriptionKey = null;
    [SerializeField] private string _buttonTextKey = null;
    [SerializeField] private Sprite _image = null;

    public string TitleKey => _titleKey;
    public string DescriptionKey => _descriptionKey;
    public string ButtonTextKey => _buttonTextKey;
    public Sprite Image => _image;
}

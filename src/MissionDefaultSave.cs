/*
 * Editor-created asset that stores one mission's starting save data.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Mission/Mission Default Save Data")]
public class MissionDefaultSave : ScriptableObject
{
    [SerializeField] private MissionSaveData _saveData;

    public MissionSaveData SaveData => _saveData;
}

/*
 * Runs the building selection screen as a carousel that shows one card at a time.
 * StartBuildingSelection builds a card for each entry in MissionParameters.BuildingsData and
 * selects the first card. Each left or right click moves the index with wrap-around, then
 * RefreshSelectedCard shows that card, previews the building on the street, locks the camera on it
 * and sets the OK button from the building's requirements. Choosing adds the previewed building
 * and moves to the BuildingCustomization state. Cancelling drops the preview and returns to
 * Management.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Manages building selection screen and buttons.
/// </summary>
public class BuildingSelectionManager : Singleton<BuildingSelectionManager>
{
    /// <summary>
    /// Start index used each time selection begins.
    /// </summary>
    const int DEFAULT_SELECTED_INDEX = 0;

    #region Fields

    [Header("UI")]
    [SerializeField] GameObject _UIScreen = null;

    [Header("Cards")]
    [SerializeField] Transform _cardsHolder = null;
    [SerializeField] BuildingCard _cardPrefab = null;

    [Header("Buttons")]
    [SerializeField] Button _okButton = null;

    /// <summary>
    /// Cards in the same order as MissionParameters.BuildingsData, so an index into one matches the
    /// other.
    /// </summary>
    readonly List<BuildingCard> _currentCards = new List<BuildingCard>();

    /// <summary>
    /// Static, so it is set back to the default on every start and not left at the last building
    /// chosen.
    /// </summary>
    static int _selectedBuildingIndex = 0;

    #endregion

    protected override void Awake()
    {
        base.Awake();
        _UIScreen.SetActive(false);
    }

    public static bool IsSelectingBuilding
    {
        get { return _instance._UIScreen.activeInHierarchy; }
    }

    public static void StartBuildingSelection()
    {
        // The screen is shown first, so IsSelectingBuilding already reads true while the cards
        // spawn and the preview starts.
        _instance._UIScreen.SetActive(true);

        _selectedBuildingIndex = DEFAULT_SELECTED_INDEX;
        _instance.SpawnCards();
        _instance.RefreshSelectedCard();
    }

    void EndBuildingSelection(EGameState nextState)
    {
        _UIScreen.SetActive(false);
        GameManager.ChangeState(nextState);
    }

    public static void CancelBuildingSelection()
    {
        // Guarded so that cancelling while the screen is hidden does not stop a preview or change
        // the game state.
        if (IsSelectingBuilding)
        {
            StreetManager.StopBuildingPreview();
            CameraMover.Unlock();

            _instance.EndBuildingSelection(EGameState.Management);
        }
    }

    void SpawnCards()
    {
        // Destroy existing
        foreach (Transform card in _cardsHolder)
        {
            // Unity defers Destroy to the end of the frame, so destroying children while looping
            // over the transform does not break the loop.
            Destroy(card.gameObject);
        }
        _currentCards.Clear();

        // Create new
        foreach (BuildingData buildingData in MissionParameters.BuildingsData)
        {
            BuildingCard newCard = Instantiate(_cardPrefab, _cardsHolder);
            newCard.Initialize(buildingData);
            _currentCards.Add(newCard);
        }
    }

    void RefreshSelectedCard()
    {
        for (int i = 0; i < _currentCards.Count; i++)
        {
            // Only the card at the selected index stays active; every other card is hidden.
            _currentCards[i].gameObject.SetActive(i == _selectedBuildingIndex);
            _currentCards[i].SetSelected(i == _selectedBuildingIndex);
        }

        // With no buildings data the loop does nothing, and this guard skips the preview and OK
        // button setup, also for the -1 that a left click gives then.
        if (_selectedBuildingIndex >= 0 && _selectedBuildingIndex < MissionParameters.BuildingsData.Length)
        {
            BuildingData buildingData = MissionParameters.BuildingsData[_selectedBuildingIndex];

            // Each refresh replaces the preview and locks the camera on it, which is why
            // CancelBuildingSelection stops the preview and unlocks the camera.
            StreetManager.PreviewBuilding(buildingData);
            CameraMover.MoveAndLock(StreetManager.PreviewedBuildingCenterPosition, true);
            // The player can browse a building whose requirements are not met but cannot confirm
            // it.
            _okButton.interactable = buildingData.AreRequirementsMet;
        }
    }

    public void OnSelectCardRightClicked()
    {
        _selectedBuildingIndex++;

        // Wraps forward; with 3 cards, index 2 becomes 3, which is not below 3, so it goes back to
        // 0.
        if (_selectedBuildingIndex >= _currentCards.Count)
        {
            _selectedBuildingIndex = 0;
        }

        RefreshSelectedCard();
    }

    public void OnSelectCardLeftClicked()
    {
        _selectedBuildingIndex--;

        // Wraps backward; with 3 cards, index 0 becomes -1 and is set to 2.
        if (_selectedBuildingIndex < 0)
        {
            _selectedBuildingIndex = _currentCards.Count - 1;
        }

        RefreshSelectedCard();
    }

    public void OnChooseCardClicked()
    {
        // The preview is committed before the state change.
        StreetManager.AddPreviewedBuilding();
        GameManager.ConfirmBuildingSelection();
        EndBuildingSelection(EGameState.BuildingCustomization);
    }

    public static void OnBackButtonClicked()
    {
        CancelBuildingSelection();       
    }
}

/*
 * Scrolls the credits content. Stick or mouse wheel input moves it and pauses auto-scroll for
 * _noInputPauseTime, after which it drifts up at _defaultScrollSpeed. When it passes the top limit
 * _resetY or falls below _baseY + _scrollResetAdditionalY, it jumps back to that lower limit, so
 * the credits loop.
 */
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Localization.Settings;
using UnityEngine.UI;

public class MenuPanelCredits : MenuPanel
{
    private const string URL_DISCORD = "https://discord.gg/exampleinvite";

    [SerializeField] private float _gamepadScrollSpeed = 1f;
    [SerializeField] private float _mouseScrollSpeed = 1f;
    [SerializeField] private float _defaultScrollSpeed = 1f;
    [SerializeField] private float _noInputPauseTime = 1f;
    [SerializeField] private float _scrollResetAdditionalY = -1000f;
    [SerializeField] private float _resetExtraY = 50f;

    [SerializeField] private RectTransform _contentTransform;

    private float _baseY;
    private float _resetY;
    private float _noInputTimer;

    private void Start()
    {
        // Records the start height that every reset and both scroll limits are measured from.
        _baseY = _contentTransform.position.y;
    }

    private void Update()
    {
        float gamepadInput = Gamepad.current != null ? Gamepad.current.leftStick.ReadValue().y : 0f;

        // A 0.1 dead zone ignores stick drift, and pushing up moves the content down. The wheel
        // step is not scaled by deltaTime, so each notch moves a fixed distance.
        if (Mathf.Abs(gamepadInput) >= 0.1f)
        {
            _contentTransform.Translate(Vector2.down * _gamepadScrollSpeed * gamepadInput * Time.deltaTime);

            _noInputTimer = _noInputPauseTime;
        }
        else if (Mathf.Abs(Input.mouseScrollDelta.y) > 0f)
        {
            _contentTransform.Translate(Vector2.down * _mouseScrollSpeed * Input.mouseScrollDelta.y);

            _noInputTimer = _noInputPauseTime;
        }
        
        if (_noInputTimer > 0f)
        {
            _noInputTimer -= Time.deltaTime;
        }
        else
        {
            _contentTransform.Translate(Vector2.up * _defaultScrollSpeed * Time.deltaTime);
        }

        if (_contentTransform.position.y >= _resetY || _contentTransform.position.y < _baseY + _scrollResetAdditionalY)
        {
            ResetPosition(true);
        }

        LayoutRebuilder.ForceRebuildLayoutImmediate(_contentTransform);
    }

    public override void Open()
    {
        base.Open();

        ResetPosition();
    }

    private void ResetPosition(bool isScrolling = false)
    {
        float targetY = isScrolling ? _baseY + _scrollResetAdditionalY : _baseY;
        _contentTransform.position = new Vector2(_contentTransform.position.x, targetY);

        LayoutRebuilder.ForceRebuildLayoutImmediate(transform as RectTransform);

        // Example: _baseY 0, a content height of 3000 and _resetExtraY 50 give _resetY 3050; with
        // _scrollResetAdditionalY -1000 the loop restarts at y -1000.
        _resetY = _baseY + _contentTransform.sizeDelta.y + _resetExtraY;
    }

    public void OnDiscordButtonClicked()
    {
        Application.OpenURL(URL_DISCORD);
    }
}

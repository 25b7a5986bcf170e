/*
 * Base timed interaction that holds one villager at a time. StartInteraction starts the villager's
 * animation, can force its facing and position, and sets the timer. Update counts the timer down
 * and calls EndInteraction when it runs out. Subclasses override the start and end methods and
 * keep the base calls.
 */
using UnityEngine;

/// <summary>
/// Base class for all interaction points.
/// </summary>
public class InteractionPoint : MonoBehaviour
{
    [SerializeField] float _duration = 1f;
    [SerializeField] EVillagerInteractionAnimTrigger _animTrigger = EVillagerInteractionAnimTrigger.Extra;
    /// <summary>
    /// Any non-zero value other than 1 turns the villager to face right.
    /// </summary>
    [Tooltip("1 for left, -1 for right")]
    [SerializeField] int _forcedDirection = 0;
    [SerializeField] bool _forceExactPosition = false;

    protected Villager _currentVillager = null;
    float _timer = 0f;

    #region Props

    public float Duration
    {
        get { return _duration; }
    }

    #endregion

    void Update()
    {
        UpdateInteraction();
    }

    public virtual void StartInteraction(Villager villager)
    {
        // A new villager replaces the current one, and the current one's interaction is ended
        // first.
        if (_currentVillager != null)
        {
            EndInteraction();
        }

        _currentVillager = villager;
        villager.StartInteraction(_animTrigger);
        _timer = _duration;

        if (_forcedDirection != 0)
        {
            villager.ChangeDirection(_forcedDirection == 1);
        }

        if (_forceExactPosition)
        {
            villager.transform.position = this.transform.position;
        }
    }

    protected virtual void UpdateInteraction()
    {
        // With a duration of zero or less, the timer never runs, so the interaction lasts until
        // EndInteraction is called another way.
        if (_timer > 0f && _currentVillager != null)
        {
            // Time.deltaTime is scaled time. With the default duration of 1, the interaction ends
            // after about one scaled second.
            _timer -= Time.deltaTime;

            if (_timer <= 0f)
            {
                EndInteraction();
            }
        }
    }

    public virtual void EndInteraction()
    {
        _currentVillager.EndInteraction();
        _currentVillager = null;
    }
}

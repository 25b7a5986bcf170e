/*
 * Lets an animation event on the bubble close the preview of its VillagerThinker.
 */
using UnityEngine;

public class ThoughtBubbleAnimationListener : MonoBehaviour
{
    [SerializeField]
    private VillagerThinker _villagerThinker;

    public void OnAnimatorEventCloseThoughtPreview()
    {
        _villagerThinker.StopPreview();
    }
}

/*
 * Gives a villager a random look. For body, clothes and hair it hides the objects of entry 0, then
 * shows the objects of one randomly chosen entry. It also hands their sprite renderers to
 * VillagerSpritesOrderer for depth sorting. Entry 0 can be picked again, which shows it once more.
 */
using UnityEngine;

public class VillagerSkinner : MonoBehaviour
{
    [SerializeField]
    private SkinReference[] _bodySkins;

    [SerializeField]
    private SkinReference[] _clothesSkins;

    [SerializeField]
    private SkinReference[] _hairSkins;

    [SerializeField]
    private VillagerSpritesOrderer _spritesOrderer;

    public void RandomizeSkin()
    {
        DeactivateDefault(_bodySkins);
        DeactivateDefault(_clothesSkins);
        DeactivateDefault(_hairSkins);
        PickRandom(_bodySkins);
        PickRandom(_clothesSkins);
        PickRandom(_hairSkins);
    }

    private void DeactivateDefault(SkinReference[] skins)
    {
        // Empty arrays are skipped, both here and in PickRandom.
        if (skins.Length > 0)
        {
            foreach (GameObject obj in skins[0].SkinObjects)
            {
                obj.SetActive(false);
            }
        }
    }
    
    private void PickRandom(SkinReference[] skins)
    {
        if (skins.Length > 0)
        {
            // Integer Random.Range excludes the upper bound, so any index from 0 to Length-1 can
            // come out.
            int index = Random.Range(0, skins.Length);
            foreach (GameObject obj in skins[index].SkinObjects)
            {
                obj.SetActive(true);
                
                SpriteRenderer renderer = obj.GetComponent<SpriteRenderer>();
                if (renderer != null)
                {
                    _spritesOrderer.AddSpriteRenderer(renderer);
                }
                    
                // Only the first child is checked for a renderer; deeper children and later
                // siblings are not registered.
                if (obj.transform.childCount > 0)
                {
                    SpriteRenderer childRenderer = obj.transform.GetChild(0).GetComponent<SpriteRenderer>();
                    if (childRenderer != null)
                    {
                        _spritesOrderer.AddSpriteRenderer(childRenderer);
                    }
                }
            }   
        }
    }
}

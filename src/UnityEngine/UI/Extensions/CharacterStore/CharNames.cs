/*
 * Serializable group of a logo image, its title text and three sprites, all assigned in the
 * inspector.
 */
namespace UnityEngine.UI.Extensions.CharacterStore
{
    [System.Serializable]
    internal class CharNames
    {
        [SerializeField] internal Image Logo;
        [SerializeField] internal Text LogoTitle;
        [SerializeField] internal Sprite logoSprite;
        [SerializeField] internal Sprite normal;
        [SerializeField] internal Sprite epic;
    }
}

using UnityEngine;

[System.Serializable]
public class LookUpItem
{
    /// <summary>
    /// the object to be used with this item
    /// </summary>
    [SerializeField]
    public GameObject prefab;

    /// <summary>
    /// this is the sprite to be used in the lookup table editor
    /// </summary>
    [SerializeField]
    public Sprite editorSprite;

}

/*
 * Asset bundling the Lookup and CellOverlayLookup tables, two icon texture arrays and a default
 * sprite object.
 */
using System.Linq;
using MidaVel.Plugin.LitJson;
using UnityEngine;

[CreateAssetMenu(fileName = "GamePieceCache", menuName = "Emoji Blast/Game Piece Cache", order = 0)]
[System.Serializable]
public class GamePieceCache : ScriptableObject
{
    public LookupTable Lookup;

    public LookupTable CellOverlayLookup;

    public Texture2D[] iconCache;

    public Texture2D[] cellIconCache;

    public GameObject DefaultSpriteObject;

    public void Clear()
    {
    }
}

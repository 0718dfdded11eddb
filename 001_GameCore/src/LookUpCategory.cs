/*
 * Asset describing one category of spawnable pieces as an inclusive index range. The range comes
 * from the tile or cell-overlay enums, depending on pieceType. Items line up with that range, so a
 * global index maps to an item by subtracting Start.
 */
using UnityEngine;
using GameCore;
[CreateAssetMenu(menuName = "Emoji Blast/Lookup Category")]
public class LookUpCategory : ScriptableObject
{
    [SerializeField]
    public new string name;

    [SerializeField]
    public Texture2D Icon;

    [SerializeField]
    public TileType start_t;
    [SerializeField]
    public TileType end_t;

    [SerializeField]
    public CellOverlays start_c;
    [SerializeField]
    public CellOverlays end_c;

    [SerializeField]
    public PieceType pieceType;

    [SerializeField]
    public LookUpItem[] Items;

    [SerializeField]
    public bool useObjectPool;

    [SerializeField]
    public int objectPoolSize;


    [SerializeField]
    public bool addToEditor;
    [SerializeField]
    public bool isGiantTile;

    public int Start
    {
        get
        {
            // Any other piece type gives 0, so both Start and End are 0, Size is 1 and only index
            // 0 is contained.
            switch (pieceType)
            {
                case PieceType.Tile:
                    return (int)start_t;
                case PieceType.CellOverlay:
                    return (int)start_c;
                default:
                    return 0;
            }
        }
    }
    public int End
    {
        get
        {
            switch (pieceType)
            {
                case PieceType.Tile:
                    return (int)end_t;
                case PieceType.CellOverlay:
                    return (int)end_c;
                default:
                    return 0;
            }
        }
    }

    /// <summary>
    /// The range is inclusive. Example: Start 10 and End 14 give a Size of 5.
    /// </summary>
    public int Size
    {
        get
        {
            return End - Start + 1;
        }
    }
    public bool Contains(int index)
    {
        return index >= Start && index <= End;
    }

    /// <summary>
    /// Example: with Start 10, index 12 becomes 2, which is the position in Items and in the
    /// matching pool row.
    /// </summary>
    public int GetAdjustedIndex(int index)
    {
        return index - Start;
    }
    /// <summary>
    /// The index should satisfy Contains. There is no further check before Items is indexed.
    /// </summary>
    public Sprite GetUISprite(int index)
    {
        return Items[index - Start].editorSprite;
    }
}

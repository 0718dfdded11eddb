/*
 * Builds the layered background sprites for a grid of level cells. An empty cell's look is chosen
 * from which of its four neighbours are filled, and Tile cells get a plain backdrop. A one-cell
 * frame is then drawn around the board. SetupBackgroundsForLevel drives it all: it asks the Tile
 * and Diagonal helpers for neighbour bits, turns the bit pattern into SpriteInfo entries through
 * the lookup table, and hands each entry to CreateSpriteAsChild or CreateSpriteOnPosition. Both
 * creators find the Sprite by matching the BackgroundType name against namedSprites, so every enum
 * name in use needs a sprite of the same name in that list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


namespace GameCore
{
    public class BackgroundSetup : MonoBehaviour
    {
        /// <summary>
        /// Searched by name in LookupSpriteFromEnum; the first sprite whose name equals a
        /// BackgroundType's ToString() is used for that type.
        /// </summary>
        [SerializeField]
        private List<Sprite> namedSprites;

        //The background sprite info lookup-table
        public struct SpriteInfo
        {
            /// <summary>
            /// Which sprite to draw, resolved by name through namedSprites.
            /// </summary>
            public BackgroundType type;
            /// <summary>
            /// Z rotation in degrees; the table and the corner code here only use 0 and 180.
            /// </summary>
            public int rotation;
            /// <summary>
            /// Written to the x scale, so -1 mirrors the sprite left to right; together with the
            /// 0/180 rotation this gives four orientations of one sprite.
            /// </summary>
            public int scale;

            public SpriteInfo(BackgroundType t, int rot, int sc)
            {
                rotation = rot;
                type = t;
                scale = sc;
            }
        }

        /// <summary>
        /// Keyed by neighbour bits in the order right, down, left, up, where 1 means that neighbour
        /// is not Empty. All 16 combinations of 0 and 1 are present, so the indexer finds every
        /// pattern the Tile helpers can build. The comparer is required: without it int[] keys
        /// compare by reference, and a freshly built neighbours array would never be found. Each
        /// value is a list so an entry can stack sprites, though every entry here holds one.
        /// </summary>
        private readonly Dictionary<int[], List<SpriteInfo>> lookup = new Dictionary<int[], List<SpriteInfo>>(new SpriteLookupEqualityComparer())
        {//            Right Down Left Up
            {new[] {   0,    0,   0,   0 }, new List<SpriteInfo>() { new SpriteInfo(BackgroundType.Empty, 0, 1) } },
            {new[] {   1,    1,   1,   1 }, new List<SpriteInfo>() { new SpriteInfo(BackgroundType.Full, 0, 1) } },

            {new[] {   1,    0,   0,   0 }, new List<SpriteInfo>() { new SpriteInfo(BackgroundType.Single, 0, 1) } },
            {new[] {   0,    1,   0,   0 }, new List<SpriteInfo>() { new SpriteInfo(BackgroundType.Single_short, 0, 1) } },
            {new[] {   0,    0,   1,   0 }, new List<SpriteInfo>() { new SpriteInfo(BackgroundType.Single, 180, 1) } },
            {new[] {   0,    0,   0,   1 }, new List<SpriteInfo>() { new SpriteInfo(BackgroundType.Single_short, 180, 1) } },

            {new[] {   0,    1,   0,   1 }, new List<SpriteInfo>() { new SpriteInfo(BackgroundType.Tunnel_short, 0, 1) } },
            {new[] {   1,    0,   1,   0 }, new List<SpriteInfo>() { new SpriteInfo(BackgroundType.Tunnel, 0, 1) } },

            {new[] {   1,    1,   0,   0 }, new List<SpriteInfo>() { new SpriteInfo(BackgroundType.Double_short, 0, 1) } },
            {new[] {   0,    1,   1,   0 }, new List<SpriteInfo>() { new SpriteInfo(BackgroundType.Double_short, 0, -1) } },
            {new[] {   0,    0,   1,   1 }, new List<SpriteInfo>() { new SpriteInfo(BackgroundType.Double_short, 180, 1) } },
            {new[] {   1,    0,   0,   1 }, new List<SpriteInfo>() { new SpriteInfo(BackgroundType.Double_short, 180, -1) } },

            {new[] {   0,    1,   1,   1 }, new List<SpriteInfo>() { new SpriteInfo(BackgroundType.Triple_short_horizontal, 0, -1) } },
            {new[] {   1,    0,   1,   1 }, new List<SpriteInfo>() { new SpriteInfo(BackgroundType.Triple_short, 180, 1) } },
            {new[] {   1,    1,   0,   1 }, new List<SpriteInfo>() { new SpriteInfo(BackgroundType.Triple_short_horizontal, 0, 1) } },
            {new[] {   1,    1,   1,   0 }, new List<SpriteInfo>() { new SpriteInfo(BackgroundType.Triple_short, 0, 1) } },
        };

        /// <summary>
        /// Reads cells as row-major with level.width cells per row, and anchors frame sprites under
        /// cells[0] at one unit per cell, with rows going to negative local y. The cell loop starts
        /// at index 9, so the first nine entries get no background of their own. The hard-coded 9,
        /// 17, 81 and 89 fit a board 9 wide and 10 high.
        /// </summary>
        public void SetupBackgroundsForLevel(Level level, List<IPiece> cells)
        {   //Top Left Corner is (0,0) Positive direction is right and down
            //skip cells that are actual tiles (0-8)
            for (int i = 9; i < cells.Count; i++)
            {
                List<SpriteInfo> sprites = new List<SpriteInfo>();
                // Tile cells only get the backdrop; a cell whose type is neither Tile nor Empty
                // gets no sprites at all.
                if (cells[i].Type == CellType.Tile)
                { //Tile Background
                    sprites.Add(new SpriteInfo(BackgroundType.TileBackground, 0, 1));
                }
                else if (cells[i].Type == CellType.Empty)
                { //Lookup the background for the neighbouring sprite configuration
                    // Example: an empty cell with a filled cell to its right and one below gives
                    // {1,1,0,0}, which the table maps to Double_short at 0 degrees, unmirrored.
                    int[] neighbours = new[] { TileRight(i, cells, level), TileDown(i, cells, level), TileLeft(i, cells, level), TileUp(i, cells, level) };
                    sprites.AddRange(this.lookup[neighbours]);
                    // Only patterns that can still leave two neighbouring sides open get inner
                    // corners; tunnel, triple and full shapes never do.
                    if (sprites[0].type == BackgroundType.Empty
                        || sprites[0].type == BackgroundType.Double
                        || sprites[0].type == BackgroundType.Single
                        || sprites[0].type == BackgroundType.Double_short
                        || sprites[0].type == BackgroundType.Single_short)
                    {
                        // An inner corner is added where both orthogonal neighbours on one side
                        // are empty but the diagonal cell between them is a Tile. For example,
                        // right and down empty with a Tile down-right gives a mirrored
                        // Corner_short at 0 degrees. One cell can collect up to four such corners.
                        if (TileRight(i, cells, level) == 0 && TileDown(i, cells, level) == 0 && DiagonalRightDown(i, cells, level))
                            sprites.Add(new SpriteInfo(BackgroundType.Corner_short, 0, -1));
                        if (TileDown(i, cells, level) == 0 && TileLeft(i, cells, level) == 0 && DiagonalDownLeft(i, cells, level))
                            sprites.Add(new SpriteInfo(BackgroundType.Corner_short, 0, 1));
                        if (TileLeft(i, cells, level) == 0 && TileUp(i, cells, level) == 0 && DiagonalLeftUp(i, cells, level))
                            sprites.Add(new SpriteInfo(BackgroundType.Corner_short, 180, -1));
                        if (TileUp(i, cells, level) == 0 && TileRight(i, cells, level) == 0 && DiagonalUpRight(i, cells, level))
                            sprites.Add(new SpriteInfo(BackgroundType.Corner_short, 180, 1));
                    }

                }
                // All collected sprites are stacked on the same cell; which one shows on top is
                // decided by the per-type sortingOrder set in CreateSpriteAsChild.
                for (int j = 0; j < sprites.Count; j++)
                {
                    CreateSpriteAsChild(cells[i] as Piece, sprites[j], i + j);
                }
            }

            //FrameEdges
            for (int k = 0; k <= (level.width + 1); k += (level.width + 1))
            { //Up and Down
                // The outer loop runs exactly twice, k = 0 for the strip above the board and k =
                // width + 1 for the strip below, because its step equals its bound; this inner
                // loop visits each column.
                for (int i = 0; i < level.width; i++)
                {
                    List<SpriteInfo> sprites = new List<SpriteInfo>();
                    int[] neighbours = new[] { 0, 0, 0, 0 };
                    int cNumber = i;
                    // For the bottom strip the index is pushed one row past the last cell, so
                    // TileUp reads the last board row and TileDown returns 0. For example, width
                    // 9, height 10 and i 3 give 93, whose upper neighbour is cell 84.
                    if (k > 0) cNumber += (level.width * level.height);
                    neighbours[0] = 0;
                    // Only the vertical bits matter. At k = 0 TileUp returns 0 because the index
                    // lies in row 0, so the top strip depends on TileDown alone, and the bottom
                    // strip on TileUp alone.
                    neighbours[1] = TileDown(cNumber, cells, level);
                    neighbours[2] = 0;
                    neighbours[3] = TileUp(cNumber, cells, level);
                    // Gives Empty when the adjacent board cell is empty, or Single_short (rotated
                    // 180 at the bottom) when it is filled.
                    sprites.AddRange(this.lookup[neighbours]);
                    // A strip slot facing an empty board cell can still need a corner where that
                    // board cell has a filled neighbour to its side.
                    if (sprites[0].type == BackgroundType.Empty)
                    {
                        if (k == 0)
                        {
                            // cNumber + width is the board cell just below this top-strip slot; a
                            // filled cell to its left or right puts a corner in this slot.
                            if (TileLeft(cNumber + level.width, cells, level) == 1) sprites.Add(new SpriteInfo(BackgroundType.Corner_short, 0, 1));
                            if (TileRight(cNumber + level.width, cells, level) == 1) sprites.Add(new SpriteInfo(BackgroundType.Corner_short, 0, -1));
                        }
                        else
                        {
                            // cNumber - width is the last-row board cell directly above this
                            // bottom-strip slot.
                            if (TileLeft(cNumber - level.width, cells, level) == 1) sprites.Add(new SpriteInfo(BackgroundType.Corner_short, 180, -1));
                            if (TileRight(cNumber - level.width, cells, level) == 1) sprites.Add(new SpriteInfo(BackgroundType.Corner_short, 180, 1));
                        }
                    }

                    for (int j = 0; j < sprites.Count; j++)
                    {
                        // Placed relative to cells[0]: (i, 0) for the top strip and (i, -(width +
                        // 1)) for the bottom, which lands one row under the board only when width
                        // + 1 equals height, as with 9 by 10.
                        CreateSpriteOnPosition(sprites[j], new Vector3(i, -k, 0), (k + i), (cells[0] as Piece).transform);
                    }

                }
            }
            //Left and Right
            for (int k = 0; k <= level.width; k += level.width)
            {
                // The outer loop runs with k = 0 (left strip) and k = width (right strip). Here i
                // walks the first cell of each row from index 9, so with width 9 it visits 9, 18,
                // ..., 81.
                for (int i = 9; i < level.width * level.height; i += level.width)
                {
                    List<SpriteInfo> sprites = new List<SpriteInfo>();
                    int[] neighbours = new[] { 0, 0, 0, 0 };
                    neighbours[0] = 0;
                    neighbours[1] = 0;
                    neighbours[2] = 0;
                    neighbours[3] = 0;
                    if (k == 0)
                    {
                        // Left strip: the board cell to this slot's right is cells[i], the row's
                        // first cell.
                        neighbours[0] = cells[i].Type == CellType.Empty ? 0 : 1;
                    }
                    else
                    {
                        // Right strip: i + width - 1 is the row's last cell, seen as this slot's
                        // left neighbour, which gives Single at 180 when filled.
                        neighbours[2] = cells[i + (k - 1)].Type == CellType.Empty ? 0 : 1;
                    }

                    sprites.AddRange(this.lookup[neighbours]);
                    // Side-strip corners come from the edge cell's vertical neighbours, so a
                    // filled cell above or below the row's end rounds off the open slot.
                    if (sprites[0].type == BackgroundType.Empty)
                    {
                        if (k == 0)
                        {
                            if (TileUp(i, cells, level) == 1) sprites.Add(new SpriteInfo(BackgroundType.Corner_short, 180, 1));
                            if (TileDown(i, cells, level) == 1) sprites.Add(new SpriteInfo(BackgroundType.Corner_short, 0, -1));
                        }
                        else
                        {
                            if (TileUp(i + (k - 1), cells, level) == 1) sprites.Add(new SpriteInfo(BackgroundType.Corner_short, 180, -1));
                            if (TileDown(i + (k - 1), cells, level) == 1) sprites.Add(new SpriteInfo(BackgroundType.Corner_short, 0, 1));
                        }
                    }
                    // x is -1 for the left strip and width for the right; y is minus the row
                    // number. For example, i 18 with width 9 gives (-1, -2) or (9, -2).
                    float d = k;
                    if (k == 0) d -= 1;
                    Vector3 posVector = new Vector3(d, -(i / level.width), 0);
                    for (int j = 0; j < sprites.Count; j++)
                    {
                        CreateSpriteOnPosition(sprites[j], posVector, (k + i), (cells[0] as Piece).transform);
                    }
                }
            }
            //Corners
            if (cells[9].Type == CellType.Tile)
            {
                // The four outside diagonal slots get a corner when the neighbouring board corner
                // cell is a Tile; the indices and positions are written for a 9 by 10 layout.
                CreateSpriteOnPosition(new SpriteInfo(BackgroundType.Corner_short, 0, -1), new Vector3(-1, 0, 0), 0, (cells[0] as Piece).transform);
            }
            if (cells[17].Type == CellType.Tile)
            {
                CreateSpriteOnPosition(new SpriteInfo(BackgroundType.Corner_short, 0, 1), new Vector3(9, 0, 0), 0, (cells[0] as Piece).transform);
            }
            if (cells[81].Type == CellType.Tile)
            {
                CreateSpriteOnPosition(new SpriteInfo(BackgroundType.Corner_short, 180, 1), new Vector3(-1, -10, 0), 0, (cells[0] as Piece).transform);
            }
            if (cells[89].Type == CellType.Tile)
            {
                CreateSpriteOnPosition(new SpriteInfo(BackgroundType.Corner_short, 180, -1), new Vector3(9, -10, 0), 0, (cells[0] as Piece).transform);
            }
        }

        //Use rotation parameter (180 and 0 only) to set which direction empty-edge is facing
        private void CreateSpriteAsChild(Piece piece, SpriteInfo spriteinfo, int sorting)
        {
            // Every call adds a new GameObject under the piece, so running
            // SetupBackgroundsForLevel twice on the same cells stacks duplicate backgrounds.
            GameObject go = new GameObject();
            go.transform.SetParent(piece.transform);
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            piece.transform.localScale = Vector3.one;

            SpriteRenderer sprite = go.AddComponent<SpriteRenderer>();
            sprite.sprite = LookupSpriteFromEnum(spriteinfo.type);
            go.name = ("Cell Background");
            sprite.sortingLayerName = "background";
            // Within the background layer, tile backdrops (150) draw under the empty fill (200),
            // which draws under every edge, tunnel and corner shape (250). This is why added
            // corners show over the base sprite.
            switch (spriteinfo.type)
            {
                case BackgroundType.Empty:
                    sprite.sortingOrder = 200;
                    break;
                case BackgroundType.TileBackground:
                    sprite.sortingOrder = 150;
                    break;
                default:
                    sprite.sortingOrder = 250;
                    break;
            }
            Quaternion rot = new Quaternion();
            // This is assigned as a world rotation, so the z angle is absolute rather than added
            // to the piece's own rotation.
            rot.eulerAngles = new Vector3(0, 0, spriteinfo.rotation);
            go.transform.rotation = rot;
            // Set after parenting, so the mirror is applied in the piece's local space.
            go.transform.localScale = new Vector3(spriteinfo.scale, 1.0f, 1);

        }

        //Create new sprite only using position on/relative to another sprite
        private void CreateSpriteOnPosition(SpriteInfo spriteinfo,
                                                Vector3 pos,
                                                int sorting,
                                                Transform parent)
        {
            // Builds the same sprite as CreateSpriteAsChild, but at a given local position under
            // parent, and leaves the parent's scale untouched.
            GameObject go = new GameObject();
            go.transform.SetParent(parent);
            go.transform.localPosition = pos;
            go.transform.localScale = Vector3.one;

            SpriteRenderer sprite = go.AddComponent<SpriteRenderer>();
            sprite.sprite = LookupSpriteFromEnum(spriteinfo.type);
            go.name = ("Cell Background");
            sprite.sortingLayerName = "background";
            switch (spriteinfo.type)
            {
                case BackgroundType.Empty:
                    sprite.sortingOrder = 200;
                    break;
                case BackgroundType.TileBackground:
                    sprite.sortingOrder = 150;
                    break;
                default:
                    sprite.sortingOrder = 250;
                    break;
            }
            Quaternion rot = new Quaternion();
            rot.eulerAngles = new Vector3(0, 0, spriteinfo.rotation);
            go.transform.rotation = rot;
            go.transform.localScale = new Vector3(spriteinfo.scale, 1.0f, 1);

        }

        /// <summary>
        /// The neighbour tests return 1 for any non-Empty cell, not only Tile, and 0 past the board
        /// edge; this matches the table's bit meaning.
        /// </summary>
        private int TileRight(int i, List<IPiece> cells, Level level)
        {
            // Last column, e.g. index 17 with width 9.
            if (i % level.width == level.width - 1) return 0;
            return (cells[i + 1].Type != CellType.Empty) ? 1 : 0;
        }
        private int TileDown(int i, List<IPiece> cells, Level level)
        {
            // The last row, and any index beyond it such as the bottom-strip indices, count as
            // having nothing below.
            if (i / level.width >= level.height - 1) return 0;
            return (cells[i + level.width].Type != CellType.Empty) ? 1 : 0;
        }
        private int TileLeft(int i, List<IPiece> cells, Level level)
        {
            if (i % level.width == 0) return 0;
            return (cells[i - 1].Type != CellType.Empty) ? 1 : 0;
        }
        private int TileUp(int i, List<IPiece> cells, Level level)
        {
            // Rows 0 and 1 both report nothing above, so row 0 is never read as an upper
            // neighbour.
            if (i / level.width < 2) return 0;
            return (cells[i - level.width].Type != CellType.Empty) ? 1 : 0;
        }
        /// <summary>
        /// Diagonal tests are true only for a Tile, unlike the Tile helpers, which accept any
        /// non-Empty type.
        /// </summary>
        private bool DiagonalRightDown(int i, List<IPiece> cells, Level level)
        {
            if (i % level.width == level.width - 1 || i / level.width == level.height - 1) return false;
            return (cells[i + level.width + 1].Type == CellType.Tile);
        }
        private bool DiagonalDownLeft(int i, List<IPiece> cells, Level level)
        {
            if (i / level.width == level.height - 1 || i % level.width == 0) return false;
            return (cells[i + level.width - 1].Type == CellType.Tile);
        }
        private bool DiagonalLeftUp(int i, List<IPiece> cells, Level level)
        {
            // Uses the same row cutoff as TileUp, so nothing in row 0 counts.
            if (i % level.width == 0 || i / level.width < 2) return false;
            return (cells[i - level.width - 1].Type == CellType.Tile);
        }
        private bool DiagonalUpRight(int i, List<IPiece> cells, Level level)
        {
            if (i / level.width < 2 || i % level.width == level.width - 1) return false;
            return (cells[i - level.width + 1].Type == CellType.Tile);
        }

        private Sprite LookupSpriteFromEnum(BackgroundType type)
        {
            // Matched by exact name against the enum's ToString(); a miss logs an error and
            // returns null, which leaves the renderer without a sprite.
            var sprite = namedSprites.Find(s => s.name == type.ToString());
            if (sprite == null) Debug.LogError("Sprite " + type.ToString() + " not found!");
            return sprite;
        }


    }

    /// <summary>
    /// Gives int[] keys value semantics for the lookup dictionary.
    /// </summary>
    public class SpriteLookupEqualityComparer : IEqualityComparer<int[]>
    {


        public bool Equals(int[] x, int[] y)
        {
            if (x.Length != y.Length)
            {
                return false;
            }
            for (int i = 0; i < x.Length; i++)
            {
                if (x[i] != y[i]) return false;
            }
            return true;
        }

        public int GetHashCode(int[] obj)
        {
            // An order-sensitive hash: {0,1,0,0} gives 4757826 while {1,0,0,0} gives 4769464, so
            // mirrored patterns land in different buckets.
            int result = 17;
            for (int i = 0; i < obj.Length; i++)
            {
                result = result * 23 + obj[i];
            }
            return result;
        }
    }
}

/*
 * A tile with its index on the board.
 */
namespace GameCore
{
    public class IndexedTile<TTile, TIndex>
    {
        public TTile tile;
        public TIndex index;

        public IndexedTile(TTile tile, TIndex index)
        {
            this.tile = tile;
            this.index = index;
        }
    }
}

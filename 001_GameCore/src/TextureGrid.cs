/*
 * Lays out a grid from a template sprite: padding marks the sprite's inner tile area and margin
 * offsets the whole grid. Every method scales the inner width to gridWidth and uses the same
 * factor for heights, so tiles keep the inner aspect ratio.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Emoji Blast/Texture Grid")]
public class TextureGrid : ScriptableObject
{
    public Sprite templateImage;
    public Indents padding;
    public Indents margin;

    /// <summary>
    /// Returns the scaled inner size of one tile. Example: a 120×100 sprite with padding 10 on
    /// every side has an inner 100×80; gridWidth 50 gives scale 0.5 and 50×40.
    /// </summary>
    public Vector2 GetGridSize(float gridWidth)
    {
        Vector2 size = GetInternalImageSize();
        float scale = GetScale(gridWidth, size.x);
        return new Vector2(size.x * scale, size.y * scale);
    }

    /// <summary>
    /// Tile (i, j) starts at margin plus i tile widths and j tile heights; margins are not scaled.
    /// Continuing the example with margin 5, tile (2, 1) is at (105, 45) and 50×40.
    /// </summary>
    public Rect GetTileRect(int i, int j, float gridWidth)
    {
        Vector2 size = GetInternalImageSize();
        float scale = GetScale(gridWidth, size.x);
        float tileWidth = size.x * scale;
        float tileHeight = size.y * scale;
        Vector2 gridSize = new Vector2(tileWidth * i, tileHeight * j);
        return new Rect(
            margin.left + gridSize.x,
            margin.top + gridSize.y,
            tileWidth,
            tileHeight
            );
    }

    /// <summary>
    /// The whole sprite rect for tile (i, j), moved back by the scaled left and top padding so its
    /// inner area lines up with GetTileRect. In the same example, image (2, 1) is at (100, 40) and
    /// 60×50.
    /// </summary>
    public Rect GetImageRect(int i, int j, float gridWidth)
    {
        Vector2 size = GetInternalImageSize();
        float scale = GetScale(gridWidth, size.x);
        float tileWidth = size.x * scale;
        float tileHeight = size.y * scale;
        float imageWidth = templateImage.rect.width * scale;
        float imageHeight = templateImage.rect.height * scale;
        float paddingLeft = padding.left * scale;
        float paddingTop = padding.top * scale;

        Vector2 gridSize = new Vector2(tileWidth * i - paddingLeft, tileHeight * j - paddingTop);
        return new Rect(
            margin.left + gridSize.x,
            margin.top + gridSize.y,
            imageWidth,
            imageHeight
            );
    }

    private Vector2 GetInternalImageSize()
    {
        return new Vector2(templateImage.rect.width - padding.left - padding.right, templateImage.rect.height - padding.top - padding.bottom);
    }

    /// <summary>
    /// Float division: an inner width of zero gives an infinite scale rather than an exception.
    /// </summary>
    private float GetScale(float gridWidth, float internalWidth)
    {
        return gridWidth / internalWidth;
    }
}

[System.Serializable]
public class Indents
{
    public int left;
    public int right;
    public int top;
    public int bottom;
}

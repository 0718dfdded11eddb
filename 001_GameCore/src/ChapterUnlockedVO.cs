/*
 * What the chapter-unlocked popup shows: the new chapter's picture.
 */
using UnityEngine;

public struct ChapterUnlockedVO
{
    public Sprite sprite;
}

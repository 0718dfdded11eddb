/*
 * Asset describing one chapter: its index, its game, menu and popup sprites, the level JSON files
 * parsed by LevelContainer.Set, and tutorials tied to level indices.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Emoji Blast/Game Chapter", fileName = "Chapter")]
public class ChapterAsset : ScriptableObject
{
    public int chapterIndex;
    public Sprite GameBackground;
    public Sprite MenuBackground;
    public Sprite PopupImage;
    public TextAsset[] Levels;
    public TutorialIndexHelper[] indexedTutorials;

}

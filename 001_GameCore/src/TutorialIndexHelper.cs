/*
 * A chapter's tutorial for one of its levels (by the level's place in the chapter).
 */
using System;
using GameCore.Tutorial;

[Serializable]
public class TutorialIndexHelper
{
    public int levelIndex;
    public TutorialData tutorial;
}

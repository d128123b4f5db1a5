using UnityEngine;

/// <summary>
/// Adds a Create menu entry under System Data that makes a new asset named Chapter Data.
/// </summary>
[CreateAssetMenu(fileName = "Chapter Data", menuName = "System Data/Chapter Data")]
public class ChapterData : ScriptableObject
{
    public Sprite _chapterImage;
    public string _chapterHeaderTag;
    public string _chapterTitleTag;
    public int _levelIndex;
}

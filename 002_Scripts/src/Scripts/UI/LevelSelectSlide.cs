/*
 * Chapter card on the level select screen. SetupSlide stores the chapter data and fills in the
 * image and the localized texts, then SetSlideLocked or SetSlideUnlocked sets its look and whether
 * play works. The play button passes the chapter's level index to the callback. SetupSlide must
 * run first, since the other methods read the stored chapter data.
 */
using BriveNex.Localization;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LevelSelectSlide : MonoBehaviour
{
    [SerializeField]
    private Image _backgroundImage= null;

    [SerializeField]
    private TextMeshProUGUI _levelHeader = null;

    [SerializeField]
    private TextMeshProUGUI _levelTitle = null;

    [SerializeField]
    private Button _playButton = null;

    private ChapterData m_chapterData;

    private Action<int> m_clickCallback;

    private bool m_locked;

    private const string LOCKED_TAG = "title_chapter_locked";
    /// <summary>
    /// Alpha is given on a 0 to 255 scale. When the locked tint is built, 150 becomes 150/255,
    /// about 0.59.
    /// </summary>
    private const float LOCKED_IMAGE_OPACITY = 150.0f;
    private const string UNLOCKED_TEXT_COLOR = "#F3B3A4FF";
    private const string LOCKED_TEXT_COLOR = "#A3A3A3FF";

    public void SetupSlide(ChapterData chapterData, Action<int> onClickCallback)
    {
        // Save the data
        m_chapterData = chapterData;

        _backgroundImage.sprite = m_chapterData._chapterImage;
        
        _playButton.onClick.AddListener(OnPlayButtonClicked);

        string headerText = LocalizationManager.GetLocalizedString(m_chapterData._chapterHeaderTag);
       _levelHeader.text = headerText;

        string titleText = LocalizationManager.GetLocalizedString(m_chapterData._chapterTitleTag);
        _levelTitle.text = titleText;
        
        m_clickCallback = onClickCallback;
    }

    public void SetSlideLocked()
    {
        string titleText = LocalizationManager.GetLocalizedString(LOCKED_TAG);
        _levelTitle.text = titleText;
        _backgroundImage.color = new Color(1.0f, 1.0f, 1.0f, LOCKED_IMAGE_OPACITY/255.0f);

        Color LockedTextColor;
        // The title colour changes only if the hex string parses; otherwise it keeps its current
        // colour.
        if (ColorUtility.TryParseHtmlString(LOCKED_TEXT_COLOR, out LockedTextColor))
        {
            _levelTitle.color = LockedTextColor;
        }

        _playButton.interactable = false;
        m_locked = true;
    }

    public void SetSlideUnlocked()
    {
        string titleText = LocalizationManager.GetLocalizedString(m_chapterData._chapterTitleTag);
        _levelTitle.text = titleText;
        _backgroundImage.color = Color.white;

        Color UnlockedTextColor;
        if (ColorUtility.TryParseHtmlString(UNLOCKED_TEXT_COLOR, out UnlockedTextColor))
        {
            _levelTitle.color = UnlockedTextColor;
        }

        _playButton.interactable = true;
        m_locked = false;
    }

    public void TogglePlayButton(bool enabled)
    {
        // A locked slide stays non-interactable whatever is passed: enabled true with m_locked
        // true gives false.
        _playButton.interactable = enabled && !m_locked;
    }

    private void OnPlayButtonClicked()
    {
        // Sends the chapter's _levelIndex to the callback given in SetupSlide.
        m_clickCallback(m_chapterData._levelIndex);
    }
}

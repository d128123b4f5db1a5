/*
 * Shows the build version text from a version asset on Init and counts clicks on a dev button.
 * From the sixth click on, each click resets the quest of every quest prefab to NotStarted.
 */
using BriveNex.AppAutoVersioning;
using BriveNex.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BuildVersionUIController : UIController
{
    [SerializeField]
    private ApplicationVersionAsset appVersionAsset;

    [ SerializeField ]
    private TextMeshProUGUI _text;

    [ SerializeField ]
    private Button _devButton;

    private int _devButtonClicks = 0;

    public override void Init( UIManager manager, UICanvas canvas )
    {
        base.Init( manager, canvas );

        _text.text = "Build Version: " + appVersionAsset.ApplicationVersion;
        _devButton.onClick.AddListener( OnDevButtonClicked );
    }

    private void OnDevButtonClicked()
    {
        _devButtonClicks += 1;
        // The count is never reset, so after five clicks every later click repeats the reset.
        if (_devButtonClicks > 5)
        {
            foreach (var q in QuestManager.m_singleton.questPrefabs)
            {
                QuestManager.SetQuestState(q.GetComponent<Quest>().questName, QuestState.NotStarted);
            }
        }
    }
}

/*
 * Shows a critical bias incident and lets the player name the bias behind it. SetupInitialize must
 * run before the panel opens. It looks up the incident, marks its example as encountered and
 * records alternative biases in PlayerPrefs. It then fills one toggle per sorted bias definition,
 * and only biases with a stored PlayerPrefs entry can be picked. Choosing a toggle shows that bias
 * and enables the select button. Selecting compares the pick with the incident's bias and two
 * optional alternatives, saves correct, incorrect or skipped under the incident name, and reports
 * the result through the callback once.
 */
using BriveNex.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class InGameBiasIncidentUIController : UIController
{
    [SerializeField]
    TextMeshProUGUI _incidentDescription;
    [SerializeField]
    TextMeshProUGUI _biasDescriptionTitle;
    [SerializeField]
    TextMeshProUGUI _biasDescription;
    [SerializeField]
    Transform _biasIncidentListTransform;
    [SerializeField]
    Button _selectBiasButton;
    [SerializeField]
    ToggleGroup _toggleGroup;
    /// <summary>
    /// Collected once in Init, including inactive ones. After sorting, toggle i is bound to
    /// _biasDefinitions[i], so the two orders must match.
    /// </summary>
    BiasToggle[] _biasToggles;
    Bias[] _biasDefinitions;

    /// <summary>
    /// Holds -1 while nothing is picked, otherwise the index passed in from the chosen toggle.
    /// </summary>
    int _selectedIndex = 0;

    private string m_criticalBiasName;
    private CriticalBias m_criticalBiasEvent;
    private Bias m_selectedBias;

    /// <summary>
    /// One-shot result callback; it is cleared after firing so a later close or selection does not
    /// report a second time.
    /// </summary>
    System.Action<BiasIncidentResult> _selectionCallback;

    private const string ALMANAC_RESOURCES_PATH = "Bias/Definitions/";

    public override void Init(UIManager manager, UICanvas canvas)
    {
        base.Init(manager, canvas);

        _selectBiasButton.onClick.AddListener(OnBiasSelected);
        
        // Passing true includes inactive children. This matters because every toggle is hidden
        // right away and only SetupInitialize shows the ones it fills.
        _biasToggles = _biasIncidentListTransform.GetComponentsInChildren<BiasToggle>(true);
        ToggleBiasToggles(false);
    }

    protected override void UpdateView(bool wasActive, bool isActive)
    {
        base.UpdateView(wasActive, isActive);

        // The reset runs on every active update, not only on opening, so the panel always shows no
        // selection and a disabled select button.
        if (isActive)
        {
            _selectedIndex = -1;
            _biasDescription.text = string.Empty;
            _biasDescriptionTitle.text = string.Empty;
            _toggleGroup.SetAllTogglesOff(true);
            _selectBiasButton.interactable = false;
        }

        if (isActive && !wasActive)
        {
            // This is a counter rather than a flag, so it can stack with the conversation panel,
            // which uses the same counter. Each open must be balanced by exactly one close.
            MouseController.DisableMouse += 1;
        }
        else if (!isActive && wasActive)
        {
            MouseController.DisableMouse -= 1;
        }
    }

    private void ToggleBiasToggles(bool enabled)
    {
        foreach(BiasToggle toggle in _biasToggles)
        {
            toggle.gameObject.SetActive(enabled);
        }
    }

    private void OnToggleSelected(int toggleIndex)
    {
        _selectedIndex = toggleIndex;
        // The toggle index maps directly into the sorted definition array built in
        // SetupInitialize.
        m_selectedBias = _biasDefinitions[_selectedIndex];

        _biasDescriptionTitle.text = m_selectedBias.GetTitleText();
        _biasDescription.text = m_selectedBias.GetDescriptionText();
        _selectBiasButton.interactable = true;
    }

    private void OnBiasSelected()
    {
        IsActive = false;

        // The panel closes first. The name match below then decides the result: both alternatives
        // count as correct, but each shows its own effect notification.
        string biasSelected = m_selectedBias.GetName();

        // Correct answer
        if (m_selectedBias.GetName() == m_criticalBiasEvent.m_biasExample.m_bias.GetName())
        {
            InGameNotificationUIController.Instance.DisplayNotification(m_criticalBiasEvent.m_correctEffect, NotificationPosition.TOP_LEFT);
            SaveCriticalBiasState("correct");
            if(_selectionCallback != null)
            {
                _selectionCallback(BiasIncidentResult.CORRECT);
                _selectionCallback = null;
            }
        }
        else if(!string.IsNullOrEmpty(m_criticalBiasEvent.m_alternativeBias1Name) && biasSelected.Equals(m_criticalBiasEvent.m_alternativeBias1Name))
        {
            InGameNotificationUIController.Instance.DisplayNotification(m_criticalBiasEvent.m_alt1CorrectEffect, NotificationPosition.TOP_LEFT);
            SaveCriticalBiasState("correct");
            if(_selectionCallback != null)
            {
                _selectionCallback(BiasIncidentResult.CORRECT);
                _selectionCallback = null;
            }
        }
        else if(!string.IsNullOrEmpty(m_criticalBiasEvent.m_alternativeBias2Name) && biasSelected.Equals(m_criticalBiasEvent.m_alternativeBias2Name))
        {
            InGameNotificationUIController.Instance.DisplayNotification(m_criticalBiasEvent.m_alt2CorrectEffect, NotificationPosition.TOP_LEFT);
            SaveCriticalBiasState("correct");
            if(_selectionCallback != null)
            {
                _selectionCallback(BiasIncidentResult.CORRECT);
                _selectionCallback = null;
            }
        }
        // Incorrect
        else
        {
            InGameNotificationUIController.Instance.DisplayNotification(m_criticalBiasEvent.m_incorrectEffect, NotificationPosition.TOP_LEFT);
            SaveCriticalBiasState("incorrect");
            if(_selectionCallback != null)
            {
                _selectionCallback(BiasIncidentResult.INCORRECT);
                _selectionCallback = null;
            }
        }
    }

    /// <summary>
    /// Dismissing without a choice saves skipped and reports IGNORED, which the conversation maps
    /// to its branch 1.
    /// </summary>
    public void OnBiasIncidentClosed()
    {
        IsActive = false;
        SaveCriticalBiasState("skipped");
        if(_selectionCallback != null)
        {
            _selectionCallback(BiasIncidentResult.IGNORED);
        }

        _selectionCallback = null;
    }

    /// <summary>
    /// The key is the critical bias name given to SetupInitialize, so meeting the same incident
    /// again overwrites the earlier result.
    /// </summary>
    private void SaveCriticalBiasState(string state)
    {
        // Saving the player prefs for the critical bias we just encountered
        PlayerPrefs.SetString(m_criticalBiasName, state);
    }

    public void SetupInitialize(string criticalBiasName, System.Action<BiasIncidentResult> callback)
    {
        m_criticalBiasName = criticalBiasName;
        m_criticalBiasEvent = BiasManager.m_singleton.GetCriticalBiasByName(m_criticalBiasName);
        _selectionCallback = callback;

        // This is matched against each example object's name, not against its bias name.
        string biasExampleTarget = m_criticalBiasEvent.m_biasExample.name;
        string alternativeOption1 = m_criticalBiasEvent.m_alternativeBias1Name;
        string alternativeOption2 = m_criticalBiasEvent.m_alternativeBias2Name;

        _incidentDescription.text = m_criticalBiasEvent.m_description;

        foreach (GameObject bias in BiasManager.m_singleton.mBiasExamples)
        {
            BiasExample example = bias.GetComponent<BiasExample>();
            // Only the first example whose name matches is processed; every path inside this block
            // ends in break.
            if (example.name.Equals(biasExampleTarget))
            {
                bias.GetComponent<BiasExample>().SetEncountered(true);
                MusicManager.Bias();
                CharacterAlertObject.CreatePlayerAlertMarker(BiasManager.m_singleton.m_characterBiasAlertGameObjectPrefab);
                    
                // The example's own bias is looked up by name and marked encountered if the
                // manager knows it.
                string biasName = example.m_bias.GetName();
                Bias targetBias = BiasManager.m_singleton.GetBiasByName(biasName);
                if(targetBias != null)
                    targetBias.GetComponent<Bias>().SetEncountered(true);

                // HOOKED ALTERNATIVE 1
                if (!string.IsNullOrEmpty(alternativeOption1))
                {
                    // An alternative gets the example's encounter string stored under its
                    // upper-cased name. The toggle loop reads that same key format, so the
                    // alternative becomes selectable.
                    targetBias = BiasManager.m_singleton.GetBiasByName(alternativeOption1);
                    if(targetBias != null)
                        PlayerPrefs.SetString(alternativeOption1.ToUpper(), example.BiasEncounter);
                }

                // A missing first alternative still lets the second be checked, while a missing
                // second alternative ends the loop here.
                if (string.IsNullOrEmpty(alternativeOption2))
                    break;

                // HOOKED ALTERNATIVE 2
                targetBias = BiasManager.m_singleton.GetBiasByName(alternativeOption2);
                if (targetBias != null)
                    PlayerPrefs.SetString(alternativeOption2.ToUpper(), example.BiasEncounter);

                break;
            }
        }

        _biasDefinitions = new Bias[BiasManager.m_singleton.mBiasDefinitions.Count];

        for(int i = 0; i < BiasManager.m_singleton.mBiasDefinitions.Count; i++)
        {
            _biasDefinitions[i] = BiasManager.m_singleton.mBiasDefinitions[i].GetComponent<Bias>();                
        }
        
        // The sort uses Bias's own comparison, and the toggle indices assigned below refer to this
        // sorted order.
        System.Array.Sort(_biasDefinitions);
        
        for (int i = 0; i < _biasDefinitions.Length; i++)
        {
            var bias = _biasDefinitions[i];
            var toggle = _biasToggles[i];

            toggle.SetupToggle(i, bias.GetTitleText(), OnToggleSelected);
            toggle.gameObject.SetActive(true);
            
            string biasKey = _biasDefinitions[i].name.ToUpper();
            var biasEncounters = PlayerPrefs.GetString(biasKey);
            // PlayerPrefs.GetString returns an empty string for a missing key, so biases never
            // recorded stay listed but cannot be picked.
            if (biasEncounters != "")
            {
                toggle.Interactable(true);
            }
            else
            {
                toggle.Interactable(false);
            }
        }
    }
}

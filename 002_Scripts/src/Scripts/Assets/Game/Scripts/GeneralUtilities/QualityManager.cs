/*
 * Applies the saved "High" or "Low" quality preference on each scene load, storing the choice
 * again. Only the first instance subscribes to sceneLoaded. GetQualityLevel reports 1 for High and
 * 0 for Low.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class QualityManager : MonoBehaviour {

    public static QualityManager m_singleton;

    private int m_qualityLevel;


    // Use this for initialization
    void Start()
    {
        if(m_singleton == null)
        {
            m_singleton = this;

            SceneManager.sceneLoaded += OnLevelLoadComplete;
        }
    }

    void OnLevelLoadComplete(Scene scene, LoadSceneMode loadSceneMode)
    {
        // A stored value other than "High" or "Low" changes nothing; with no key at all, Low is
        // applied and saved.
        if (PlayerPrefs.HasKey("Quality"))
        {
            if(PlayerPrefs.GetString("Quality") == "High")
            {
                IncreaseQuality();
            }

            if(PlayerPrefs.GetString("Quality") == "Low")
            {
                DecreaseQuality();
            }

        }
        else
        {
            DecreaseQuality();
        }
    }
	

    public void IncreaseQuality()
    {
        m_qualityLevel = 1;
        PlayerPrefs.SetString("Quality", "High");
		// The second argument also applies expensive changes such as anti-aliasing.
		QualitySettings.SetQualityLevel(7, true);
    }

    public void DecreaseQuality()
    {
        m_qualityLevel = 0;
        PlayerPrefs.SetString("Quality", "Low");
		QualitySettings.SetQualityLevel(6, true);

	}

	public int GetQualityLevel()
	{
		return m_qualityLevel;
	}
}

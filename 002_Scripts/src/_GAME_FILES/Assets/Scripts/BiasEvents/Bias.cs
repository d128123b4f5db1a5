/*
 * Holds one bias definition's texts and type plus an encountered flag. LoadSaveData fills the
 * texts from BiasData, and BiasManager sets the flag. Instances sort alphabetically by title.
 */
using System;
using UnityEngine;

public class Bias : GameSystem, IComparable
{
    public Texture2D mTexture;
    public Sprite mSprite;
    /// <summary>
    /// BiasManager compares this asset's name with each BiasData name to decide which record this
    /// Bias receives.
    /// </summary>
    public TextAsset mXMLToLoad;

    //used for XML
    string m_name;
    string m_title;
    string m_description;
    string m_shortDescription;
    string m_reference;
    /// <summary>
    /// Not read from the data; BiasManager sets it from whether PlayerPrefs holds a non-empty
    /// string under GetName().
    /// </summary>
    bool m_encountered;
    BiasType m_biasType;

    const string DEFAULT_TEXTURE_PATH = "Art/GUI/Almanac/AlmanacIcons/PreviewImage";

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Expects a BiasData; any other object throws InvalidCastException at the cast.
    /// </summary>
    public override void LoadSaveData(object toLoad)
    {
        BiasData data = (BiasData)toLoad;

        m_name = data._Data.name;
        m_description = data._Data.description;
        m_shortDescription = data._Data.shortDescription;
        m_title = data._Data.title;
        m_reference = data._Data.reference;
        m_biasType = data._Data.biasType;
    }

    public override Type GetSaveDataType()
    {
        return typeof(BiasData);
    }

    public override string GetName()
    {
        return m_name;
    }

    public string GetTitleText()
    {
        return m_title;
    }

    public string GetReferenceText()
    {
        return m_reference;
    }

    public string GetDescriptionText()
    {
        return m_description;
    }

    public string GetShortDescriptionText()
    {
        return m_shortDescription;
    }

    public bool GetEncountered()
    {
        return m_encountered;
    }

    public void SetEncountered(bool encountered)
    {
        m_encountered = encountered;
    }

    public BiasType GetBiasType()
    {
        return m_biasType;
    }

    /// <summary>
    /// Uses string.CompareTo on titles, which is culture-sensitive. A null title on this instance
    /// throws NullReferenceException.
    /// </summary>
    public int CompareTo(object obj)
    {
        if (obj is Bias)
        {
            Bias other = (Bias)obj;
            return this.GetTitleText().CompareTo(other.GetTitleText());
        }
        else
        {
            throw new ArgumentException("Paramater is not a Bias");
        }
    }
}

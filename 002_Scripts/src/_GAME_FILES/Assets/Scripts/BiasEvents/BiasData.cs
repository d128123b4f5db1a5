/*
 * Serializable record of one bias's name, title, texts and type, which Bias.LoadSaveData reads
 * through _Data.
 */
using System;
using UnityEngine;

[Serializable]
public class BiasData
{
    public struct Data{
        public string name;
        public string title;
        public string description;
        public string shortDescription;
        public string reference;
        public BiasType biasType;
    }

    public Data _Data;
}

using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameActionLoadLevel : GameAction
{
    public string levelToLoad;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public override void Execute()
    {
        QuestManager.LoadLevel(levelToLoad.Substring(levelToLoad.LastIndexOf("/") + 1).Replace(".unity", ""));
		hasExecuted = true;
		
		base.Execute ();
    }
}

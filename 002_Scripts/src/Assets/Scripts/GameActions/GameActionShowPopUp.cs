using UnityEngine;

public class GameActionShowPopUp : GameAction
{
    public string header = "";
    public string message = "";
    // Use this for initialization
    void Start()
    {

    }
    // Update is called once per frame
    void Update()
    {

    }

    override public void Execute()
    {
        base.Execute();
    }
}

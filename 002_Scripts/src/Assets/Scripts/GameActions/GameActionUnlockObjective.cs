using UnityEngine;

public class GameActionUnlockObjective : GameAction
{
    public string toUnlockName;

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
        Messenger<string>.Broadcast("UnlockObjective", toUnlockName);

        hasExecuted = true;
        hasFinished = true;
        base.Execute();
    }
}

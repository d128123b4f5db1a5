using UnityEngine;

/** GameAction to stop existing music and start a new 'music' clip. */
public class GameActionPlayMusic : GameAction
{
	public AudioClip musicClip;
	public bool loop;
	  
	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
	
	public override void Execute ()
	{
        MusicManager.PlayMusic(musicClip, loop);
		hasFinished = true;
        hasExecuted = true;
		base.Execute();
    }

    public override void Stop()
    {
        MusicManager.StopMusicImmediately();
        base.Stop();
    }
}

using UnityEngine;

/** Base of every designer-placed action. Execute starts the action; the action reports through hasFinished when
 *  it is done. A blocking action holds up the chain it is in until it has finished. */
public class GameAction : MonoBehaviour
{
	public bool blocking;

	protected bool hasExecuted;
	protected bool hasFinished;

	public virtual void Execute()
	{
		hasExecuted = true;
	}

	public virtual void Stop()
	{
	}

	public virtual void Reset()
	{
		hasExecuted = false;
		hasFinished = false;
	}

	public bool HasExecuted()
	{
		return hasExecuted;
	}

	public bool IsFinished()
	{
		return hasFinished;
	}

	/** The live object behind an inspector reference: the character a spawner has spawned, else the object itself. */
	public static GameObject GetObjectInstance(GameObject gameObject)
	{
		if (gameObject == null)
		{
			return null;
		}

		SpawnCharacter spawner = gameObject.GetComponent<SpawnCharacter>();
		if (spawner != null && spawner.getCharacter() != null)
		{
			return spawner.getCharacter().gameObject;
		}

		return gameObject;
	}
}

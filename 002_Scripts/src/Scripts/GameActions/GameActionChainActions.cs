using System.Collections.Generic;
using UnityEngine;

/** GameAction that executes its actions in order, waiting for each blocking one to finish before the next.
 *  It has finished when all of its actions have. Used as conversation intros and outros, bias event intros and
 *  the body of scripted events (cutscenes). */
public class GameActionChainActions : GameAction
{
	public List<GameAction> toExecute;
	public bool isCutscene;

	private int m_nextAction;
	private bool m_running;

	void Update()
	{
		if (m_running)
		{
			RunActions();
		}
	}

	public override void Execute()
	{
		m_nextAction = 0;
		m_running = true;
		hasFinished = false;
		base.Execute();

		RunActions();
	}

	private void RunActions()
	{
		while (m_nextAction < toExecute.Count)
		{
			if (m_nextAction > 0)
			{
				GameAction previous = toExecute[m_nextAction - 1];
				if (previous.blocking && !previous.IsFinished())
				{
					return;
				}
			}

			toExecute[m_nextAction].Execute();
			++m_nextAction;
		}

		bool allFinished = true;
		foreach (GameAction gameAction in toExecute)
		{
			allFinished &= gameAction.IsFinished();
		}

		if (allFinished)
		{
			hasFinished = true;
			m_running = false;
		}
	}

	/** Rewinds the chain and its actions so that it can be played again. */
	public override void Reset()
	{
		m_nextAction = 0;
		m_running = false;
		foreach (GameAction gameAction in toExecute)
		{
			gameAction.Reset();
		}
		base.Reset();
	}
}

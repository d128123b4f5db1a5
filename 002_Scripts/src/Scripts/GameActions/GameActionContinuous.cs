/** A GameAction that GameActionOnTriggerStay executes again every frame something stays in its trigger. */
public class GameActionContinuous : GameAction
{
}

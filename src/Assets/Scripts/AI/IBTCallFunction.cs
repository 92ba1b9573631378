/// <summary>
/// Declares one callback that takes an AIBehaviour, an EActorType and a BTNode, and returns a bool.
/// </summary>
public interface IBTCallFunction
{
    bool CallFunction(AIBehaviour obj, EActorType type, BTNode node);
}

/*
 * Base state whose Enter, Execute and Exit hooks do nothing; subclasses override them and set
 * type.
 */
using UnityEngine;

public class BaseStatus
{
    public EStatus type;
    public BaseStatus()
    {
    }

    public virtual void Enter(MilitaryState state)
    {
    }

    public virtual void Execute(MilitaryState state)
    {

    }

    public virtual void Exit(MilitaryState state)
    {

    }
}

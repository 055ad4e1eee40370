/*
 * Relays another condition's global success and fail callbacks to this condition's own
 * ConditionSuccess and ConditionFail between Begin and Stop. Their handlers must be assigned
 * before Begin, because the delegate values at that moment are what get combined.
 */
using UnityEngine;

public class GlobalCondition : ObjectiveCondition
{
    private readonly ObjectiveCondition globalCondition;

    public GlobalCondition(ObjectiveCondition _globalCondition)
    {
        globalCondition = _globalCondition;
    }

    public override void Begin()
    {
        globalCondition.GlobalConditionSuccess += ConditionSuccess;
        globalCondition.GlobalConditionFail += ConditionFail;

        base.Begin();
    }

    public override void Stop()
    {

        globalCondition.GlobalConditionSuccess -= ConditionSuccess;
        globalCondition.GlobalConditionFail -= ConditionFail;

        base.Stop();
    }
}

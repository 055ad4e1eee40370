/*
 * Base for objective conditions: Begin marks the condition active, and Stop marks it complete and
 * inactive. Subclasses raise ConditionSuccess or ConditionFail, plus the Global variants that a
 * GlobalCondition can relay. ConditionChanged reports this condition's index to the callback set
 * through SetConditionUpdatedCallback.
 */
using System;
using System.Collections.Generic;

public abstract class ObjectiveCondition 
{
	#region Properties
	protected bool _active;
	public bool Active
	{
		get { return _active; }
	}

	protected bool _complete;
	public bool Complete
	{
		get { return _complete; }
	}

	public Action ConditionFail;
	public Action ConditionSuccess;

	public Action GlobalConditionSuccess;
	public Action GlobalConditionFail;

	public Action<int> OnConditionUpdated;
	#endregion Properties

	private int conditionIndex;

	#region Unity Functions
	public virtual void Awake()
	{
		OnConditionUpdated = null;
	}

	public virtual void Begin()
	{
		_active = true;
	}

	public virtual void Stop()
	{
		// Complete is set by any Stop, whether the condition succeeded, failed or neither.
		_complete = true;
		_active = false;
	}

    public virtual void UpdateCondition()
    {
        // The base version does nothing beyond the inactive check.
        if (!_active) return;
    }
	#endregion Unity Functions

	#region Auxiliary Functions
	public virtual void SetConditionUpdatedCallback(Action<int> cb, int index)
	{
		conditionIndex = index;
		// The index stored here is what ConditionChanged later passes to the callback.
		OnConditionUpdated = cb;
	}

	protected virtual void ConditionChanged()
	{
		if (OnConditionUpdated != null) OnConditionUpdated(conditionIndex);
	}

	public virtual int GetConditionAmount()
	{
		return 1;
	}

	public virtual List<string> GetPrefixes()
	{
		return new List<string>();
	}

	public virtual List<string> GetSuffix()
	{
		return new List<string>();
	}
	#endregion Auxiliary Functions
}

/*
 * Tracks a destroy-targets objective. The constructor flattens every group's DestructibleItems
 * into one target list, seeds the destroyed counts from each group's DestroyedItems, and hooks
 * convoy arrival events. Begin starts listening for EventManager.OnEnemyKilled, succeeds at once
 * if the seeded counts already meet the requirement, and sets each target ship's Pause to the
 * inverse of Active. After that, kills raise either one overall count or per-group counts, and
 * convoy arrivals count toward failure. Stop drops both subscriptions, and GetPrefixes and
 * GetSuffix build one display line per group, or a single line.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DestroyTargetsCondition : ObjectiveCondition
{
	/// <summary>
	/// Holds every group's DestructibleItems in group order. A transform listed twice appears
	/// twice, so in single-count mode one kill of it adds two.
	/// </summary>
	protected Transform[] targets;
	
	public readonly uint requiredTargets;
	/// <summary>
	/// Indexed in step with destructibles and must be at least as long, because the group checks
	/// index it by each destructibles position.
	/// </summary>
	public readonly uint[] groupRequiredTargets;
	public readonly MissionDestructibles[] destructibles;

	public uint destroyedTargets { get; protected set; }
	/// <summary>
	/// Raised by kills only in separate mode; in that mode destroyedTargets stays at its seeded
	/// sum.
	/// </summary>
	public uint[] groupDestroyedTargets { get; protected set; }

	public readonly bool useSeperateRequiredTargets;

	/// <summary>
	/// Counts this objective's transforms that reported reaching a convoy destination while active.
	/// It is compared against requiredTargets even in separate mode.
	/// </summary>
	private uint destinationReachedTargets;
	public uint DestinationReachedTargets { get { return destinationReachedTargets; } }

	public DestroyTargetsCondition(MissionDestructibles[] _destructibles, uint _requiredTargets, bool _useSeperateRequiredTargets, uint[] _groupRequiredTargets)
	{
		requiredTargets = _requiredTargets;
		groupRequiredTargets = _groupRequiredTargets;
		useSeperateRequiredTargets = _useSeperateRequiredTargets;
		destructibles = _destructibles;
		List<Transform> targetsList = new List<Transform>();

		destroyedTargets = 0;
		// Seeded from DestroyedItems, so earlier progress counts: groups holding 2 and 1 destroyed
		// start destroyedTargets at 3 and groupDestroyedTargets at {2, 1}.
		groupDestroyedTargets = new uint[_destructibles.Length];
		for (int i = 0; i < _destructibles.Length; i++)
		{
			destroyedTargets += _destructibles[i].DestroyedItems;
			groupDestroyedTargets[i] = _destructibles[i].DestroyedItems;

			if (_destructibles[i].DestructibleItems != null)
			{
				for (int j = 0; j < _destructibles[i].DestructibleItems.Length; j++)
				{
					targetsList.Add(_destructibles[i].DestructibleItems[j]);
				}
			}

			if(_destructibles[i] is ConvoyObjective)
			{
				ConvoyObjective convoyObjective = _destructibles[i] as ConvoyObjective;
				// The convoy event is subscribed in the constructor; arrivals count only while the
				// condition is active, and Stop removes it.
				convoyObjective.TargetsReachedDestinationChanged += TargetsReachedDestination;
			}
			
		}

		targets = targetsList.ToArray();
	}

	public override void Begin()
	{
		EventManager.OnEnemyKilled += OnTargetKilled;
		base.Begin();

		if (useSeperateRequiredTargets)
		{
			bool active = true;
			for (int i = 0; i < destructibles.Length; i++)
			{
				// Any one group short of its requirement clears the flag. For example, required
				// {2, 3} against destroyed {2, 1} leaves active false, so no success is raised
				// here.
				active = groupDestroyedTargets[i] < groupRequiredTargets[i] ? false : active;
			}

			if (active) TargetsDestroyed();
		}
		else
		{
			if (destroyedTargets >= requiredTargets)
			{
				TargetsDestroyed();
			}
		}

        // Runs after the success check. Active is true after base.Begin unless a success handler
        // stopped the condition, so ships are unpaused only while it is still active.
        for (int i = 0; i < destructibles.Length; i++)
        {
            if (destructibles[i].DestructibleItems != null)
            {
                for (int j = 0; j < destructibles[i].DestructibleItems.Length; j++)
                {
                    CharacterShip ship = destructibles[i].DestructibleItems[j].GetComponent<CharacterShip>();
                    if (ship != null) ship.Pause = !Active;
                }
            }
        }
    }

	public override void Stop()
	{
		EventManager.OnEnemyKilled -= OnTargetKilled;
		for (int i = 0; i < destructibles.Length; i++)
		{
			ConvoyObjective convoyObjective = destructibles[i] as ConvoyObjective;
			if (convoyObjective != null) convoyObjective.TargetsReachedDestinationChanged -= TargetsReachedDestination;
		}
		base.Stop();
	}

	private void TargetsReachedDestination(Transform target)
	{
		// Only transforms belonging to this objective count toward failure, and only while active.
		if (!_active || Array.Find(targets, x => x == target) == null) return;

		destinationReachedTargets++;

		// Uses >=, so once the count reaches requiredTargets every later arrival while active
		// raises the failure callbacks again. With requiredTargets 3, the third and the fourth
		// arrivals both fail.
		if(destinationReachedTargets >= requiredTargets)
		{
			//Fail the condition
			if (GlobalConditionFail != null) GlobalConditionFail();
			if (ConditionFail != null) ConditionFail();
		}
	}

	private void OnTargetKilled(Transform targetTransform)
	{
		if (_active)
		{
			if (useSeperateRequiredTargets)
			{

				for (int i = 0; i < destructibles.Length; i++)
				{
					// A group without DestructibleItems is skipped, as in the constructor.
					if (destructibles[i].DestructibleItems == null) continue;
					for (int j = 0; j < destructibles[i].DestructibleItems.Length; j++)
					{
						// A transform listed in several groups raises each of those counts and
						// calls ConditionChanged once per match.
						if (targetTransform == destructibles[i].DestructibleItems[j])
						{
							groupDestroyedTargets[i]++;
							ConditionChanged();
						}
					}
				}

				bool success = true;
				// Checked after every kill, matching or not. Success needs every group at or above
				// its own requirement.
				for (int i = 0; i < destructibles.Length; i++)
				{
					success = groupDestroyedTargets[i] < groupRequiredTargets[i] ? false : success;
				}

				if (success) TargetsDestroyed();
			}
			else
			{
				for (int i = 0; i < targets.Length; i++)
				{
					if (targetTransform == targets[i])
					{
						destroyedTargets++;
						ConditionChanged();
						// Example: requiredTargets 3 with 2 seeded means the first matching kill
						// reaches 3 and succeeds. Unmatched transforms change nothing in this
						// branch.
						if (destroyedTargets >= requiredTargets)
						{
							TargetsDestroyed();
						}
					}
				}
				
			}
		}
	}

	private void TargetsDestroyed()
	{
		// Unsubscribes before raising the callbacks, so kills after success no longer change
		// counts. It does not clear _active; only Stop does that.
		EventManager.OnEnemyKilled -= OnTargetKilled;
		if (GlobalConditionSuccess != null) GlobalConditionSuccess();
		if (ConditionSuccess != null) ConditionSuccess();
	}

	public override int GetConditionAmount()
	{
		// Tells the display how many prefix and suffix lines to expect: one per group, or 1.
		return useSeperateRequiredTargets ? destructibles.Length : 1;
	}

	public override List<string> GetPrefixes()
	{
		List<string> output = new List<string>();

		if (useSeperateRequiredTargets)
		{
			for (int i = 0; i < destructibles.Length; i++)
			{
				string prefix = string.Empty;
				// Prefix preference per group is the localised LocalisedID, then the raw
				// Description, then the generic objective key. The first two gain a trailing space
				// and the fallback does not.
				if (!string.IsNullOrEmpty(destructibles[i].LocalisedID))
				{
					prefix = I2.Loc.ScriptLocalization.Get(destructibles[i].LocalisedID) + " ";
				}
				if (!string.IsNullOrEmpty(destructibles[i].Description) && string.IsNullOrEmpty(prefix))
				{
					prefix = destructibles[i].Description + " ";
				}
				if (string.IsNullOrEmpty(prefix))
				{
					prefix = I2.Loc.ScriptLocalization.Get("Objectives/Destroy Targets Objective");
				}
				output.Add(prefix);
			}
		}
		else
		{
			string prefix = string.Empty;
			// Single-count mode labels the whole objective from the first group only. With no
			// groups, the generic key is used.
			if (destructibles.Length > 0)
			{
				if (!string.IsNullOrEmpty(destructibles[0].LocalisedID))
				{
					prefix = I2.Loc.ScriptLocalization.Get(destructibles[0].LocalisedID) + " ";
				}
				if (!string.IsNullOrEmpty(destructibles[0].Description) && string.IsNullOrEmpty(prefix))
				{
					prefix = destructibles[0].Description + " ";
				}
			}

			if (string.IsNullOrEmpty(prefix))
			{
				prefix = I2.Loc.ScriptLocalization.Get("Objectives/Destroy Targets Objective");
			}
			output.Add(prefix);
		}


		return output;
	}

	public override List<string> GetSuffix()
	{
		List<string> output = new List<string>();

		if (useSeperateRequiredTargets)
		{
			for (int i = 0; i < groupRequiredTargets.Length; i++)
			{
				string colour = groupDestroyedTargets[i] >= groupRequiredTargets[i] ? "<color=green>" : "<color=orange>";
				// Progress is clamped to the requirement and turns green once met: 5 destroyed of
				// 3 shows "3/3" in green, and 1 of 3 shows "1/3" in orange. The loop length comes
				// from groupRequiredTargets.
				output.Add(colour + Mathf.Min(groupDestroyedTargets[i], groupRequiredTargets[i]) + "/" + groupRequiredTargets[i] + "</color>");
			}
		}
		else
		{
			string colour = destroyedTargets >= requiredTargets ? "<color=green>" : "<color=orange>";
			output.Add(colour + Mathf.Min(destroyedTargets, requiredTargets) + "/" + requiredTargets + "</color>");
		}

		return output;
	}
}

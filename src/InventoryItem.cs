using System;

/// <summary>
/// A stack of items, given as a reward or paid as a cost.
/// </summary>
[Serializable]
public class InventoryItem
{
}

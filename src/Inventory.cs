using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A ship's hold or the hub warehouse: amounts per item type, up to a capacity counted in items.
/// </summary>
public class Inventory
{
    public int Capacity;

    readonly Dictionary<ItemType, int> items = new Dictionary<ItemType, int>();

    public int Space
    {
        get { return Capacity - items.Values.Sum(); }
    }

    public int GetItemCount(ItemType item)
    {
        int amount;
        return items.TryGetValue(item, out amount) ? amount : 0;
    }

    public void AddItem(ItemType item, int amount)
    {
        items[item] = GetItemCount(item) + amount;
    }
}

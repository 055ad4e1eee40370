namespace WelbeVel.UI.SK
{
	/// <summary>
	/// A key or a slot that a dragged key meets; the key stamps its judgement on it.
	/// </summary>
	public interface KeyCollision
	{
		KeyInteraction PooledInteraction { get; set; }
	}

	/// <summary>
	/// Marks every KeyDrag&lt;T&gt;, whatever its item type.
	/// </summary>
	public interface KeyDrag
	{
	}
}

namespace IXVELIX.ObjectPooling
{
	/// <summary>
	/// Marks a pool, so pools of different item types can be kept in one collection.
	/// </summary>
	public interface INonGeneric
	{
	}
}

/*
 * The queue an item serializer hands related items to (parent, children), so that each of them is
 * written once in the same pass.
 */
namespace ObdaRa.Coach.Doc
{
	/// <summary>
	/// Queue of items that are still to be serialized.
	/// </summary>
	public interface IDocItemSerializeQueue
	{
		/// <summary>Queues the item unless it is known already, and returns the value to store as
		/// a reference to it: its id, or DBNull for no item.</summary>
		object ScheduleSerialize(IDocItem item);
	}
}

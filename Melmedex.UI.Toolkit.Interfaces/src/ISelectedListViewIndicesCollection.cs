/*
 * Indexed, read-only view of selected list view indices; Clear is its only mutator, and it carries
 * a Tag slot.
 */
namespace Melmedex.UI.Toolkit.Interfaces
{
	public interface ISelectedListViewIndicesCollection
	{
		int Count { get; }
		object Tag { get; set; }
		int this[int index] { get; }
		void Clear();
	}
}

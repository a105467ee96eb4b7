/*
 * Turns each item of an enumeration into the item AdaptedEnumerable hands out in its place.
 */
namespace ObdaRa.Shared.Tools.Collections
{
	public delegate object EnumerationAdapter(object item);
}

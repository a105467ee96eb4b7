/*
 * Decides for each item of an enumeration whether it is passed on; used by FilteredEnumerable.
 */
namespace ObdaRa.Shared.Tools.Collections
{
    public interface IEnumerationFilter
    {
        bool FilterEnumeratedItem( object item );
    }
}

/*
 * Sort modes for a property list: none, by name, by category, both.
 */
namespace MoNo.Studio.Views
{
    public enum PropertySort
    {
        NoSort = 0,
        Alphabetical = 1,
        Categorized = 2,
        CategorizedAlphabetical = 3
    }
}

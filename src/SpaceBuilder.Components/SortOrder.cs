/*
 * Gives the sort direction, with Ascending 0 and Descending 1.
 */
namespace SpaceBuilder.Components
{
    public enum SortOrder
    {
        Ascending = 0,
        Descending = 1
    }
}

/*
 * Contract for a named count that can also carry any extra data object.
 */
namespace BRISANEX.Base.Interfaces
{
    public interface IEntityCount
    {
        string Name { get; set; }
        int Count { get; set; }
        object CustomData { get; set; }
    }
}

/*
 * A generic contract: implementers return a T from a parameterless Clone method.
 */
namespace RalriVio.Models.APIModel
{
    public interface IListCloneable<T>
    {
        T Clone();
    }
}

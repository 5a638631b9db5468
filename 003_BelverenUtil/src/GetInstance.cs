/*
 * A parameterless delegate that produces a value of type T.
 */
namespace Belveren.Util
{
    public delegate T GetInstance<T>();
}

// Plain stand-in for Boo.Lang.List<T> (the Boo language runtime's list): a standard generic list.
namespace Boo.Lang
{
    public class List<T> : System.Collections.Generic.List<T>
    {
    }
}

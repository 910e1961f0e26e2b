// Stand-in for the UnityScript runtime's list type; only its constructor is called.
namespace UnityScript.Lang
{
    public class Array : System.Collections.ArrayList { }
}

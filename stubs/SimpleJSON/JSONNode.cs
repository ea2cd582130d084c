// Stand-in for the SimpleJSON parser: the files only import its namespace, so it holds the node
// type alone.
namespace SimpleJSON
{
    public abstract class JSONNode { }
}

// Stand-in for the SimpleJSON package; not the real package. src/TipiEntrance.cs names the
// namespace in a using directive and calls nothing in it, so the namespace alone is here.
namespace SimpleJSON
{
}

// Stand-in for the maker's network library, whose namespace CharacterManager imports though it uses nothing
// of it: a namespace is only known through a type in it, so it holds one empty marker type.
namespace RallaDorNetworks
{
	internal static class Library
	{
	}
}

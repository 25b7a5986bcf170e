// Stand-in: the maker's shared namespace, imported by five files that use nothing from it.
namespace BelvoDex.COTI { }

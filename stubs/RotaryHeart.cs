// Stand-in for the RotaryHeart serializable dictionary library: Data.cs names its namespace and
// calls nothing in it, so the namespace stands here empty.
namespace RotaryHeart.Lib.SerializableDictionary
{
}

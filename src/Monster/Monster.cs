// Namespace that the monster evolution screens take in; they use no type of it.
namespace Monster
{
}

// Namespace that the quest card and monster list views take in; they use no type of it.
namespace SpecialEventClasses
{
}

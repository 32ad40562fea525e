// Namespace that the quest card views take in; they use no type of it.
namespace MultiPlay
{
}

// Namespace that the master and user data readers take in; they use no type of it.
namespace MyClassLibrary.EvGameData
{
}

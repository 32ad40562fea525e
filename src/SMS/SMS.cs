// Namespace that the sound, skill and motion settings files take in; they use no type of it.
namespace SMS
{
}

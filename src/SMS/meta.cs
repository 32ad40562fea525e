// Namespace that LoadJsons_MotionSetting takes in; it uses no type of it.
namespace SMS.meta
{
}

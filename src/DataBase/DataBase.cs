// Namespace that QuestStatus takes in; it uses no type of it.
namespace DataBase
{
}

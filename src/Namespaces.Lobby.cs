// Namespaces that lobby files name in a using line and take nothing from.
namespace ModalKeyboard { }
namespace _SocialManager { }
namespace UnityEngineLibraryCSharp { }
namespace m2d { }
namespace GameEvent { }
namespace DownLoad { }

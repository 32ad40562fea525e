// Namespaces that the quest, dungeon and battle files name in their using lines and take nothing from.
namespace Mds { }
namespace Lbuff { }
namespace Lbuff.ConstStatus { }
namespace DataPath { }
namespace BattleUI_Information { }
namespace ModelData { }
namespace Master { }
namespace ChainManager { }
namespace Elements.UI { }
namespace MathDamage { }
namespace FlickAction { }
namespace Cross { }
namespace MaxLib { }
namespace Multinexusplayer_City { }

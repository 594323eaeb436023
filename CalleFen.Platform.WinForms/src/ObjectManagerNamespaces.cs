// The client API namespaces that files of this part import without using a type from them (the card
// data source's wizard, the quick-search helper). The ObjectManager part (014) holds no type in them,
// so they are declared empty here; where 014 declares them, the declarations join.
namespace CalleFen.Platform.ObjectManager.ConfigModel { }
namespace CalleFen.Platform.ObjectManager.SessionElements { }

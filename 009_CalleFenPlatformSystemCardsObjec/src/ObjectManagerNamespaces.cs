// The client API namespaces that files of this part import without using a type from them. Until
// this part references the ObjectManager part (014), which holds their types, they are declared
// empty here so that those files compile; once it does, this file goes.
namespace CalleFen.Platform.ObjectManager.SearchModel { }
namespace CalleFen.Platform.ObjectManager.SystemCards { }

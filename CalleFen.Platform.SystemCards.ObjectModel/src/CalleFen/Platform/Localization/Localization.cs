// ViewService imports the namespace CalleFen.Platform.Localization without using a type of it,
// and no assembly declares it: it is declared here, empty.
namespace CalleFen.Platform.Localization
{
}

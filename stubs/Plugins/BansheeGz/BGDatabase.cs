// Stand-in for BansheeGz BGDatabase: the game only imports the namespace, so the namespace is all there is.
namespace BansheeGz.BGDatabase
{
    internal static class BGDatabaseNamespace { }
}

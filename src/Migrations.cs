/*
 * Declares a public class that has no members at all.
 */
namespace BellaLin.Bridgemate3.DapperGeneralSupport;

public class Migrations
{
}

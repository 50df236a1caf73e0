/*
 * Holds a name, two identifiers (one string, one integer) and an update time.
 */
namespace BellaLin.Bridgemate3.DapperGeneralSupport;

internal class PlayerNameDatabase
{
  public string strID { get; set; }
  public string Name { get; set; }
  public int ID { get; set; }
  public DateTime LastUpdate { get; set; }
}

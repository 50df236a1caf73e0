/*
 * Parent models decide, per derived class, whether a given child may be added.
 */
namespace BellaLin.Bridgemate3.DapperGeneralSupport.Models
{
    public abstract class ParentModel<TChild> : Model where TChild : Model
    {
        public abstract bool CanChildBeAdded(TChild child);
    }
}

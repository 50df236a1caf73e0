/*
 * Abstract base whose subclasses turn a table definition into table-creation SQL text.
 */
namespace BellaLin.Bridgemate3.DapperGeneralSupport
{
    public abstract class BaseQueryBuilder
    {
        public abstract string CreationTablesQuery(ITableDefinition entity);
    }
}

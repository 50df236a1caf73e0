/*
 * Declares a builder that produces SQL text from a table definition: one query creates the table,
 * and two add columns to it.
 */
using System.Collections.Generic;

namespace BellaLin.Bridgemate3.DapperGeneralSupport
{
    public interface IQueryBuilder
    {
        string CreationTablesQuery(ITableDefinition entity);
        string AlterTablesQuery(ITableDefinition entity, List<string> fieldsToBeAdded);
        string AlterTableSingleColumnQuery(ITableDefinition entity, string columnToBeAdded);
    }
}

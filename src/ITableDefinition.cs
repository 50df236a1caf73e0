/*
 * Describes a database table: the SQL to create it, add columns and add constraints, plus its
 * fields, key fields, constraints and names. The field queries take flags for leaving out
 * auto-increment and auto-date fields.
 */
using System.Collections.Generic;

using BellaLin.Bridgemate3.DapperGeneralSupport.Models;

namespace BellaLin.Bridgemate3.DapperGeneralSupport;

public interface ITableDefinition
{
    string CreationQuery();
    string AlterTableQuery(List<string> fieldsToBeAdded);
    string AlterTableSingleColumnQuery(string columnToBeAdded);
    List<DatabaseFieldInformation> GetAllFields(bool excludeAutoincrementFields, bool excludeAutoDateFields);

    List<ConstraintDefinition> GetConstraints();
    string ConstraintsDefinitionString(ConstraintDefinition constraint);
    string AddConstraintsQuery();
    List<string> AllSqlTableFields(bool excludeAutoincrementFields, bool excludeAutoDateFields);
    string GetTableName();
    string GetSQLTableName();
    IEnumerable<DatabaseFieldInformation> GetKeyFields(bool excludeAutoincrementFields);
}

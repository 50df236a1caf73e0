/*
 * Provides an ITableDefinition in which every member throws NotImplementedException, so it fills
 * the interface type without describing any table.
 */
using BellaLin.Bridgemate3.DapperGeneralSupport.Models;

namespace BellaLin.Bridgemate3.DapperGeneralSupport;

public class nullTableDefinition : ITableDefinition
{
  /// <summary>
  /// Each member fails as soon as it is called, so no query text, field list, constraint or table
  /// name can be read through this type; callers must not reach these members, or must handle the
  /// exception.
  /// </summary>
  public string AddConstraintsQuery() => throw new NotImplementedException();
  public List<string> AllSqlTableFields(bool excludeAutoincrementFields, bool excludeAutoDateFields) => throw new NotImplementedException();
  public string ConstraintsDefinitionString(ConstraintDefinition constraint) => throw new NotImplementedException();
  public string CreationQuery() => throw new NotImplementedException();
  public List<DatabaseFieldInformation> GetAllFields(bool excludeAutoincrementFields, bool excludeAutoDateFields) => throw new NotImplementedException();
  public List<ConstraintDefinition> GetConstraints() => throw new NotImplementedException();
  public string GetTableName() => throw new NotImplementedException();
  public string GetSQLTableName() => throw new NotImplementedException();
  public string AlterTableQuery(List<string> fieldsToBeAdded) => throw new NotImplementedException();
  public string AlterTableSingleColumnQuery(string columnToBeAdded) => throw new NotImplementedException();
  public IEnumerable<DatabaseFieldInformation> GetKeyFields(bool excludeAutoincrementFields) => throw new NotImplementedException();
}

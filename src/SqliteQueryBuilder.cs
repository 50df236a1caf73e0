using System.Collections.Generic;
using System.Linq;

using BellaLin.Bridgemate3.DapperGeneralSupport.Models;

namespace BellaLin.Bridgemate3.DapperGeneralSupport
{
    /// <summary>
    /// Builds the SQLite statements that create a model's table and add columns to it. SQLite takes
    /// constraints only inside CREATE TABLE, so they are written there.
    /// </summary>
    public class SqliteQueryBuilder : BaseQueryBuilder, IQueryBuilder
    {
        public override string CreationTablesQuery(ITableDefinition entity)
        {
            var definitions = entity.GetAllFields(false, false)
                .OrderBy(field => field.FieldRank)
                .Select(ColumnDefinition)
                .Concat(entity.GetConstraints().Select(entity.ConstraintsDefinitionString));
            return $"CREATE TABLE {entity.GetSQLTableName()} ({string.Join(", ", definitions)});";
        }

        /// <summary>
        /// One ADD COLUMN statement a field, as SQLite adds one column a statement.
        /// </summary>
        public string AlterTablesQuery(ITableDefinition entity, List<string> fieldsToBeAdded)
        {
            return string.Join(" ", fieldsToBeAdded.Select(field => AlterTableSingleColumnQuery(entity, field)));
        }

        /// <summary>
        /// The column gets the type of the model's field of that name; a name the model does not
        /// have gets INTEGER.
        /// </summary>
        public string AlterTableSingleColumnQuery(ITableDefinition entity, string columnToBeAdded)
        {
            var field = entity.GetAllFields(false, false).FirstOrDefault(f => f.FieldName == columnToBeAdded)
                ?? new DatabaseFieldInformation(columnToBeAdded);
            return $"ALTER TABLE {entity.GetSQLTableName()} ADD COLUMN " +
                   $"{Constants.openBracket}{columnToBeAdded}{Constants.closeBracket} {field.sqlFieldType};";
        }

        private static string ColumnDefinition(DatabaseFieldInformation field)
        {
            string definition = $"{field.FieldSqlName} {field.sqlFieldType}";
            if (field.IsPrimary) definition += " PRIMARY KEY";
            if (field.IsAutoIncrement) definition += " AUTOINCREMENT";
            if (field.NotNull) definition += " NOT NULL";
            if (field.IsUnique) definition += " UNIQUE";
            if (field.DefaultValueNow) definition += " DEFAULT CURRENT_TIMESTAMP";
            return definition;
        }
    }
}

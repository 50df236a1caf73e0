/*
 * Base for database-mapped models: reflection over the ColumnProperties attributes on the concrete
 * type's public properties yields key and value field descriptions, which are merged, ordered by
 * FieldRank and turned into column-name and value-name lists for SQL text. Table creation and
 * alteration text is delegated to the injected query builder, which receives the model itself as a
 * table definition. Constraint add and drop statements are assembled here from the derived class's
 * GetConstraints and GetTableName. Each derived model also supplies HashKey, which ModelList uses
 * as its identity, and inherits two auto-dated columns.
 */
using BellaLin.Framework.Net5.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace BellaLin.Bridgemate3.DapperGeneralSupport.Models
{
    public abstract class Model 
    {
        public enum AddOrUpdateResult 
        {
            NotSetOrDefault,
            Updated,
            Added
        }
        /// <summary>
        /// Set only when a builder is passed to the constructor; CreationQuery, AlterTableQuery and
        /// AlterTableSingleColumnQuery depend on it.
        /// </summary>
        private IQueryBuilder _queryBuilder;
        public Model(IQueryBuilder queryBuilder = null)
        {
            if (queryBuilder != null)
            {
                _queryBuilder = queryBuilder;
            }
        }

        public Model()
        {

        }
        /// <summary>
        /// As declared here, Rank, GroupingId and the two update flags carry no ColumnProperties
        /// attribute, so GetDatabaseFields does not list them as columns.
        /// </summary>
        public virtual int Rank { get; set; }
        public virtual string GroupingId { get; set; }
        public virtual bool HasClientUpdate { get; set; }
        public virtual bool HasServerUpdate { get; set; }
        /// <summary>
        /// NotInDatabase matches neither KeyField nor ValueField, so the identity key is left out
        /// of every field list.
        /// </summary>
        [ColumnProperties(PropertyDestination = PropertyDbDestination.NotInDatabase)]
        public abstract object HashKey { get; }



        private DateTime _createDate;
        /// <summary>
        /// DefaultValueNow marks this as an auto-date column that excludeAutoDateFields removes;
        /// rank 101, and 102 for ModifyDate, puts both after lower-ranked fields.
        /// </summary>
        [ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField, DefaultValueNow = true, FieldRank = 101)]
        public DateTime CreateDate { get => _createDate; set => _createDate = value; }

        private DateTime _modifyDate;
        [ColumnProperties(PropertyDestination = PropertyDbDestination.ValueField, DefaultValueNow = true, FieldRank = 102)]
        public DateTime ModifyDate { get => _modifyDate; set => _modifyDate = value; }


        /// <summary>
        /// Value fields are filtered on DefaultValueNow only; an IsAutoIncrement mark on a value
        /// field does not remove it.
        /// </summary>
        public IEnumerable<DatabaseFieldInformation> GetValueFields(bool excludeAutoDateFields)
        {
            return GetDatabaseFields(PropertyDbDestination.ValueField, false, excludeAutoDateFields);
        }
        /// <summary>
        /// Key fields are filtered on IsAutoIncrement only, so a key marked DefaultValueNow stays
        /// in the list.
        /// </summary>
        public IEnumerable<DatabaseFieldInformation> GetKeyFields(bool excludeAutoincrementFields)
        {
            return GetDatabaseFields(PropertyDbDestination.KeyField, excludeAutoincrementFields, false);
        }

        /// <summary>
        /// Key fields come first in the combined list; callers that need column order sort by
        /// FieldRank afterwards.
        /// </summary>
        public List<DatabaseFieldInformation> GetAllFields(bool excludeAutoincrementFields, bool excludeAutoDateFields)
        {
            return GetKeyFields(excludeAutoincrementFields).Union(GetValueFields(excludeAutoDateFields)).ToList();
        }

        /// <summary>
        /// A property qualifies when any of its attributes has a PropertyDestination named argument
        /// equal to fieldType, and it is then dropped if an attribute sets IsAutoIncrement or
        /// DefaultValueNow to true while the matching flag is set. Only explicitly written named
        /// arguments count, so an attribute that leaves PropertyDestination unset does not qualify
        /// its property.
        /// </summary>
        private IEnumerable<DatabaseFieldInformation> GetDatabaseFields(PropertyDbDestination fieldType, bool excludeAutoincrementFields, bool excludeAutoDateFields)
        {
            // Enum attribute arguments are stored as their underlying integer value, so the
            // comparison is done on int.
            int intFieldType = (int)fieldType;
            var props = GetType().GetProperties().Where(element =>
                element.CustomAttributes.Where(ca => ca.NamedArguments.Where(na => na.MemberName == "PropertyDestination" && (int)na.TypedValue.Value == intFieldType).Any()).Any()
                && (!excludeAutoincrementFields || !element.CustomAttributes.Where(ca => ca.NamedArguments.Where(na => na.MemberName == "IsAutoIncrement" && (bool)na.TypedValue.Value).Any()).Any())
                && (!excludeAutoDateFields || !element.CustomAttributes.Where(ca => ca.NamedArguments.Where(na => na.MemberName == "DefaultValueNow" && (bool)na.TypedValue.Value).Any()).Any())).ToList();
            List<DatabaseFieldInformation> result = new List<DatabaseFieldInformation>();
            foreach (var prop in props)
            {
                // Field details are read from the ColumnProperties attribute, whatever other
                // attributes (such as the compiler's nullable marks) the property carries.
                var columnAttribute = prop.CustomAttributes.First(ca => ca.AttributeType == typeof(ColumnProperties));
                // First throws if the qualifying PropertyDestination came from an attribute other
                // than ColumnProperties, so that argument is expected only on ColumnProperties.
                List<CustomAttributeNamedArgument> attributes = columnAttribute.NamedArguments.ToList();
                // Named arguments absent from the attribute fall back to 0 or false; for example,
                // a column without FieldRank gets rank 0 and sorts before ranked ones.
                int fieldRank = GetFieldInfoIntValue(attributes, "FieldRank") ;
                DatabaseFieldInformation info = new DatabaseFieldInformation(prop.Name, prop.PropertyType.Name, fieldRank, GetFieldInfoBoolValue(attributes, "IsPrimaryKey"), GetFieldInfoBoolValue(attributes, "IsAutoIncrement"), GetFieldInfoBoolValue(attributes, "NotNull"), GetFieldInfoBoolValue(attributes, "IsUnique"), GetFieldInfoBoolValue(attributes, "DefaultValueNow"));
                result.Add(info);
            }
            return result;
        }

        /// <summary>
        /// When the name is absent, FirstOrDefault yields a default typed argument whose Value is
        /// null, which gives the 0 result.
        /// </summary>
        private int GetFieldInfoIntValue(List<CustomAttributeNamedArgument> namedArguments, string attributename)
        {
            var attval = namedArguments.Where(element => element.MemberName == attributename).Select(element=>element.TypedValue).FirstOrDefault();
            if (attval.Value== null)
            {
                return 0;
            }
            else
            {
                return (int)attval.Value;
            }
        }

        /// <summary>
        /// Same lookup as GetFieldInfoIntValue; an absent flag reads as false.
        /// </summary>
        private bool GetFieldInfoBoolValue(List<CustomAttributeNamedArgument> namedArguments, string attributename)
        {
            var attval = namedArguments.Where(element => element.MemberName == attributename).Select(element => element.TypedValue).FirstOrDefault();
            if (attval.Value == null)
            {
                return false;
            }
            else
            {
                return (bool)attval.Value;
            }
        }

        /// <summary>
        /// Needs a builder from the constructor and a derived class that implements
        /// ITableDefinition; otherwise the cast or the call fails.
        /// </summary>
        public string CreationQuery()
        {
            return _queryBuilder.CreationTablesQuery((ITableDefinition)this);
        }

        /// <summary>
        /// Same preconditions as CreationQuery; the field list is passed through unchanged.
        /// </summary>
        public string AlterTableQuery(List<string> fieldsToBeAdded)
        {
            return _queryBuilder.AlterTablesQuery((ITableDefinition)this, fieldsToBeAdded);
        }
        public string AlterTableSingleColumnQuery(string columnToBeAdded)
        {
            return _queryBuilder.AlterTableSingleColumnQuery((ITableDefinition)this, columnToBeAdded);
        }


        /// <summary>
        /// OrderBy is stable, so fields sharing a rank, such as several left at the default 0, keep
        /// the key-then-value order from GetAllFields.
        /// </summary>
        public List<string> AllSqlTableFields(bool excludeAutoincrementFields, bool excludeAutoDateFields)
        {
            return GetAllFields(excludeAutoincrementFields, excludeAutoDateFields).OrderBy(fd => fd.FieldRank).Select(fd => fd.FieldSqlName).ToList();
        }

        /// <summary>
        /// Same filtering and ordering as AllSqlTableFields but yields property names, so index i
        /// in both lists refers to the same field.
        /// </summary>
        public List<string> AllTableFields(bool excludeAutoincrementFields, bool excludeAutoDateFields)
        {
            return GetAllFields(excludeAutoincrementFields, excludeAutoDateFields).OrderBy(fd => fd.FieldRank).Select(fd => fd.FieldName).ToList();
        }

        public string AllSqlTableFieldsEnumerationString(bool excludeAutoincrementFields, bool excludeAutoDateFields)
        {
            return AllSqlTableFields(excludeAutoincrementFields, excludeAutoDateFields).ToEnumerationString(",", "", "");
        }
        /// <summary>
        /// Passes "@" where the column list passes an empty string; with matching flags, this list
        /// lines up position by position with AllSqlTableFieldsEnumerationString.
        /// </summary>
        public string AllTableValuesEnumerationString(bool excludeAutoincrementFields, bool excludeAutoDateFields)
        {
            return AllTableFields(excludeAutoincrementFields, excludeAutoDateFields).ToEnumerationString(",", "@", "");
        }

        public abstract List<ConstraintDefinition> GetConstraints();

        public string GetSQLTableName()
        {
            return $"[{GetTableName()}]";
        }

        public abstract string GetTableName();

        /// <summary>
        /// " Add " is written once, before the first constraint, and each later constraint is
        /// preceded by a comma; constraints A and B give, spacing aside, "Alter Table [T] Add
        /// CONSTRAINT A ..., CONSTRAINT B ...". With no constraints, only the Alter Table prefix is
        /// returned.
        /// </summary>
        public string AddConstraintsQuery()
        {
            string creationquery = $"Alter Table  [{GetTableName()}] ";
            bool addcomma = false;
            bool doneAlter = true;
            foreach (var constraint in GetConstraints())
            {
                if (addcomma)
                {
                    creationquery += ", ";
                }
                else
                {
                    addcomma = true;
                }
                if (doneAlter)
                {
                    creationquery += " Add ";
                    doneAlter = false;
                }
                creationquery += $" {ConstraintsDefinitionString(constraint)}";
            }
            return creationquery;
        }
        /// <summary>
        /// Same one-time keyword and comma pattern, but listing only names: constraints A and B
        /// give, spacing aside, "Alter Table [T] Drop Constraint A , B".
        /// </summary>
        public string RemoveConstraintsQuery()
        {
            string creationquery = $"Alter Table  [{GetTableName()}] ";
            bool addcomma = false;
            bool doneAlter = true;
            foreach (var constraint in GetConstraints())
            {
                if (addcomma)
                {
                    creationquery += ", ";
                }
                else
                {
                    addcomma = true;
                }
                if (doneAlter)
                {
                    creationquery += " Drop Constraint ";
                    doneAlter = false;
                }
                creationquery += $" {constraint.Name} ";
            }
            return creationquery;
        }
        /// <summary>
        /// Builds one constraint clause; a foreign key FK1 on ParentId referencing Parent.Id with
        /// CascadeDelete gives, spacing aside, "CONSTRAINT FK1 FOREIGN KEY ([ParentId]) REFERENCES
        /// [Parent] ([Id]) ON DELETE CASCADE".
        /// </summary>
        public string ConstraintsDefinitionString(ConstraintDefinition constraint)
        {

            string query;
            bool addcomma = false;
            query = $" CONSTRAINT {constraint.Name}";
            if (constraint.IsForeignKey)
            {
                query += " FOREIGN KEY ";
            }
            if (constraint.IsUnique)
            {
                query += " UNIQUE ";
            }
            // Field names are bracket-quoted and comma-separated; an empty KeyFields list leaves
            // out the parenthesised group.
            if (constraint.KeyFields.Any())
            {
                query += "(";
                foreach (var sqlkeyfield in constraint.KeyFields)
                {
                    if (addcomma)
                    {
                        query += " , ";
                    }
                    else
                    {
                        addcomma = true;
                    }
                    query += $"[{sqlkeyfield}]";
                }
                query += ")";
            }
            // Cascade options are written only inside this branch, so they have no effect when
            // ReferenceFields is empty.
            if (constraint.ReferenceFields.Any())
            {
                bool addcommaref = false;
                query += " REFERENCES [" + constraint.ReferenceTable + "] (";
                foreach (var sqlreferencekeyfield in constraint.ReferenceFields)
                {
                    if (addcommaref)
                    {
                        query += " , ";
                    }
                    else
                    {
                        addcommaref = true;
                    }
                    query += $"[{sqlreferencekeyfield}]";
                }
                query += ")";
                if (constraint.CascadeDelete)
                {
                    query += " ON DELETE CASCADE ";
                }
                if (constraint.CascadeUpdate)
                {
                    query += " ON UPDATE CASCADE ";
                }
            }
            return query;
        }
    }
}

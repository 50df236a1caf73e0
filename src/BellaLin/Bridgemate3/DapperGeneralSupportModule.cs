/*
 * Builds an unopened OleDb Access connection, the parameterised UPDATE and DELETE SQL strings, and
 * a settings-to-dictionary helper. The query builders pair each DbFieldsInformation's bracketed
 * column name with a placeholder named after its property. The object that supplies the values
 * must therefore expose properties with those names. GetConnection checks that the database file
 * exists before it creates the connection.
 */
using System.Collections.Generic;

namespace BellaLin.Bridgemate3
{
    using System.Data.OleDb;
    using BellaLin.Bridgemate3.DapperGeneralSupport;
    using BellaLin.Bridgemate3.DapperGeneralSupport.Models;
    using System.IO;

    public static class DapperGeneralSupportModule
    {
        public const string MSAccessProvider = "Microsoft.ACE.OLEDB.12.0";

        public static OleDbConnection GetConnection(string fullDbPath)
        {
            return new OleDbConnection(GetConnectionString(fullDbPath, MSAccessProvider));
        }
        private static string GetConnectionString(string dbFullPath, string provider)
        {
            // A missing file throws FileNotFoundException here, before any connection object
            // exists.
            if (!File.Exists(dbFullPath)) throw new FileNotFoundException(dbFullPath);
            return "Provider=" + provider + ";Data Source=" + dbFullPath;
        }
        public static string UpdateQueryString(string tableName,
            IEnumerable<DbFieldsInformation> keyProperties,
            IEnumerable<DbFieldsInformation> valueProperties)
        {
            string strQuery;
            // Each flag becomes true after the first item of its loop, so separators go only
            // between items.
            var blnFirst = false;
            var blnFirst2 = false;
            strQuery = "UPDATE ";
            strQuery += tableName;
            strQuery += " SET ";

            foreach (DbFieldsInformation field in valueProperties)
            {
                if (blnFirst) strQuery += ", ";
                blnFirst = true;
                strQuery += "[";
                strQuery += field.DatabaseFieldName;
                strQuery += "]";
                strQuery += " = @";
                strQuery += field.PropertyName;
                strQuery += " ";
            }
            strQuery += " WHERE ";
            foreach (DbFieldsInformation field in keyProperties)
            {
                if (blnFirst2) strQuery += " AND ";
                blnFirst2 = true;
                strQuery += " [";
                strQuery += field.DatabaseFieldName;
                strQuery += "] ";
                strQuery += " = ";
                strQuery += "@";
                strQuery += field.PropertyName;
            }
            strQuery += ";";
            return strQuery;
        }
        /// <summary>
        /// Builds the same key clause as UpdateQueryString. With no key fields the text ends in "
        /// WHERE ;".
        /// </summary>
        public static string DeleteQueryString(string tableName,
            IEnumerable<DbFieldsInformation> keyProperties)
        {
            string strQuery;
            var blnFirst = false;
            strQuery = "DELETE FROM ";
            strQuery += tableName;
            strQuery += " WHERE ";
            foreach (DbFieldsInformation field in keyProperties)
            {
                if (blnFirst) strQuery += " AND ";
                blnFirst = true;
                strQuery += " [";
                strQuery += field.DatabaseFieldName;
                strQuery += "] ";
                strQuery += " = ";
                strQuery += "@";
                strQuery += field.PropertyName;
            }
            strQuery += ";";
            return strQuery;
        }

        public static Dictionary<string, string> ConvertSettingsToSettingsDictionary(
            List<BridgemateSetting> settings)
        {
            Dictionary<string, string> resultDictionary = new Dictionary<string, string>();
            foreach (var model in settings)
            {
                // The first value seen for a key wins: settings A=1 then A=2 give {A: 1}.
                if (!resultDictionary.ContainsKey(model.Key))
                {
                    resultDictionary.Add(model.Key, model.Value);
                }
            }
            return resultDictionary;
        }
    }
}

/*
 * Pairs an entity property name, used as the @ placeholder, with the database column name that the
 * query builders wrap in brackets.
 */
namespace BellaLin.Bridgemate3.DapperGeneralSupport
{
    public class DbFieldsInformation
    {
        private string _propertyName;
        private string _databaseFieldName;

        /// <summary>
        /// Both names are stored as given, without checks.
        /// </summary>
        public DbFieldsInformation(string propertyName, string databaseFieldName)
        {
            _propertyName = propertyName;
            _databaseFieldName = databaseFieldName;
        }
        public string PropertyName
        {
            get { return _propertyName; }
            set { _propertyName = value; }
        }
        public string DatabaseFieldName
        {
            get { return _databaseFieldName; }
            set { _databaseFieldName = value; }
        }
    }
}

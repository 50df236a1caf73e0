/*
 * Plain record of one stored setting's key fields and its key/value pair, with a bracketed table
 * name.
 */
using BM3Infrastructure.Enums;

namespace BellaLin.Bridgemate3.DapperGeneralSupport.Models
{
    public class BridgemateSettingsRecord
    {
        public static string TableName => "[BridgemateSettings]";
        public int Section_Id; 
        public int TableNumber_Id;
        public B3I_Direction Direction;
        public string Key;
        public string Value;
    }
}

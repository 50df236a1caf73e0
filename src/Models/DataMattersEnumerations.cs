/*
 * Enumerations for column types, where a property goes in the database, table update actions and
 * identifier kinds. Every enum except TableUpdateAction starts at NotSet, so a default value reads
 * as unset. TableUpdateAction's default is NoUpdates.
 */
namespace BellaLin.Bridgemate3.DapperGeneralSupport.Models
{
    public enum DatabaseFieldType
    {
        NotSet,
        Integer,
        Boolean,
        DateTime,
        Text
    }

    public enum PropertyDbDestination
    {
        NotSet,
        NotInDatabase,
        KeyField,
        ValueField
    }

    public enum TableUpdateAction
    {
        /// <summary>
        /// VariableUpdate is the only negative code; all other actions use explicit positive codes
        /// except NoUpdates.
        /// </summary>
        VariableUpdate = -1,
        NoUpdates = 0,
        WaitForAdditions = 256,
        DeleteTable = 999,
        ResetBridgemate = 998,
        UpdateSettingsOnBridgemate = 997,
        HandrecordUpdate = 996,
        SpecialProcedure = 990
    }

    public enum IdType
    {
        NotSet,
        BoardResultType,
        HandrecordType,
        PlayerType,
        CloseBCS
    }
}

// Stand-in for the RPC callback part of the native common type library (PerceptionCommon): the
// command, item and result enums of the RPC callback, and the pair collections an RPC client hands
// in. One spelling per enum member; the callers are pointed at it.
namespace PerceptionCommon
{
    public enum RPC_CallbackResult
    {
        Ok = 0,
        Failed = 1,
        RPC_BAD_PARAM = 2,
        RPC_UNSUPPORTED_CALL = 3,
        RPC_NOT_READY = 4,
        RPC_WRONG_TYPE = 5,
        ItemNotFound = 6,
        AccessDenied = 7,
    }

    public enum RPC_CallBackCommand
    {
        RPC_CMD_PERFORM_ACTION = 1,
        LoadExpTabase,
        SaveExpTab,
        LoadNomMWBase,
        SaveNomMwBase,
        CB_COMMAND_RTFDB_SYNCH_START,
        CB_COMMAND_RTFDB_SYNCH_STOP,
    }

    public enum RPC_CallBackItem
    {
        ActiveSheet = 1,
        ArchiveFolder,
        CountOfSheets,
        CurrentVWB,
        IsProcessingEnabled,
        SheetName,
        SilentMode,
        WindowState,
        RPC_CID_COMMENT,
        RPC_CID_CONFIG,
        RPC_CID_CONFIG_STRINGS,
        RPC_CID_CONFIG_VALUES,
        RPC_CID_CREATOR_CONFIG_STRINGS,
        RPC_CID_CREATOR_CONFIG_VALUES,
        RPC_CID_ENGINE_NAMES,
        CB_ITEM_RTFDB_SYNC_VALUE_SNAPSHOT,
        CB_ITEM_RTFDB_SYNC_VALUE_SNAPSHOT_NAMES,
    }

    /// <summary>Text pairs by text key.</summary>
    public interface IStringPairs
    {
        string GetValue(string Key);
        void SetValue(string Key, string Value);
        int Count { get; }
        void Item(int Index, out string pKey, out string pValue);
        bool HasKey(string Key);
    }

    /// <summary>Text values by numeric key.</summary>
    public interface IKeyStringPairs
    {
        int Count { get; }
        void Item(int Index, ref int Key, ref string Value);
        void SetValue(int Key, string Value);
    }

    /// <summary>Numeric values by numeric key.</summary>
    public interface IKeyValuePairs
    {
        int Count { get; }
        void Item(int Index, ref int Key, ref double Value);
        void SetValue(int Key, double Value);
    }

    /// <summary>Numeric values by text key.</summary>
    public interface IStringValuePairs
    {
        void SetValue(string Key, double Value);
    }

    /// <summary>Numbers with texts: the parameters of an action.</summary>
    public interface IDoubleStringPairs
    {
    }

    public interface IActionParametersPair
    {
        int ActionId { get; }
        IDoubleStringPairs Parameters { get; }
    }

    /// <summary>The names the RPC partners register under, by engine id.</summary>
    public interface IEngineNames
    {
        void Add(int Id, string Name);
    }
}

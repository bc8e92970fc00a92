/// <summary>
/// The network area's part of Global: the connection to the game server and the parser that
/// handles what it sends. Both are plain objects, made on first access.
/// </summary>
public partial class Global
{
    static CNetworkManager g_NetworkManager = null;
    static CRecvParser g_RecvParser = null;

    public static CNetworkManager NetworkMgr
    {
        get
        {
            if (g_NetworkManager == null)
                g_NetworkManager = new CNetworkManager();
            return g_NetworkManager;
        }
    }

    public static CRecvParser RecvParser
    {
        get
        {
            if (g_RecvParser == null)
                g_RecvParser = new CRecvParser();
            return g_RecvParser;
        }
    }
}

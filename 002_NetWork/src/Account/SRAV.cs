/// <summary>
/// Holds the store billing keys in their encrypted form, one per index g1..g5, chosen by locale
/// and store. GoogleIAP decrypts the one the server names with Raptor.D. The keys belong to the
/// publisher and are not part of this repository: every slot is empty, so Google billing does not
/// initialise (the store answers failure for an empty key).
/// </summary>
public static class SRAV
{
    public static string g1(ELOCAL loacle, EPAYMENT_STORE storeType, int idx)
    {
        return string.Empty;
    }

    public static string g2(ELOCAL loacle, EPAYMENT_STORE storeType, int idx)
    {
        return string.Empty;
    }

    public static string g3(ELOCAL loacle, EPAYMENT_STORE storeType, int idx)
    {
        return string.Empty;
    }

    public static string g4(ELOCAL loacle, EPAYMENT_STORE storeType, int idx)
    {
        return string.Empty;
    }

    public static string g5(ELOCAL loacle, EPAYMENT_STORE storeType, int idx)
    {
        return string.Empty;
    }
}

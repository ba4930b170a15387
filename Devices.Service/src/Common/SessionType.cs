namespace GARDAREN.ZALVATIA.Devices.Common.Library
{
    /// <summary>
    /// The kind of session a client opens; Rdc and RemoteDeposit name the same remote deposit
    /// session.
    /// </summary>
    public enum SessionType
    {
        None,
        SingleFeed,
        Cashletting,
        RemoteDeposit,
        Rdc = RemoteDeposit
    }

    /// <summary>
    /// The pocket a scanned document leaves by.
    /// </summary>
    public enum ExitPocket
    {
        Internal,
        External
    }
}

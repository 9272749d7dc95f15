namespace DeviceConnections
{
    public enum DevicesType
    {
        PUSH_LONG_POLL_DEVICE
    }

    public enum TimeTrackDevicesType
    {
        PUSH_LONG_POLL_DEVICE
    }

    /// <summary>
    /// Result codes that the terminal gives as an enrolment's result and through GetLastError.
    /// </summary>
    public enum ZKErrorResponse
    {
        OK = 0,
        MISSING_PARAMETER = 1,
        DUPLICATED_KEY = 2,
        CANCELED = 3,
        ERROR_DATAARRAY_END = 4
    }

    /// <summary>Fingerprint template versions.</summary>
    public enum VersionFingerPrintZK
    {
        ID9 = 9,
        ID10 = 10
    }

    /// <summary>The ten fingers as the terminal numbers them, then none.</summary>
    public enum FingerIndex
    {
        LEFT_LITTLE,
        LEFT_RING,
        LEFT_MIDDLE,
        LEFT_INDEX,
        LEFT_THUMB,
        RIGHT_THUMB,
        RIGHT_INDEX,
        RIGHT_MIDDLE,
        RIGHT_RING,
        RIGHT_LITTLE,
        NONE
    }
}

namespace PushServer
{
    /// <summary>The server that push terminals report to; this connector only hands it on.</summary>
    public class PushServer
    {
    }
}

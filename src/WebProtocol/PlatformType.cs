namespace WebProtocol
{
    /// <summary>
    /// The account platform a login names ("platform"); 0 is unknown, and a login with it is not sent.
    /// </summary>
    public enum PlatformType
    {
        Unknown = 0,
        Guest,
        GooglePlay,
        GameCenter
    }
}

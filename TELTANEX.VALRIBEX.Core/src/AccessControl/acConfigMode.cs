namespace TELTANEX.VALRIBEX.AccessControl
{
    /// <summary>
    /// How the access-control wizard sets up a venue: no access control, a basic set-up of the
    /// administrator and four users, front panels locked, or every function behind a password but
    /// client authentication.
    /// </summary>
    public enum acConfigMode
    {
        NONE,
        BASICPROTECT,
        LOCKFRONTPANEL,
        PASSWORDALLBUTCLIENTAUTH
    }
}

/// <summary>How the app was started: the normal designer or the home-optimisation mode.</summary>
public enum AppMode
{
    Normal = 0,
    HomeMode = 1,
}

/// <summary>Flags the server and the design data store as 0/1.</summary>
public enum EBoolean
{
    False = 0,
    True = 1,
}

/// <summary>Which drawing tool made a design; Accurate designs also live in the drawing engine.</summary>
public enum ProviderVersion
{
    Normal = 1,
    Accurate = 2,
}

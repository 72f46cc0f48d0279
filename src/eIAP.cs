/// <summary>
/// In-app products; Huey removes the ads.
/// </summary>
public enum eIAP
{
    Huey,
    Chinook
}

// Stands in for the ad plug-in's position type (ads are not rebuilt here).
public enum ADPosition
{
}

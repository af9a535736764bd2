/*
 * How a planet behaves when the player lands on it; Normal is the default.
 */
public enum PlanetType
{
    Normal,
    Bursting,
    Bumper
}

/*
 * Settings shared by the level's decor.
 */
public static class AmbianceManager
{
    // Depth of decor per unit of parallax factor: background decor (positive factors) goes behind
    // the play plane, front decor (negative factors) before it.
    public static float parallaxZDistance = 10.0f;
}

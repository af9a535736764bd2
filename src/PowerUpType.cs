/*
 * The power-ups, None first so that a pattern without one has the default. Serialized in patterns,
 * power-up prefabs and power-up tables.
 */
public enum PowerUpType
{
    None,
    Magnetor,
    Eclator,
    Destructor,
    Propulsor,
    Meteor,
    esquivator,
    invador
}

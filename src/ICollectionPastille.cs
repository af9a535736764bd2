/*
 * Shop widgets that can show a pastille (a badge for something new or affordable) and pass the
 * answer up the shop hierarchy.
 */
public interface ICollectionPastille
{
    bool NeedShowPastille(bool hasMagnetor);
}

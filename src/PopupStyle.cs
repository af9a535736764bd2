/*
 * The buttons a pop-up shows: NORMAL (validate and cancel), AD (validate through a rewarded ad),
 * SINGLE_BUTTON (validate only); ADNork and DISABLED show as NORMAL.
 */
public enum PopupStyle
{
    NORMAL,
    AD,
    ADNork,
    DISABLED,
    SINGLE_BUTTON
}

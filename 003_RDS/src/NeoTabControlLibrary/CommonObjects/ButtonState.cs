/*
 * Names four button states; Hover is declared first, so zero and default() mean Hover, not Normal.
 */
namespace NeoTabControlLibrary.CommonObjects
{
    public enum ButtonState
    {
        Hover,
        Normal,
        Pressed,
        Disabled
    }
}

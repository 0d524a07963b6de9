/*
 * Four read directions numbered 0 to 3, with Up, Left, Down and Right as aliases.
 */
namespace EVVIVO.ImageProcessing.Barcode.Contracts
{
    public enum ReadDirection
    {
        TopBottom = 0,
        LeftRight = 1,
        BottomTop = 2,
        RightLeft = 3,
        Up = TopBottom,
        Left = LeftRight,
        Down = BottomTop,
        Right = RightLeft
    }
}

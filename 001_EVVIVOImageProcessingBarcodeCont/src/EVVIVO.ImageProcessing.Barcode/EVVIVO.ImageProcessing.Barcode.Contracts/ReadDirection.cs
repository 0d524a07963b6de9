namespace EVVIVO.ImageProcessing.Barcode.Contracts
{
    public enum ReadDirection
    {
        TopBottom = 0,
        LeftRight = 1,
        BottomTop = 2,
        RightLeft = 3
    }
}

namespace EVVIVO.Pas.Ocr.Contracts
{
    /// <summary>
    /// Same layout as RectDTO but with the names Width and Height, so their JSON is not
    /// interchangeable.
    /// </summary>
    public class Rect
    {
        public int X;
        public int Y;
        public int Width;
        public int Height;
    }
}

namespace EVVIVO.Pas.Ocr.Contracts
{
    /// <summary>
    /// The parameterless constructor lets serializers create an instance before setting the fields.
    /// </summary>
    public class RectDTO
    {
        public int X;
        public int Y;
        public int W;
        public int H;

        public RectDTO()
        {
        }

        public RectDTO(int x, int y, int w, int h)
        {
            X = x;
            Y = y;
            W = w;
            H = h;
        }
    }
}

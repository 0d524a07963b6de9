/*
 * Plain holder of four double coordinates with public fields.
 */
namespace EVVIVO.Pas.Ocr.Contracts
{
    public class RectF
    {
        public double x1;
        public double y1;
        public double x2;
        public double y2;
    }
}

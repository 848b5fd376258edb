/*
 * Holds one optional X/Y pair as nullable doubles. The parameterless constructor leaves both
 * values null, and the other constructor sets both. The setters raise no change notice.
 */
namespace MCManager.Models.Chart
{
    public class ChartPoint
    {
        private double? _xValue;
        private double? _yValue;

        public ChartPoint()
        {
            _xValue = null;
            _yValue = null;
        }
        public ChartPoint(double xValue,double yValue)
        {
            _xValue = xValue;
            _yValue = yValue;
        }
        public double? XValue
        {
            get { return _xValue; }
            set { _xValue = value; }
        }
        public double? YValue
        {
            get { return _yValue; }
            set { _yValue = value; }
        }
    }
}

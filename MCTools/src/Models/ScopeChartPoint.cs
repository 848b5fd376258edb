namespace MCTools.Models
{
	/// <summary>
	/// One sample of a scope curve: the value in user units (null when it could not be read) at a
	/// time in the scope's time unit.
	/// </summary>
	public class ScopeChartPoint
	{
		public ScopeChartPoint(decimal? value, double time)
		{
			Value = value;
			Time = time;
		}

		public decimal? Value { get; set; }
		public double Time { get; set; }
	}
}

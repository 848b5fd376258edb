/*
 * Holds one shared constant, the maximum of four chart panes.
 */
namespace MCManager
{
    public class ScopeConstants
    {
        public const int i32CMaxChartPanes = 4;
    }
}

// Stand-in for the host program's plot wizard objects (AspenTech.AspenPlus.Happ): only what the
// plug-in calls, plain, so that its code can run outside the host.
namespace AspenTech.AspenPlus.Happ
{
    /// <summary>
    /// A node of the host's simulation tree.
    /// </summary>
    public interface IHNode
    {
    }

    /// <summary>
    /// The host's node for the selected block.
    /// </summary>
    public class CHNodeClass : IHNode
    {
    }

    public interface IHPlotVal
    {
        bool ReverseXAxis { get; set; }

        bool SwapAxises { get; set; }
    }

    public interface IHWizardPlot
    {
        object PlotVal { get; }

        void Clear();
    }

    /// <summary>
    /// The host's plot wizard: PlotVal holds the plot settings, and Clear resets them.
    /// </summary>
    public class CHWizardPlotClass : IHWizardPlot
    {
        private readonly CHPlotValClass _plotVal = new CHPlotValClass();

        public object PlotVal
        {
            get { return _plotVal; }
        }

        public void Clear()
        {
            _plotVal.ReverseXAxis = false;
            _plotVal.SwapAxises = false;
        }

        private class CHPlotValClass : IHPlotVal
        {
            public bool ReverseXAxis { get; set; }

            public bool SwapAxises { get; set; }
        }
    }
}

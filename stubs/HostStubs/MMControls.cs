// Stand-in for the host program's controls (AspenTech.AspenPlus.MMControls): the help attached to a
// window, and the ad hoc plot that keeps the variables it is handed so that the host can draw them.
namespace AspenTech.AspenPlus.MMControls
{
    using System.Windows;

    public static class MMHelp
    {
        public static readonly DependencyProperty HelpFileProperty =
            DependencyProperty.RegisterAttached("HelpFile", typeof(string), typeof(MMHelp));

        public static readonly DependencyProperty HelpIdProperty =
            DependencyProperty.RegisterAttached("HelpId", typeof(int), typeof(MMHelp));

        public static void SetHelpFile(DependencyObject element, string value)
        {
            element.SetValue(HelpFileProperty, value);
        }

        public static void SetHelpId(DependencyObject element, int value)
        {
            element.SetValue(HelpIdProperty, value);
        }
    }
}

namespace AspenTech.AspenPlus.MMControls.Plotting
{
    using System.Collections.Generic;
    using AspenTech.AspenCxs.CxsViewModel;
    using Unity;

    public class AdhocPlot
    {
        public IUnityContainer UnityContainer { get; set; }

        public bool isAdsPlot { get; set; }

        public List<PlotVariableDescriptor> IndependentVariable { get; private set; }

        public string IndependentName { get; private set; }

        public List<List<PlotVariableDescriptor>> DependentVariables { get; private set; }

        public List<string> DependentNames { get; private set; }

        public void SetIndependentVariable(List<PlotVariableDescriptor> selection, string name)
        {
            IndependentVariable = selection;
            IndependentName = name;
        }

        public void SetDependentVariable(List<List<PlotVariableDescriptor>> selections, List<string> names)
        {
            DependentVariables = selections;
            DependentNames = names;
        }
    }

    public class PlotVariableDescriptor
    {
        public string Path { get; set; }

        public object CurrentValue { get; set; }

        public CxvVariableTypeCode ExposeAs { get; set; }

        public int Column { get; set; }

        public int Location { get; set; }

        public string Units { get; set; }

        public object Tag { get; set; }
    }

    public class AdsPlotVariableTag
    {
        public string ProfilePath { get; set; }

        public string AxisName { get; set; }

        public string KeyName { get; set; }
    }
}

// Stand-in for the host program's plot wizard helpers (WpfPlotwizard, WpfPlotWizardsHelper): the
// help of a wizard, the window that hosts a wizard's dialog, and the base of plug-in modules.
namespace WpfPlotwizard
{
    using System.Windows;
    using AspenTech.AspenPlus.Infrastructure;

    public class PlotwizardHelper
    {
        private readonly string _helpFile;
        private readonly long _helpId;

        public PlotwizardHelper()
            : this(string.Empty, 0)
        {
        }

        public PlotwizardHelper(string helpFile, long helpId)
        {
            _helpFile = helpFile;
            _helpId = helpId;
        }

        public string GetHelpFileName()
        {
            return _helpFile;
        }

        public long GetHelpID()
        {
            return _helpId;
        }

        /// <summary>
        /// Closes the dialog window that hosts the control, with that result.
        /// </summary>
        public void CloseForm(FrameworkElement control, bool result)
        {
            Window window = Window.GetWindow(control);
            if (window != null)
            {
                window.DialogResult = result;
            }
        }
    }

    /// <summary>
    /// The wizard's window: takes its caption and sizes from the control it hosts.
    /// </summary>
    public class PlotWizardTemplate : Window
    {
        protected override void OnContentChanged(object oldContent, object newContent)
        {
            base.OnContentChanged(oldContent, newContent);
            var template = newContent as IPlotWizardTemplate;
            if (template == null)
            {
                return;
            }
            string caption = Title;
            double height = Height, width = Width, minHeight = MinHeight, minWidth = MinWidth;
            template.SetCaption(ref caption);
            template.SetDefaultHeight(ref height);
            template.SetDefaultWidth(ref width);
            template.SetMinHeight(ref minHeight);
            template.SetMinWidth(ref minWidth);
            Title = caption;
            Height = height;
            Width = width;
            MinHeight = minHeight;
            MinWidth = minWidth;
        }
    }
}

namespace WpfPlotWizardsHelper
{
    /// <summary>
    /// The host's base class of plot wizard modules.
    /// </summary>
    public class PlotModuleBase
    {
    }
}

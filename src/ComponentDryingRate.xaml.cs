/*
 * A WPF plot wizard that lets the user pick components of a dryer block and turns the picks into a
 * configuration string for a time-profile plot of component drying rates. The host sets CxsNode,
 * then calls Context, which reads the block's time-profile variable list from the active
 * document's database and fills the check list with component IDs taken from attributes carrying
 * the COMDRYRATE_ prefix. ShowInputDialog shows the control in a modal window. OK gathers the
 * checked components and builds the string, which the host reads back through GetConfigData.
 * Ribbon fields offer a temperature unit and two stage-numbering choices.
 */
#pragma warning disable 1591

namespace WpfPLDryerBatch
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using AspenTech.Adb.AdsAccessor;
    using AspenTech.Adb.Interfaces;
    using AspenTech.AspenCxs;
    using AspenTech.AspenPlus.Happ;
    using AspenTech.AspenPlus.Infrastructure;
    using AspenTech.AspenPlus.Localization.WpfPlotWizards;
    using AspenTech.AspenPlus.MMControls;
    using AspenTech.WpfControls.Engineering;
    using WpfPlotwizard;
    using Image = System.Drawing.Image;

    /// <summary>
    /// Interaction logic for ComponentDryingRate.xaml
    /// </summary>
    [ProgId("WpfPLDryerBatch.ComponentDryingRate")]
    public partial class ComponentDryingRate : UserControl, IRibbonPlotWizardType, IPlotWizardTemplate
    {
        /// <summary>
        /// Host node handed to Context; it stays null when the object passed is not an IHNode.
        /// </summary>
        private IHNode _context;

        private IHWizardPlot _wizardPlot;

        /// <summary>
        /// Supplies the help file and help ID, and closes the hosting form for the OK and Cancel
        /// handlers.
        /// </summary>
        private PlotwizardHelper _help = new PlotwizardHelper();

        /// <summary>
        /// Late-bound block context reached through dynamic calls on Pot.T; while it is null the
        /// unit field offers no options and reports an empty current value.
        /// </summary>
        private dynamic _mvarControlContext;

        private string _BlockId;

        private string _BlockPath;

        private string _currentTempUnit = string.Empty;

        /// <summary>
        /// Built by OK and returned by GetConfigData; cleared when the dialog opens and on Cancel,
        /// so a cancelled dialog hands back an empty string.
        /// </summary>
        private string _currentConfigValue = string.Empty;

        /// <summary>
        /// Plot type written as the Type entry of the configuration string.
        /// </summary>
        private string sProfilePlot = "TimePlot";

        private string _plotName;

        private string _sTitle = string.Empty;

        private string _sYAxisName = string.Empty;

        /// <summary>
        /// Must be a CxsNode set by the host before Context runs; Context and GetBlockID read its
        /// path and case through that cast.
        /// </summary>
        private object _nodeCxs;

        private Image _imgBitmap;

        /// <summary>
        /// Becomes true only when Context has found at least one component to list.
        /// </summary>
        private bool _bHasInputDialog;

        private string _uniqueId = WpfPLDryerResources.ComponentDryingRate_ID;

        /// <summary>
        /// Variable prefix set by SetVariables; it filters database attributes, is stripped to give
        /// component IDs and is put back in front of each ID in VarPaths.
        /// </summary>
        private string _VarNames;

        /// <summary>
        /// Uses the same resource string as the caption, so the caption text doubles as the ID of
        /// the temperature unit field.
        /// </summary>
        private readonly string _tempUnitFieldId = WpfPLDryerResources.ComponentDryingRate;

        private readonly string _stageOnFieldId = WpfPLDryerResources.Stage_number_on;

        private readonly string _stageOrderFieldId = WpfPLDryerResources.Stage_numbering_order;

        private readonly string _yAxis = WpfPLDryerResources.Y_axis;

        private readonly string _xAxis = WpfPLDryerResources.X_axis;

        private readonly string _ascending = WpfPLDryerResources.Ascending;

        private readonly string _descending = WpfPLDryerResources.Descending;

        /// <summary>
        /// The commands are static and shared by every instance, while each instance binds its own
        /// handlers in the constructor.
        /// </summary>
        public static RoutedCommand OKCommand = new RoutedCommand();

        public static RoutedCommand CancelCommand = new RoutedCommand();

        private bool _bCheckDataOnly;

        public ComponentDryingRate()
        {
            this.InitializeComponent();
            _currentConfigValue = string.Empty;
            if (_imgBitmap == null)
            {
                Assembly assem = Assembly.GetExecutingAssembly();
                // The manifest name is the assembly's root namespace, then the Images folder, then
                // the file name.
                var textStream = assem.GetManifestResourceStream("WpfPLDryerBatch.Images.temp.ico");
                _imgBitmap = new Bitmap(textStream);
            }

            // The prefix must be set before Context or OK run, because both build names from it.
            this.SetVariables();

            // OK is enabled only while CanExecuteOKCommand finds at least one checked curve.
            CommandBinding binding = new CommandBinding(
                OKCommand,
                new ExecutedRoutedEventHandler(this.ExecuteOKCommand),
                new CanExecuteRoutedEventHandler(this.CanExecuteOKCommand));
            CommandBinding cancelBinding = new CommandBinding(CancelCommand, new ExecutedRoutedEventHandler(this.ExecuteCancelCommand));
            this.CommandBindings.Add(binding);
            this.CommandBindings.Add(cancelBinding);
            this.CurveList.Header = WpfPLDryerResources.Select_Comp;
        }

        public void SetCaption(ref string caption)
        {
            caption = WpfPLDryerResources.ComponentDryingRate;
        }

        /// <summary>
        /// Default and minimum sizes are equal, 300 wide by 250 high, so the window opens at its
        /// smallest allowed size.
        /// </summary>
        public void SetDefaultHeight(ref double defaultHeight)
        {
            defaultHeight = 250;
        }

        public void SetDefaultWidth(ref double defaultWidth)
        {
            defaultWidth = 300;
        }

        public void SetMinHeight(ref double minHeight)
        {
            minHeight = 250;
        }

        public void SetMinWidth(ref double minWidth)
        {
            minWidth = 300;
        }

        public string TooltipContentForRibbonItem
        {
            get { return WpfPLDryerResources.TooltipContentForRibbonItem_ComponentDryingRate; }
        }

        public string TooltipHeaderForRibbonItem
        {
            get { return WpfPLDryerResources.TooltipHeaderForRibbonItem_ComponentDryingRate; }
        }

        string IRibbonPlotWizardType.TagID
        {
            get { return _uniqueId; }

            set { _uniqueId = value; }
        }

        string IRibbonPlotWizardType.Name
        {
            get { return _plotName; }

            set { this._plotName = value; }
        }

        object IRibbonPlotWizardType.WizardPlot
        {
            get
            {
                return _wizardPlot;
            }

            set
            {
                _wizardPlot = value as IHWizardPlot;
            }
        }

        object IRibbonPlotWizardType.CxsNode
        {
            get
            {
                return _nodeCxs;
            }

            set
            {
                _nodeCxs = value;
            }
        }

        Image IRibbonPlotWizardType.ImageIcon
        {
            get
            {
                return _imgBitmap;
            }
        }

        bool IRibbonPlotWizardType.HasInputDialog
        {
            get { return _bHasInputDialog; }
        }

        string IRibbonPlotWizardType.HelpFile
        {
            get { return _help.GetHelpFileName(); }
        }

        long IRibbonPlotWizardType.HelpID
        {
            get { return _help.GetHelpID(); }
        }

        List<string> IRibbonPlotWizardType.SupportedDataFields
        {
            // Only the temperature unit is a data field; the two stage fields are listed as style
            // fields.
            get
            {
                List<string> FieldDataList = new List<string>();
                FieldDataList.Add(_tempUnitFieldId);
                return FieldDataList;
            }
        }

        List<string> IRibbonPlotWizardType.SupportedStyleFields
        {
            get
            {
                List<string> FieldStyleList = new List<string>();
                FieldStyleList.Add(_stageOrderFieldId);
                FieldStyleList.Add(_stageOnFieldId);
                return FieldStyleList;
            }
        }

        List<string> IRibbonPlotWizardType.FieldDataOptionList(string sFieldName)
        {
            // CompareTo is culture-sensitive, and 0 means the names match under the current
            // culture; a null field name would throw here.
            if (sFieldName.CompareTo(_tempUnitFieldId) == 0)
            {
                List<string> OptionList = new List<string>();
                if (_mvarControlContext != null)
                {
                    // Each valid unit from the dynamic context is cast to string as it is copied
                    // into the list.
                    var validUnits = _mvarControlContext.Pot.T.ValidValues("units");
                    foreach (var unit in validUnits)
                    {
                        OptionList.Add((string)unit);
                    }
                    return OptionList;
                }
                else
                {
                    // Without a context this returns null rather than an empty list, the same as
                    // for an unknown field.
                    return null;
                }
            }
            else if (sFieldName.CompareTo(_stageOrderFieldId) == 0)
            {
                List<string> OptionList = new List<string>();
                OptionList.Add(_ascending);
                OptionList.Add(_descending);

                return OptionList;
            }
            else if (sFieldName.CompareTo(_stageOnFieldId) == 0)
            {
                List<string> OptionList = new List<string>();
                OptionList.Add(_xAxis);
                OptionList.Add(_yAxis);

                return OptionList;
            }
            else
            {
                return null;
            }
        }

        void IRibbonPlotWizardType.GetFieldData(string sFieldName, ref string sCurrentVal)
        {
            // Only the temperature field is answered; for any other field sCurrentVal keeps
            // whatever the caller passed in.
            if (sFieldName.CompareTo(_tempUnitFieldId) == 0)
            {
                if (_mvarControlContext != null)
                {
                    sCurrentVal = _mvarControlContext.Pot.T.Units("CurrentUnits");
                }
                else
                {
                    sCurrentVal = "";
                }
            }
        }

        void IRibbonPlotWizardType.SetFieldData(string sFieldName, string sValue)
        {
            if (sFieldName.CompareTo(_tempUnitFieldId) == 0)
            {
                // The chosen unit is stored only; GetConfigString does not put it into the plot
                // configuration.
                this._currentTempUnit = sValue;
            }
        }

        /// <summary>
        /// Strips the model and folder prefixes from the node path to get a display ID; for example
        /// "Top.appModelV8.Blocks.H1.Blocks.B1" becomes "H1.B1", since Replace removes every
        /// occurrence, not just leading ones.
        /// </summary>
        private string GetBlockID()
        {
            string blockID = "";
            CxsNode curNode = _nodeCxs as CxsNode;
            if (curNode != null)
            {
                string strPath = curNode.Path;

                // On an empty path both sides are -1, so TrimEnd runs harmlessly; TrimEnd drops
                // all trailing dots, not just one.
                if (strPath.LastIndexOf(".") == strPath.Length - 1)
                {
                    strPath = strPath.TrimEnd('.');
                }

                try
                {
                    List<string> removeList = new List<string>();
                    removeList.Add("Top.appModelV8.");
                    removeList.Add("Blocks.");
                    removeList.Add("Data.");
                    removeList.Add("Controllers.");
                    foreach (string strRemove in removeList)
                    {
                        strPath = strPath.Replace(strRemove, "");
                    }

                    blockID = strPath;
                }
                catch
                {
                }
            }

            return blockID;
        }

        /// <summary>
        /// Hosts this control as the window's content for one modal session.
        /// </summary>
        void IRibbonPlotWizardType.ShowInputDialog()
        {
            _currentConfigValue = string.Empty;
            var frmPlotWizard = new PlotWizardTemplate();
            frmPlotWizard.Content = this;
            MMHelp.SetHelpFile(frmPlotWizard, this._help.GetHelpFileName());
            MMHelp.SetHelpId(frmPlotWizard, (int)this._help.GetHelpID());
            frmPlotWizard.Cursor = Cursors.Arrow;
            frmPlotWizard.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            try
            {
                frmPlotWizard.ShowDialog();
            }
            catch (Exception)
            {
                // An exception thrown while the dialog is open is swallowed after the window is
                // closed, so the caller sees no error.
                frmPlotWizard.Close();
            }

            // Detaching the content frees this control from the window, so it can be placed in a
            // new window the next time.
            frmPlotWizard.Content = null;
        }

        RibbonControlType IRibbonPlotWizardType.GetFieldCtrlType(string sField)
        {
            if (sField.CompareTo(_tempUnitFieldId) == 0 || sField.CompareTo(_stageOrderFieldId) == 0 || sField.CompareTo(_stageOnFieldId) == 0)
            {
                return RibbonControlType.ComboList;
            }
            else
            {
                return RibbonControlType.None;
            }
        }

        /// <summary>
        /// Style fields have no getter logic, so sCurrentVal is returned unchanged.
        /// </summary>
        void IRibbonPlotWizardType.GetFieldStyle(string sFieldName, ref string sCurrentVal)
        {
        }

        /// <summary>
        /// Style choices from the ribbon are accepted and discarded.
        /// </summary>
        void IRibbonPlotWizardType.SetFieldStyle(string sFieldName, string sValue)
        {
        }

        /// <summary>
        /// Builds a "!"-separated list of "Key:$Value" entries, with one VarPaths and YAxisNames
        /// pair per component; for components H2O and N2 it starts
        /// "Type:$TimePlot!VarPaths:$COMDRYRATE_H2O!YAxisNames:$H2O!VarPaths:$COMDRYRATE_N2!YAxisNames:$N2".
        /// </summary>
        private string GetConfigString(List<string> componentIDList)
        {
            string blockID = GetBlockID();
            
            _currentConfigValue = string.Empty;
            _sTitle = WpfPLDryerResources.BlockTitle + " " + WpfPLDryerResources.ComponentDryingRate;
            _sTitle = _sTitle.Replace("%ID%", blockID);

            string plotTitle = _sTitle;
            // The plot title is the text after the first colon of the tab title; with no colon
            // IndexOf gives -1 and Substring(0) keeps the whole title.
            int index = plotTitle.IndexOf(':');
            plotTitle = plotTitle.Substring(index + 1);

            string conStr = "";
            conStr += "Type:$" + sProfilePlot;
            foreach(string id in componentIDList)
            {
                conStr += "!VarPaths:$" + _VarNames + id;
                conStr += "!YAxisNames:$" + id;
            }
            conStr += "!PlotTitle:$" + plotTitle;
            conStr += "!BlockPath:$" + blockID;
            conStr += "!TabTitle:$" + _sTitle;
            // The embedded settings ask for one Y axis per curve, a shown title and a hidden
            // legend.
            conStr += "!PlotSettings:$"
                + "<Scpc ShowMultipleYAxes=" + "\"true\"" + ">\r\n\t                    <OtherSettings>\r\n\t\t                    <ShowTitle>true</ShowTitle>\r\n\t\t                    <ShowLegend>false</ShowLegend>\r\n\t                    </OtherSettings>\r\n                    </Scpc>";

            _currentConfigValue = conStr;
            return _currentConfigValue;
        }

        /// <summary>
        /// Reads each item's text as the component ID, then unchecks every item so the next dialog
        /// opens with nothing selected.
        /// </summary>
        private void ExecuteOKCommand(object sender, ExecutedRoutedEventArgs e)
        {
            this.UpdateWizardData();
            List<string> compIDlist = new List<string>();
            foreach (AesCheckListBoxItem item in CurveList.Curves)
            {
                if (item.IsChecked)
                {
                    compIDlist.Add(item.Text);
                }
                item.IsChecked = false;
            }
            _currentConfigValue = this.GetConfigString(compIDlist);
            _help.CloseForm(this, true);
        }

        /// <summary>
        /// Runs whenever WPF requeries commands and keeps the check-all box in step with the picks;
        /// with an empty list both counts are 0, so check-all is set yet OK stays disabled.
        /// </summary>
        private void CanExecuteOKCommand(object sender, CanExecuteRoutedEventArgs e)
        {
            int selectedCurveCount = CurveList.GetSelectedCurves().Count();
            if (selectedCurveCount == CurveList.Curves.Count)
            {
                CurveList.IsCheckAll = true;
            }
            else
            {
                // The selection is captured before IsCheckAll is cleared and then reapplied, so
                // clearing the check-all state leaves the user's picks in place.
                var list = CurveList.GetSelectedCurves();
                CurveList.IsCheckAll = false;
                CurveList.SetSelectedCurves(list);
            }

            e.CanExecute = selectedCurveCount != 0;
        }

        private void ExecuteCancelCommand(object sender, ExecutedRoutedEventArgs e)
        {
            _currentConfigValue = string.Empty;
            _sYAxisName = string.Empty;
            _sTitle = string.Empty;
            _help.CloseForm(this, false);
        }

        void IRibbonPlotWizardType.GetConfigData(ref string sConfigValue)
        {
            sConfigValue = _currentConfigValue;
        }

        void IRibbonPlotWizardType.SetConfigData(string sValue)
        {
            _currentConfigValue = sValue;
        }

        public bool CheckDataOnly
        {
            get
            {
                return _bCheckDataOnly;
            }

            set
            {
                this._bCheckDataOnly = value;
            }
        }

        void IRibbonPlotWizardType.Context(object HNode, ref object HWizardPlot, ref int ierror)
        {
            // The error code records how far setup got: 1 for a null argument, 2 for a wrong type,
            // 3 when no CxsNode was set, 4 for a missing case or no components, and 0 on success.
            ierror = 1;
            if (HWizardPlot == null || HNode == null)
            {
                return;
            }

            ierror = 2;
            _context = HNode as IHNode;
            _wizardPlot = HWizardPlot as IHWizardPlot;
            if (_context == null || _wizardPlot == null)
            {
                return;
            }

            ierror = 3;
            var cxsNodeIn = _nodeCxs as CxsNode;

            if (cxsNodeIn == null)
            {
                return;
            }

            ierror = 4;
            if (cxsNodeIn.Case == null)
            {
                return;
            }

            string blockPath = cxsNodeIn.Path;
            // The full CXS path is passed in; GetAdsProfileNodeChildren strips the prefixes
            // itself.
            var components = this.GetAdsProfileNodeChildren(blockPath);
            if (components.Count < 1)
            {
                return;
            }

            this.CurveList.SetCurves(components.ToArray());

            _bHasInputDialog = true;

            ierror = 0;
        }

        /// <summary>
        /// Maps a CXS path to a database path; "Top.appModelV8.Blocks.H1.Blocks.B1" gives segments
        /// H1 and B1 and leads to
        /// "Flowsheet.Blocks.H1.SubFlowsheets.Simulation.Blocks.B1.VarListTimeProfile.profileList.#0.VarList".
        /// </summary>
        private List<string> GetAdsProfileNodeChildren(string nodePath)
        {
            List<string> children = new List<string>();
            var nodeList = nodePath.Replace("Top.appModelV8.", "").Replace("Blocks.", "").Replace("Data.", "")
                .Split('.').Where(x => !string.IsNullOrWhiteSpace(x)).ToList();
            if (nodeList.Count > 0)
            {
                StringBuilder sb = new StringBuilder("Flowsheet");
                // A single block needs no subflowsheet hop; each block before the last is treated
                // as a hierarchy holding a Simulation subflowsheet.
                if (nodeList.Count == 1)
                {
                    sb.Append(".Blocks.").Append(nodeList[0]);
                }
                else
                {
                    for (int n = 0; n < nodeList.Count; n++)
                    {
                        if (n != nodeList.Count - 1)
                        {
                            sb.Append(".Blocks.").Append(nodeList[n]);
                            sb.Append(".SubFlowsheets.Simulation");
                        }
                        else
                        {
                            sb.Append(".Blocks.").Append(nodeList[n]);
                        }
                    }
                }

                sb.Append(".VarListTimeProfile.profileList.#0.VarList");

                // Reads from the active document's database, so the list reflects whichever
                // document is active when Context runs.
                IAdbTop adbTop = SystemEnvironment.GetActiveDocAdbTop();
                IAccessor accessor = new Accessor();
                accessor.Attach(adbTop);
                AccessorElement element = accessor.ObjectAtPath(null, sb.ToString());
                foreach (AccessorElement child in accessor.Children(element))
                {
                    if(child.attribute.Contains(_VarNames))
                    {
                        // Replace removes every occurrence of the prefix, turning "COMDRYRATE_H2O"
                        // into "H2O".
                        string compID = child.attribute.Replace(_VarNames, "");
                        children.Add(compID);
                    }
                }
            }
            return children;
        }

        /// <summary>
        /// Cuts the path just after the block name that follows the last "Blocks";
        /// "Top.appModelV8.Blocks.B1.Data" gives "Top.appModelV8.Blocks.B1".
        /// </summary>
        private string GetParentBlockPath(string cxsPath)
        {
            string blockParentPath = string.Empty;
            int index = cxsPath.LastIndexOf("Blocks");
            if (index < 0)
            {
                return blockParentPath;
            }

            // The 7 skips "Blocks" plus its dot to reach the start of the block name.
            if (cxsPath.Length < index + 7)
            {
                return blockParentPath;
            }

            int length = cxsPath.IndexOf(".", index + 7);
            // With no dot after the block name the result is empty, not the whole path.
            if (length < 0)
            {
                return blockParentPath;
            }

            blockParentPath = cxsPath.Substring(0, length);
            return blockParentPath;
        }

        /// <summary>
        /// Empty, although OK calls it before reading the selection.
        /// </summary>
        public void UpdateWizardData()
        {
        }
        
        /// <summary>
        /// Fixes the attribute prefix used both to find components and to build their variable
        /// paths.
        /// </summary>
        private void SetVariables()
        {
            _VarNames = "COMDRYRATE_";
        }
    }
}

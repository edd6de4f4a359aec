/*
 * Provides a batch dryer's total evaporation rate time plot as a ribbon plot wizard user control.
 * The host assigns the node and wizard plot through the interface properties, then calls Context,
 * which checks its arguments and builds a configuration string from the block path. GetConfigData
 * then hands that string back to the host. The ribbon gets one data field, a temperature-unit
 * combo box whose choices and current value come from a dynamic control context, and two style
 * fields with fixed choices.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Controls;
using AspenTech.AspenCxs;
using AspenTech.AspenPlus.Happ;
using AspenTech.AspenPlus.Infrastructure;
using WpfPlotwizard;
using System.Drawing;
using System.Reflection;
using System.IO;
using AspenTech.AspenPlus.Localization.WpfPlotWizards;

namespace WpfPLDryerBatch
{
    /// <summary>
    /// Interaction logic for TotalEvaporation.xaml
    /// </summary>
    [ProgId("WpfPLDryerBatch.TotalEvaporationRate")]

    public partial class TotalEvaporationRate : UserControl, IRibbonPlotWizardType, IPlotWizardTemplate
    {
        /// <summary>
        /// Supplies the help file name and help ID that the host reads through HelpFile and HelpID.
        /// </summary>
        private PlotwizardHelper _help = new PlotwizardHelper();
        
        IHNode _context;
        IHWizardPlot _wizardPlot;
        /// <summary>
        /// Dynamic object, so Pot.T and its methods are bound only at run time. The unit-field
        /// methods return null or an empty value when it is null.
        /// </summary>
        private dynamic _mvarControlContext;
        string _plotName;

        /// <summary>
        /// Set by the host through CxsNode; GetBlockID reads its Path only when it is a CxsNode.
        /// </summary>
        private object _nodeCxs;

        private System.Drawing.Image _imgBitmap;
        private bool _bHasInputDialog;

        private string _currentTempUnit = string.Empty;
        /// <summary>
        /// Holds the string built by GetConfigString or the one passed to SetConfigData, whichever
        /// came last; GetConfigData returns it.
        /// </summary>
        private string _currentConfigValue = string.Empty;
        /// <summary>
        /// Written as the Type entry of the configuration string.
        /// </summary>
        private string sProfilePlot = "TimePlot";

        private string _sTitle = string.Empty;
        private string _sYAxisName = string.Empty;
        /// <summary>
        /// Default tag from resources; the host may overwrite it through TagID.
        /// </summary>
        private string _uniqueId = WpfPLDryerResources.TotalEvaporationRate_ID;
        private string _VarNames;
        private bool _bCheckDataOnly = false;

        /// <summary>
        /// Resource strings that serve as field identifiers and option labels. Fields are matched
        /// with String.CompareTo, which compares by the current culture.
        /// </summary>
        readonly string _tempUnitFieldId = WpfPLDryerResources.TotalEvaporationRate;
        readonly string _stageOnFieldId = WpfPLDryerResources.Stage_number_on;
        readonly string _stageOrderFieldId = WpfPLDryerResources.Stage_numbering_order;
        readonly string _yAxis = WpfPLDryerResources.Y_axis;
        readonly string _xAxis = WpfPLDryerResources.X_axis;
        readonly string _ascending = WpfPLDryerResources.Ascending;
        readonly string _descending = WpfPLDryerResources.Descending;

        /// <summary>
        /// Initializes a new instance of the <see cref="TotalEvaporationRate"/> class.
        /// </summary>
        public TotalEvaporationRate()
        {
            InitializeComponent();
            _currentConfigValue = string.Empty;
            _bHasInputDialog = false;

            if (_imgBitmap == null)
            {
                // The name must match the embedded resource's namespace-qualified name, or no
                // stream is found.
                Stream iconStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("WpfPLDryerBatch.Images.temp.ico");
                _imgBitmap = new Bitmap(iconStream);
            }

            // Must run in the constructor so that _VarNames is set before Context builds the
            // VarPaths entry.
            SetVariables();
        }

        #region IPlotWizardTemplate Members
        public void SetCaption(ref string caption)
        {
            caption = WpfPLDryerResources.TotalEvaporationRate;
        }

        /// <summary>
        /// The default and minimum sizes are equal, so the plot opens at its smallest allowed size
        /// of 300 wide by 380 high.
        /// </summary>
        public void SetDefaultHeight(ref double defaultHeight)
        {
            defaultHeight = 380;
        }

        public void SetDefaultWidth(ref double defaultWidth)
        {
            defaultWidth = 300;
        }

        public void SetMinHeight(ref double minHeight)
        {
            minHeight = 380;
        }

        public void SetMinWidth(ref double minWidth)
        {
            minWidth = 300;
        }

        #endregion

        #region IRibbonPlotWizardType Members
        public string TooltipContentForRibbonItem
        { get { return WpfPLDryerResources.TooltipContentForRibbonItem_TotalEvaporationRate; } }
        public string TooltipHeaderForRibbonItem
        { get { return WpfPLDryerResources.TooltipHeaderForRibbonItem_TotalEvaporationRate; } }

        string  IRibbonPlotWizardType.TagID
        {
            get { return  _uniqueId; }
            set { _uniqueId = value; }
        }

        string IRibbonPlotWizardType.Name
        {
            get { return _plotName; }
            set { _plotName = value; }
        }

        object IRibbonPlotWizardType.WizardPlot
        {
            get { return _wizardPlot; }
            set { _wizardPlot = value as IHWizardPlot; }
        }
        
        object IRibbonPlotWizardType.CxsNode
        {
            get { return _nodeCxs; }
            set { _nodeCxs = value; }
        }

        System.Drawing.Image IRibbonPlotWizardType.ImageIcon
        {
            get { return _imgBitmap; }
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
            get { return new List<string>() { _tempUnitFieldId }; }
        }

        List<string> IRibbonPlotWizardType.SupportedStyleFields
        {
            get { return new List<string>() { _stageOrderFieldId, _stageOnFieldId }; }
        }

        /// <summary>
        /// Returns the combo-box choices for a field. For the unit field it lists the valid units
        /// of Pot.T from the control context. It returns null when that context is null or the
        /// field name is unknown.
        /// </summary>
        List<string> IRibbonPlotWizardType.FieldDataOptionList(string sFieldName)
        {
            if (sFieldName.CompareTo(_tempUnitFieldId) == 0)
            {
                List<string> list = new List<string>();
                if (_mvarControlContext != null)
                {
                    // Each returned item is cast to string, so an item that is not a string
                    // throws.
                    dynamic units = _mvarControlContext.Pot.T.ValidValues("units");
                    foreach (var unit in units)
                    {
                        list.Add((string)unit);
                    }
                    return list;
                }
                else
                {
                    return null;
                }
            }
            else if (sFieldName.CompareTo(_stageOrderFieldId) == 0)
            {
                return new List<string>() { _ascending, _descending };
            }
            else if (sFieldName.CompareTo(_stageOnFieldId) == 0)
            {
                return new List<string>() { _xAxis, _yAxis };
            }
            return null;
        }

        /// <summary>
        /// Only the unit field is handled; for any other field sCurrentVal keeps the value the
        /// caller passed in.
        /// </summary>
        void IRibbonPlotWizardType.GetFieldData(string sFieldName, ref string sCurrentVal)
        {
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
        
        /// <summary>
        /// Stores the unit chosen on the ribbon; other field names are ignored.
        /// </summary>
        void IRibbonPlotWizardType.SetFieldData(string sFieldName, string sValue)
        {
            if (sFieldName.CompareTo(_tempUnitFieldId) == 0)
            {
                _currentTempUnit = sValue;
            }
        }

        /// <summary>
        /// Derives the block ID from the node path by trimming trailing dots and deleting each
        /// listed prefix wherever it occurs. For example, "Top.appModelV8.Blocks.DRY1." becomes
        /// "Top.appModelV8.Blocks.DRY1" and then "DRY1". Returns "" when no CxsNode is set.
        /// </summary>
        private string GetBlockID()
        {
            string sBlockID = "";
            CxsNode nodeCxs = _nodeCxs as CxsNode;
            if (nodeCxs != null)
            {
                string sPath = nodeCxs.Path;

                sPath = sPath.TrimEnd(new char[] { '.' });
                try
                {
                    var strLst = new List<string>();
                    strLst.Add("Top.appModelV8.");
                    strLst.Add("Blocks.");
                    strLst.Add("Data.");
                    strLst.Add("Controllers.");

                    foreach (string item in strLst)
                    {
                        sPath = sPath.Replace(item, "");
                    }
                    sBlockID = sPath;
                }
                catch
                {
                }
            }

            return sBlockID;
        }

        void IRibbonPlotWizardType.ShowInputDialog()
        {
        }

        /// <summary>
        /// All three supported fields appear as combo boxes; any other name gets no control.
        /// </summary>
        RibbonControlType IRibbonPlotWizardType.GetFieldCtrlType(string sField)
        {
            if (sField.CompareTo(_tempUnitFieldId) == 0 || sField.CompareTo(_stageOrderFieldId) == 0 ||
                sField.CompareTo(_stageOnFieldId) == 0)
            {
                return RibbonControlType.ComboBox;
            }
            else
            {
                return RibbonControlType.None;
            }
        }

        /// <summary>
        /// Style getters and setters do nothing, so stage order and axis choices are not stored.
        /// </summary>
        void IRibbonPlotWizardType.GetFieldStyle(string sFieldName, ref string sCurrentVal)
        {
        }

        void IRibbonPlotWizardType.SetFieldStyle(string sFieldName, string sValue)
        {
        }

        #endregion


        /// <summary>
        /// Builds entries of the form key ":$" value, separated by "!", with the title text derived
        /// from the block ID.
        /// </summary>
        private void GetConfigString()
        {
            string sBlockID = GetBlockID();
            _currentConfigValue = string.Empty;

            _sYAxisName = WpfPLDryerResources.TotalEvaporationRate;
            _sTitle = WpfPLDryerResources.BlockTitle + " " + WpfPLDryerResources.TotalEvaporationRate;
            // The %ID% placeholder in the resource title is replaced by the block ID.
            _sTitle = _sTitle.Replace("%ID%", sBlockID);

            string plotTitle = _sTitle;
            int colonIndex = plotTitle.IndexOf(':');
            // Keeps only the text after the first colon, leading space included. With no colon,
            // IndexOf returns -1 and Substring(0) keeps the whole title.
            plotTitle = plotTitle.Substring(colonIndex + 1);

            string configSettings = "";
            configSettings += "Type:$" + sProfilePlot;
            configSettings += "!VarPaths:$" + _VarNames;
            configSettings += "!PlotTitle:$" + plotTitle;
            configSettings += "!YAxisNames:$" + _sYAxisName;
            configSettings += "!BlockPath:$" + sBlockID;
            configSettings += "!TabTitle:$" + _sTitle;
            // A verbatim string, so its line breaks and tabs go into the value. It asks for
            // multiple Y axes, a visible title and no legend.
            configSettings += @"!PlotSettings:$<Scpc ShowMultipleYAxes=""true"">
	                    <OtherSettings>
		                    <ShowTitle>true</ShowTitle>
		                    <ShowLegend>false</ShowLegend>
	                    </OtherSettings>
                    </Scpc>";

            _currentConfigValue = configSettings;
        }

        /// <summary>
        /// Returns "" until Context succeeds or SetConfigData is called.
        /// </summary>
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
            get { return _bCheckDataOnly; }
            set { _bCheckDataOnly = value; }
        }

        /// <summary>
        /// Sets ierror before each check, so an early return leaves the code of the step that
        /// failed: 1 if either argument is null, 2 if HNode is not an IHNode, 3 if HWizardPlot is
        /// not an IHWizardPlot. On success the config string is built and ierror is 0. CxsNode
        /// should be assigned first, or the block ID in the config is empty.
        /// </summary>
        void IRibbonPlotWizardType.Context(object HNode, ref object HWizardPlot, ref int ierror)
        {
            if (HWizardPlot == null || HNode == null)
            {
                ierror = 1;
                return;
            }
            ierror = 2;

            _context = HNode as IHNode;
            if (_context == null)
            {
                return;
            }

            ierror = 3;
            _wizardPlot = HWizardPlot as IHWizardPlot;
            if (_wizardPlot == null)
            {
                return;
            }
            GetConfigString();
            ierror = 0;
        }

        public void UpdateWizardData()
        {
        }

        /// <summary>
        /// Sets the variable name written as the VarPaths entry.
        /// </summary>
        private void SetVariables()
        {
            _VarNames = "TOTALEVARATETRUE";
        }
    }

}

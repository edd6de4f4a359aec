/*
 * A WPF user control that plugs into the ribbon plot wizard host and describes a time plot of one
 * vapor moisture variable for a block. The host hands it a CXS node and wizard plot objects
 * through the interface properties and Context. Context checks those objects and then builds a
 * "Key:$Value" configuration string from the node's path, which the host reads back through
 * GetConfigData. The ribbon shows a units combo, whose options come from a dynamic control
 * context, and two style combos with fixed options. Set CxsNode before calling Context, or the
 * block ID in the config is empty.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using AspenTech.AspenPlus.Happ;
using AspenTech.AspenPlus.Infrastructure;
using AspenTech.AspenPlus.Localization;
using AspenTech.AspenPlus.Localization.WpfPlotWizards;
using AspenTech.AspenCxs;

using Image = System.Drawing.Image;
using Bitmap = System.Drawing.Bitmap;
using Stream = System.IO.Stream;
using Assembly = System.Reflection.Assembly;

namespace WpfPLDryerBatch
{
    /// <summary>
    /// Interaction logic for VaporMoisture.xaml
    /// </summary>
    [ProgId("WpfPLDryerBatch.VaporMoisture")]
    public partial class VaporMoisture : UserControl, IRibbonPlotWizardType, IPlotWizardTemplate
    {
        #region Private variables

        /// <summary>
        /// Assigned only by Context after a successful type check.
        /// </summary>
        private IHNode _context;
        private IHWizardPlot _wizardPlot;
        /// <summary>
        /// Members are resolved at run time. While this is null, the units field offers null
        /// options and an empty current value.
        /// </summary>
        private dynamic _mvarControlContext;
        private readonly WpfPlotwizard.PlotwizardHelper _help = new WpfPlotwizard.PlotwizardHelper();
        private string _plotName;
        /// <summary>
        /// Holds the unit chosen in the ribbon, received through SetFieldData.
        /// </summary>
        private string _currentTempUnit = string.Empty;
        private object _nodeCxs;
        /// <summary>
        /// GetConfigString builds this value and GetConfigData returns it. SetConfigData can
        /// replace it, and whichever writes last wins.
        /// </summary>
        private string _currentConfigValue = string.Empty;
        private Image _imgBitmap;
        /// <summary>
        /// Becomes the Type entry of the config string.
        /// </summary>
        private string sProfilePlot = "TimePlot";
        private string _sTitle = string.Empty;
        private string _sYAxisName = string.Empty;
        private bool _bHasInputDialog;
        private string _VarNames;
        private bool _bCheckDataOnly;
        /// <summary>
        /// Starts as the resource ID. The host may overwrite it through TagID.
        /// </summary>
        private string _uniqueId = WpfPLDryerResources.VaporMoisture_ID;
        /// <summary>
        /// Uses the same resource string as the caption and Y-axis name, so the units field shares
        /// the plot's display name.
        /// </summary>
        private readonly string _tempUnitFieldId = WpfPLDryerResources.VaporMoisture;
        private readonly string _stageOnFieldId = WpfPLDryerResources.Stage_number_on;
        private readonly string _stageOrderFieldId = WpfPLDryerResources.Stage_numbering_order;
        private readonly string _yAxis = WpfPLDryerResources.Y_axis;
        private readonly string _xAxis = WpfPLDryerResources.X_axis;
        private readonly string _ascending = WpfPLDryerResources.Ascending;
        private readonly string _descending = WpfPLDryerResources.Descending;

        #endregion

        public VaporMoisture()
        {
            InitializeComponent();
            _currentConfigValue = string.Empty;
            _bHasInputDialog = false;

            if (_imgBitmap == null)
            {
                // The name is the namespace-qualified path of the embedded icon. GDI+ needs the
                // stream to stay open for the Bitmap's lifetime, so it is not disposed here.
                var res = Assembly.GetExecutingAssembly().GetManifestResourceStream("WpfPLDryerBatch.Images.temp.ico");
                _imgBitmap = new Bitmap(res);
            }

            //Set Variables
            SetVariables();
        }

        #region IPlotWizardTemplate

        public void SetCaption(ref string caption)
        {
            caption = WpfPLDryerResources.VaporMoisture;
        }

        public void SetDefaultHeight(ref double defaultHeight)
        {
            // The minimum size equals the default size, so the panel cannot shrink below its
            // initial size.
            defaultHeight = 380.0;
        }

        public void SetDefaultWidth(ref double defaultWidth)
        {
            defaultWidth = 300.0;
        }

        public void SetMinHeight(ref double minHeight)
        {
            minHeight = 380.0;
        }

        public void SetMinWidth(ref double minWidth)
        {
            minWidth = 300.0;
        }

        #endregion

        #region IRibbonPlotWizardType

        public string TooltipContentForRibbonItem
        {
            get { return WpfPLDryerResources.TooltipContentForRibbonItem_VaporMoisture; }
        }

        public string TooltipHeaderForRibbonItem
        {
            get { return WpfPLDryerResources.TooltipHeaderForRibbonItem_VaporMoisture; }
        }

        string IRibbonPlotWizardType.TagID
        {
            get { return _uniqueId; }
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

        Image IRibbonPlotWizardType.ImageIcon
        {
            get { return _imgBitmap; }
        }

        bool IRibbonPlotWizardType.HasInputDialog
        {
            get { return _bHasInputDialog; }
        }

        string IRibbonPlotWizardType.HelpFile
        {
            get
            {
                return _help.GetHelpFileName();
            }
        }

        long IRibbonPlotWizardType.HelpID
        {
            get
            {
                return _help.GetHelpID();
            }
        }

        List<string> IRibbonPlotWizardType.SupportedDataFields
        {
            get
            {
                // Returns a new list on every call, so callers can change it without affecting
                // this control.
                return new List<string> { _tempUnitFieldId };
            }
        }

        List<string> IRibbonPlotWizardType.SupportedStyleFields
        {
            get
            {
                return new List<string>
                {
                    _stageOrderFieldId,
                    _stageOnFieldId
                };
            }
        }

        /// <summary>
        /// Returns the combo choices for a field. For units, each value from ValidValues("units")
        /// is cast to string. The two style fields return fixed pairs. Any other field name returns
        /// null.
        /// </summary>
        List<string> IRibbonPlotWizardType.FieldDataOptionList(string sFieldName)
        {
            if (sFieldName.CompareTo(_tempUnitFieldId) == 0)
            {
                var list = new List<string>();
                if (_mvarControlContext != null)
                {
                    var ret = _mvarControlContext.Pot.T.ValidValues("units");
                    foreach (var item in ret)
                    {
                        list.Add((string)item);
                    }
                    return list;
                }
                return null;
            }

            if (sFieldName.CompareTo(_stageOrderFieldId) == 0)
            {
                return new List<string> { _ascending, _descending };
            }

            if (sFieldName.CompareTo(_stageOnFieldId) == 0)
            {
                return new List<string> { _xAxis, _yAxis };
            }

            return null;
        }

        /// <summary>
        /// Only the units field is answered. For any other field, sCurrentVal keeps the value the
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
                else sCurrentVal = "";
            }
        }

        void IRibbonPlotWizardType.SetFieldData(string sFieldName, string sValue)
        {
            if (sFieldName.CompareTo(_tempUnitFieldId) == 0)
            {
                _currentTempUnit = sValue;
            }
        }

        /// <summary>
        /// Reduces the node path to a block ID by removing a trailing dot and the known path
        /// segments. For example, "Top.appModelV8.Blocks.B1." becomes "Top.appModelV8.Blocks.B1",
        /// then "Blocks.B1", then "B1". Replace removes every occurrence, not just a prefix.
        /// Returns an empty string when the node is not a CxsNode or the replacement throws.
        /// </summary>
        private string GetBlockID()
        {
            string blockID = "";
            var nodeCxs = _nodeCxs as CxsNode;
            if (nodeCxs != null)
            {
                string nodePathTrim = nodeCxs.Path;
                nodePathTrim = nodePathTrim.TrimEnd('.');
                try
                {
                    var repStr = new List<string>();
                    repStr.Add("Top.appModelV8.");
                    repStr.Add("Blocks.");
                    repStr.Add("Data.");
                    repStr.Add("Controllers.");
                    foreach (var item in repStr)
                    {
                        nodePathTrim = nodePathTrim.Replace(item, "");
                    }
                    blockID = nodePathTrim; 
                }
                catch { }
            }
            return blockID;
        }

        void IRibbonPlotWizardType.ShowInputDialog()
        {
        }

        RibbonControlType IRibbonPlotWizardType.GetFieldCtrlType(string sField)
        {
            // The three ribbon fields are all combos. Any other name is reported as Unspecified.
            if (sField.CompareTo(_tempUnitFieldId) == 0 || sField.CompareTo(_stageOrderFieldId) == 0 || sField.CompareTo(_stageOnFieldId) == 0)
            {
                return RibbonControlType.Combo;
            }

            return RibbonControlType.Unspecified;
        }

        void IRibbonPlotWizardType.GetFieldStyle(string sFieldName, ref string sCurrentVal)
        {
        }

        void IRibbonPlotWizardType.SetFieldStyle(string sFieldName, string sValue)
        {
        }

        /// <summary>
        /// Builds "!"-separated "Key:$Value" entries from the block ID, the resource titles and the
        /// variable name. Runs only from Context, and stores the result in _currentConfigValue.
        /// </summary>
        private void GetConfigString()
        {
            string blockID = GetBlockID();

            _currentConfigValue = string.Empty;
            //name field
            _sYAxisName = WpfPLDryerResources.VaporMoisture;
            //title field
            _sTitle = WpfPLDryerResources.BlockTitle + " " + WpfPLDryerResources.VaporMoisture;
            // The "%ID%" placeholder in the resource title is filled with the block ID. If the
            // node gave no ID, it is replaced with an empty string.
            _sTitle = _sTitle.Replace("%ID%", blockID);
            string plotTitle = _sTitle;
            int nPos = plotTitle.IndexOf(':');
            // The plot title drops everything up to and including the first colon. With no colon
            // IndexOf returns -1, so Substring(0) keeps the whole title.
            plotTitle = plotTitle.Substring(nPos + 1);

            string configString = "";
            // Type is the first entry, so it carries no leading "!" separator.
            configString += "Type:$" + sProfilePlot;
            configString += "!VarPaths:$" + _VarNames;
            configString += "!PlotTitle:$" + plotTitle;
            configString += "!YAxisNames:$" + _sYAxisName;
            configString += "!BlockPath:$" + blockID;
            configString += "!TabTitle:$" + _sTitle;
            // The embedded settings turn on multiple Y axes, show the title and hide the legend.
            configString += "!PlotSettings:$" + "<Scpc ShowMultipleYAxes=\"true\">\r\n" +
                      "\t                    <OtherSettings>\r\n" +
                      "\t\t                    <ShowTitle>true</ShowTitle>\r\n" +
                      "\t\t                    <ShowLegend>false</ShowLegend>\r\n" +
                      "\t                    </OtherSettings>\r\n" +
                      "                    </Scpc>";

            _currentConfigValue = configString;
        }

        void IRibbonPlotWizardType.GetConfigData(ref string sConfigValue)
        {
            sConfigValue = _currentConfigValue;
        }

        void IRibbonPlotWizardType.SetConfigData(string sValue)
        {
            _currentConfigValue = sValue;
        }

        /// <summary>
        /// Stored only; nothing in this control reads it.
        /// </summary>
        public bool CheckDataOnly
        {
            get
            {
                return _bCheckDataOnly;
            }
            set
            {
                _bCheckDataOnly = value;
            }
        }

        /// <summary>
        /// Reports the first failing check through ierror. 1 means an argument is null, 2 means
        /// HNode is not an IHNode, 3 means HWizardPlot is not an IHWizardPlot, and 0 means success.
        /// The config is rebuilt only on success, so a failed call keeps the previous config.
        /// </summary>
        void IRibbonPlotWizardType.Context(object HNode, ref object HWizardPlot, ref int ierror)
        {
            //Set error to "something else wrong"
            if (HWizardPlot == null || HNode == null)
            {
                ierror = 1;
                return;
            }

            //Get context
            ierror = 2;
            // The error code is set before each cast, so an early return leaves the code of the
            // step that failed.
            _context = HNode as IHNode;
            if (_context == null)
            {
                return;
            }

            //Convert object to HWizardPlot
            ierror = 3;
            // This overwrites any value set earlier through the WizardPlot property. The ref
            // argument itself is never reassigned.
            _wizardPlot = HWizardPlot as IHWizardPlot;
            if (_wizardPlot == null)
            {
                return;
            }

            //Get Config settings
            GetConfigString();

            ierror = 0;
        }

        #endregion

        /// <summary>
        /// Left empty, so a host call has no effect on this control.
        /// </summary>
        public void UpdateWizardData()
        {
        }

        private void SetVariables()
        {
            // Becomes the VarPaths entry of the config string, and so chooses the variable the
            // plot shows.
            _VarNames = "MOIGASOUT";
        }
    }
}

/*
 * A WPF user control that acts as a ribbon plot wizard and builds a configuration string for a
 * time plot of one vapor temperature variable of a block. The host sets CxsNode and WizardPlot
 * through the interface properties and then calls Context. Context checks its arguments and then
 * runs GetConfigString, which reads the stage count from the case and the block ID from the node
 * path. GetConfigString stores the result in _currentConfigValue, and GetConfigData hands that
 * string back to the host. Field queries offer temperature units through the dynamic control
 * context and fixed option lists for the two style fields.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;

using AspenTech.AspenPlus.Infrastructure;
using AspenTech.AspenPlus.Happ;
using Localization = AspenTech.AspenPlus.Localization;

using System.Drawing;

using AspenTech.AspenCxs;
using WpfPlotwizard;

namespace WpfPLDryerBatch
{
    /// <summary>
    /// Interaction logic for VaporTemperature.xaml
    /// </summary>
    [ProgId("WpfPLDryerBatch.VaporTemperature")]
    public partial class VaporTemperature : UserControl, IRibbonPlotWizardType, IPlotWizardTemplate
    {
        //
        // Private variables
        //
        PlotwizardHelper _help = new PlotwizardHelper();
        #region member variables
        private IHNode            _context;         // contain the contex of the block in the N2004 tree, get it from IRibbonPlotWizardType::Context
        private IHWizardPlot      _wizardPlot;      // contains the functionalities of a output wizard

        private dynamic   _mvarControlContext;  // opaque ActiveX control context

        string _currentTempUnit = string.Empty;
        /// <summary>
        /// Holds the configuration string returned to the host; GetConfigString rebuilds it, and
        /// SetConfigData replaces it.
        /// </summary>
        string _currentConfigValue = string.Empty;
        string sProfilePlot = "TimePlot";
        /// <summary>
        /// Holds the block title with %ID% replaced; it is written as TabTitle and, cut after its
        /// first colon, as PlotTitle.
        /// </summary>
        string _sTitle = string.Empty;
        string _sYAxisName = string.Empty;

        String _plotName;                   // Name of the plot wizard instance

        private object _nodeCxs;               // this is the XML node associated to this instance of the plotwizard
        private System.Drawing.Image _imgBitmap;              // 32x32 icon
        private bool _bHasInputDialog;         // this wizard does not have an input dialog  
        /// <summary>
        /// Exposed as TagID, and the host may overwrite it through that setter.
        /// </summary>
        string _uniqueId = Localization.WpfPlotWizards.WpfPLDryerResources.VaporTemperature_ID;

        string _VarNames; //PathName of all selected Variables

        /// <summary>
        /// Field names from the host are matched against these localized strings with CompareTo, so
        /// the host must pass exactly the same text.
        /// </summary>
        private readonly string _tempUnitFieldId = Localization.WpfPlotWizards.WpfPLDryerResources.VaporTemperature;
        private readonly string _stageOnFieldId = Localization.WpfPlotWizards.WpfPLDryerResources.Stage_number_on;
        private readonly string _stageOrderFieldId = Localization.WpfPlotWizards.WpfPLDryerResources.Stage_numbering_order;
        private readonly string _yAxis = Localization.WpfPlotWizards.WpfPLDryerResources.Y_axis;
        private readonly string _xAxis = Localization.WpfPlotWizards.WpfPLDryerResources.X_axis;
        private readonly string _ascending = Localization.WpfPlotWizards.WpfPLDryerResources.Ascending;
        private readonly string _descending = Localization.WpfPlotWizards.WpfPLDryerResources.Descending;
        bool _bCheckDataOnly;

        #endregion
        //
        // Public methods
        //

        public VaporTemperature()
        {
            InitializeComponent();
            _currentConfigValue = string.Empty;
            _bHasInputDialog = false;

            // _imgBitmap has no initializer, so it is still null here and the icon is loaded on
            // every construction.
            if (_imgBitmap == null)
            {
                Assembly asm = Assembly.GetExecutingAssembly();
                // GetManifestResourceStream returns null when no embedded resource has this exact
                // name, so the name must match the project's resource path.
                Stream s = asm.GetManifestResourceStream("WpfPLDryerBatch.Images.temp.ico");
                _imgBitmap = new Bitmap(s);
            }
            // Fills _VarNames, which GetConfigString writes as the VarPaths entry.
            SetVariables();
        }

        // Additional public functions used to get string for the caption of an output wizard created via the UI
        public void SetCaption(ref string caption)
        {
            caption = Localization.WpfPlotWizards.WpfPLBatchSepResources.Temperature;
        }

        /// <summary>
        /// Default and minimum sizes are equal, so the view opens at its smallest allowed size of
        /// 300 by 380 pixels.
        /// </summary>
        public void SetDefaultHeight(ref double defaultHeight)
        {
            defaultHeight = 380.0;	// In units of pixels
        }

        public void SetDefaultWidth(ref double defaultWidth)
        {
            defaultWidth = 300.0;	 // In units of pixels
        }

        public void SetMinHeight(ref double minHeight)
        {
            minHeight = 380.0;	 // In units of pixels
        }
        public void SetMinWidth(ref double minWidth)
        {
            minWidth = 300.0;	// In units of pixels
        }

        public string TooltipContentForRibbonItem
        {
            get { return Localization.WpfPlotWizards.WpfPLDryerResources.TooltipContentForRibbonItem_VaporTemperature; }
        }

        public string TooltipHeaderForRibbonItem
        {
            get { return Localization.WpfPlotWizards.WpfPLDryerResources.TooltipHeaderForRibbonItem_VaporTemperature; }
        }

        //
        // Implementation of IRibbonPlotWizardType
        //
        string IRibbonPlotWizardType.TagID { get { return _uniqueId; } set { _uniqueId = value; } }
        string IRibbonPlotWizardType.Name { get { return _plotName; } set { _plotName = value; } }
        object IRibbonPlotWizardType.WizardPlot { get { return _wizardPlot; } set { _wizardPlot = value as IHWizardPlot; } }
        object IRibbonPlotWizardType.CxsNode { get { return _nodeCxs; } set { _nodeCxs = value; } }
        System.Drawing.Image IRibbonPlotWizardType.ImageIcon { get { return _imgBitmap; } }
        bool IRibbonPlotWizardType.HasInputDialog { get { return _bHasInputDialog; } }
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
            // The temperature unit is the only data field, so the host queries just this one name
            // through the field methods below.
            get { return new List<string> { _tempUnitFieldId }; }
        }

        List<string> IRibbonPlotWizardType.SupportedStyleFields
        {
            get { return new List<string> { _stageOrderFieldId, _stageOnFieldId }; }

        }

        /// <summary>
        /// Returns null for any field name it does not recognize, and also for the unit field when
        /// no control context is set.
        /// </summary>
        List<string> IRibbonPlotWizardType.FieldDataOptionList(string sFieldName)
        {
            if (sFieldName.CompareTo(_tempUnitFieldId) == 0)
            {
                var unitOptions = new List<string>();
                if (_mvarControlContext != null)
                {
                    // The call is resolved at run time on the dynamic context, and each value it
                    // yields is taken as a unit name string.
                    var validValues = _mvarControlContext.Pot.T.ValidValues("units");
                    foreach (string option in validValues)
                    {
                        unitOptions.Add(option);
                    }
                    return unitOptions;
                }
                else
                    return null;
            }
            else if (sFieldName.CompareTo(_stageOrderFieldId) == 0)
                return new List<string> { _ascending, _descending };
            else if (sFieldName.CompareTo(_stageOnFieldId) == 0)
                return new List<string> { _xAxis, _yAxis };
            else
                return null;
        }

        /// <summary>
        /// Only the unit field is answered; for any other field name, sCurrentVal keeps whatever
        /// the caller passed in.
        /// </summary>
        void IRibbonPlotWizardType.GetFieldData(string sFieldName, ref string sCurrentVal)
        {
            if (sFieldName.CompareTo(_tempUnitFieldId) == 0)
            {
                if (_mvarControlContext != null)
                    sCurrentVal = _mvarControlContext.Pot.T.Units("CurrentUnits");
                else
                    sCurrentVal = "";
            }
        }

        void IRibbonPlotWizardType.SetFieldData(string sFieldName, string sValue)
        {
            // Only stores the chosen unit; it does not rebuild the configuration string.
            if (sFieldName.CompareTo(_tempUnitFieldId) == 0)
                _currentTempUnit = sValue;
        }

        /// <summary>
        /// Returns 0 when the node is not a CxsNode or the case has no NSTAGE value. For example,
        /// the node path "Top.appModelV8.Blocks.DRY." becomes
        /// "Top.appModelV8.Blocks.DRY.Input.NSTAGE".
        /// </summary>
        private int GetNStage()
        {
            int nStage = 0;
            var node = _nodeCxs as CxsNode;
            if (node != null)
            {
                CxsCase cas = node.Case;
                string path = node.Path.TrimEnd('.') + ".Input.NSTAGE";
                if (cas.BatchGet(path, "value") != null)
                {
                    // The cast unboxes, so it needs BatchGet to return a boxed Int32.
                    nStage = (Int32)cas.BatchGet(path, "value");
                }
            }
            return nStage;
        }

        /// <summary>
        /// Derives the block ID by trimming the trailing dot and stripping the known path segments.
        /// For example, "Top.appModelV8.Blocks.DRY." becomes "Top.appModelV8.Blocks.DRY" and then
        /// "DRY".
        /// </summary>
        private string GetBlockID()
        {
            string value = "";
            var node = _nodeCxs as CxsNode;
            if (node != null)
            {
                string path = node.Path;
                path = path.TrimEnd('.');
                try
                {
                    List<string> strList = new List<string> {
                        "Top.appModelV8.", "Blocks.", "Data.", "Controllers."
                    };
                    foreach (var item in strList)
                    {
                        // Replace removes every occurrence of the segment anywhere in the path,
                        // not only at its start.
                        path = path.Replace(item, "");
                    }

                    value = path;
                }
                catch
                {

                }
            }
            // Stays empty when the node is not a CxsNode or an exception is caught above.
            return value;
        }

        void IRibbonPlotWizardType.ShowInputDialog()
        {
        }

        RibbonControlType IRibbonPlotWizardType.GetFieldCtrlType(string sField)
        {
            // The three known fields are shown as combo boxes, matching the option lists
            // FieldDataOptionList provides; any other field becomes an edit box.
            if (sField.CompareTo(_tempUnitFieldId) == 0 || sField.CompareTo(_stageOrderFieldId) == 0 || sField.CompareTo(_stageOnFieldId) == 0)
                return RibbonControlType.Combo;
            else
                return RibbonControlType.Edit;
        }

        void IRibbonPlotWizardType.GetFieldStyle(string sFieldName, ref string sCurrentVal)
        {
        }

        void IRibbonPlotWizardType.SetFieldStyle(string sFieldName, string sValue)
        {
        }

        /// <summary>
        /// Builds "!"-separated "Key:$value" pairs. For example, with block "DRY" and 10 stages,
        /// the string starts "Type:$TimePlot!VarPaths:$TGASOUT!nStage:$10!PlotTitle:$".
        /// </summary>
        private void GetConfigString()
        {
            int nStage = GetNStage();
            string sBlkID = GetBlockID();
            _currentConfigValue = string.Empty;
            _sYAxisName = Localization.WpfPlotWizards.WpfPLDryerResources.VaporTemperature;
            _sTitle = Localization.WpfPlotWizards.WpfPLDryerResources.BlockTitle + " " + Localization.WpfPlotWizards.WpfPLDryerResources.VaporTemperature;
            // The title resource is expected to carry a %ID% placeholder for the block ID; without
            // one, the title is left unchanged.
            _sTitle = _sTitle.Replace("%ID%", sBlkID);
            string plotTitle = _sTitle;
            int idx = plotTitle.IndexOf(':');
            // If the title has no colon, IndexOf returns -1 and Substring(0) keeps the whole
            // title.
            plotTitle = plotTitle.Substring(idx + 1);
            string configstring = "";
            configstring += "Type:$" + sProfilePlot;
            configstring += "!VarPaths:$" + _VarNames;
            configstring += "!nStage:$" + nStage.ToString();

            configstring += "!PlotTitle:$" + plotTitle;
            configstring += "!YAxisNames:$" + _sYAxisName;
            configstring += "!BlockPath:$" + sBlkID;
            configstring += "!TabTitle:$" + _sTitle;
            // Embeds an XML fragment that turns on multiple Y axes, shows the title and hides the
            // legend.
            configstring += "!PlotSettings:$<Scpc ShowMultipleYAxes=\"true\">\r\n\t                    <OtherSettings>\r\n\t\t                    <ShowTitle>true</ShowTitle>\r\n\t\t                    <ShowLegend>false</ShowLegend>\r\n\t                    </OtherSettings>\r\n                    </Scpc>";
            _currentConfigValue = configstring;
        }
        void IRibbonPlotWizardType.GetConfigData(ref string sConfigValue)
        {
            // Stays empty until Context succeeds or SetConfigData is called.
            sConfigValue = _currentConfigValue;
        }

        void IRibbonPlotWizardType.SetConfigData(string sValue)
        {
            // A later successful Context call rebuilds and overwrites this value.
            _currentConfigValue = sValue;
        }

        public bool CheckDataOnly
        {
            get { return _bCheckDataOnly; }
            set { _bCheckDataOnly = value; }
        }
        /// <summary>
        /// Reports the result through ierror: 1 for a null argument, 2 when HNode is not an IHNode,
        /// 3 when HWizardPlot is not an IHWizardPlot, and 0 on success. CxsNode should already be
        /// set, because GetConfigString reads it.
        /// </summary>
        void IRibbonPlotWizardType.Context(object HNode, ref object HWizardPlot, ref int ierror)
        {
           
            // Check input paramaters - exit if they are null
            if (HWizardPlot == null || HNode == null)
            {
                ierror = 1;
                return;
            }
            // Check we can convert incoming context to type we expect (interface exposed by N2004)
            ierror = 2;
            // _context keeps its new value even if the later wizard plot check fails.
            _context = HNode as IHNode;
            if (_context == null) return;

            // Check we can convert incoming HWizardPlot to interface
            // exposed for the plot wizard
            ierror = 3;
            _wizardPlot = HWizardPlot as IHWizardPlot;
            if (_wizardPlot == null) return;

            // The string is built only after both casts succeed, so a failed call leaves the
            // previous configuration in place.
            GetConfigString();
            ierror = 0; // no error, ready to go
        }

        public void UpdateWizardData()
        {
            // Do nothing for now.
        }

        void SetVariables()
        {
            // A single variable path with no separator, written into VarPaths as it stands.
            _VarNames = "TGASOUT";
        }
    }
}

/*
 * A WPF user control that serves as a ribbon plot wizard for a dryer block's solid temperature,
 * answering the host through IRibbonPlotWizardType. The host sets the CXS node, then calls Context
 * with a node and a wizard plot. When Context succeeds, it builds a plot definition string that
 * the host reads back through GetConfigData. Field queries match the field name against localized
 * identifiers: the temperature unit field is a drop-down fed from a dynamic control context, and
 * two style fields offer fixed choices. The size, caption and tooltip members return constants or
 * resource strings.
 */
using AspenTech.AspenCxs;
using AspenTech.AspenPlus.Happ;
using AspenTech.AspenPlus.Infrastructure;
using AspenTech.AspenPlus.Localization.WpfPlotWizards;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using WpfPlotwizard;

namespace WpfPLDryerBatch
{
    [ProgId("WpfPLDryerBatch.SolidTemperature")]
    public partial class SolidTemperature : UserControl, IRibbonPlotWizardType, IPlotWizardTemplate
    {
        public SolidTemperature()
        {
            this.InitializeComponent();
            this._currentConfigValue = string.Empty;
            this._bHasInputDialog = false;
            if (this._imgBitmap == null)
            {
                // The icon is read from an embedded resource stream and wrapped in a Bitmap, which
                // ImageIcon then exposes.
                Stream manifestResourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("WpfPLDryerBatch.Images.temp.ico");
                this._imgBitmap = new Bitmap(manifestResourceStream);
            }
            // Sets the variable path that GetConfigString writes under VarPaths.
            this.SetVariables();
        }

        void IRibbonPlotWizardType.ShowInputDialog()
        {

        }

        void IRibbonPlotWizardType.SetFieldData(string sFieldName, string sValue)
        {
            // Only the temperature unit field is stored, and any other field name is ignored.
            if (sFieldName.CompareTo(this._tempUnitFieldId) == 0)
            {
                this._currentTempUnit = sValue;
            }
        }

        void IRibbonPlotWizardType.GetFieldData(string sFieldName, ref string sCurrentVal)
        {
            // Reports the current units of Pot.T from the dynamic context, or an empty string when
            // there is no context. For other field names, sCurrentVal is left as the caller passed
            // it.
            if (sFieldName.CompareTo(this._tempUnitFieldId) == 0)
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

        List<string> IRibbonPlotWizardType.FieldDataOptionList(string sFieldName)
        {
            // Unit choices are copied from Pot.T.ValidValues("units") into a new list. This
            // returns null when there is no context, and also for any field name that matches none
            // of the three identifiers.
            if (sFieldName.CompareTo(this._tempUnitFieldId) == 0)
            {
                if (_mvarControlContext != null)
                {
                    List<string> unitList = new List<string>();
                    foreach (string unit in _mvarControlContext.Pot.T.ValidValues("units"))
                    {
                        unitList.Add(unit);
                    }
                    return unitList;
                }
                else
                    return null;
            }


            if (sFieldName.CompareTo(this._stageOrderFieldId) == 0)
                return new List<string>() { _ascending, _descending };

            if (sFieldName.CompareTo(this._stageOnFieldId) == 0)
                return new List<string>() { _xAxis, _yAxis };

            return null;
        }
        RibbonControlType IRibbonPlotWizardType.GetFieldCtrlType(string sField)
        {
            // The three known fields are drop-downs, and every other name, including unknown ones,
            // gets a text box.
            if (sField.CompareTo(this._tempUnitFieldId) == 0 || sField.CompareTo(this._stageOrderFieldId) == 0 || sField.CompareTo(this._stageOnFieldId) == 0)
                return RibbonControlType.MV_DropDown;

            return RibbonControlType.MV_TextBox;
        }

        void IRibbonPlotWizardType.GetFieldStyle(string sFieldName, ref string sCurrentVal)
        {

        }

        void IRibbonPlotWizardType.SetFieldStyle(string sFieldName, string sValue)
        {

        }



        void IRibbonPlotWizardType.GetConfigData(ref string sConfigValue)
        {
            // Returns the last value set by SetConfigData or GetConfigString, and an empty string
            // before either has run.
            sConfigValue = this._currentConfigValue;
        }

        void IRibbonPlotWizardType.SetConfigData(string sValue)
        {
            this._currentConfigValue = sValue;
        }

        /// <summary>
        /// Builds the plot definition as entries of the form "Key:$value" joined by "!". The block
        /// ID comes from GetBlockID, so it is empty unless CxsNode was set before Context ran.
        /// </summary>
        private void GetConfigString()
        {
            string strMyBlock = GetBlockID();
            this._currentConfigValue = String.Empty;

            this._sYAxisName = WpfPLDryerResources.SolidTemperature;
            this._sTitle = WpfPLDryerResources.BlockTitle + " " + WpfPLDryerResources.SolidTemperature;
            // Every "%ID%" in the title becomes the block ID.
            this._sTitle = this._sTitle.Replace("%ID%", strMyBlock);

            string plotTitle = this._sTitle;
            // The plot title is the text after the first colon, so for a title "X: Y" it is " Y".
            // With no colon, IndexOf returns -1 and Substring(0) keeps the whole title.
            int pos = plotTitle.IndexOf(':');
            plotTitle = plotTitle.Substring(pos + 1);

            string strPlTimeDefn = "";
            strPlTimeDefn = strPlTimeDefn + "Type:$" + this.sProfilePlot;
            strPlTimeDefn = strPlTimeDefn + "!VarPaths:$" + this._VarNames;
            strPlTimeDefn = strPlTimeDefn + "!PlotTitle:$" + plotTitle;
            strPlTimeDefn = strPlTimeDefn + "!YAxisNames:$" + this._sYAxisName;
            strPlTimeDefn = strPlTimeDefn + "!BlockPath:$" + strMyBlock;
            strPlTimeDefn = strPlTimeDefn + "!TabTitle:$" + this._sTitle;
            // The settings are an XML fragment that enables multiple Y axes, shows the title and
            // hides the legend.
            strPlTimeDefn += "!PlotSettings:$<Scpc ShowMultipleYAxes=\"true\">\r\n\t                    <OtherSettings>\r\n\t\t                    <ShowTitle>true</ShowTitle>\r\n\t\t                    <ShowLegend>false</ShowLegend>\r\n\t                    </OtherSettings>\r\n                    </Scpc>";

            this._currentConfigValue = strPlTimeDefn;
        }

        private string GetBlockID()
        {
            string id = "";
            // A node that is not a CxsNode, or is null, yields an empty ID.
            AspenTech.AspenCxs.CxsNode node = this._nodeCxs as AspenTech.AspenCxs.CxsNode;
            if (node != null)
            {
                string path = node.Path;
                // Trailing dots are trimmed first, and then each listed segment is removed
                // wherever it occurs, in list order. For example, "Top.appModelV8.Blocks.B1."
                // becomes "Top.appModelV8.Blocks.B1", then "Blocks.B1", then "B1".
                path = path.TrimEnd('.');
                try
                {
                    List<string> strList = new List<string>();
                    strList.Add("Top.appModelV8.");
                    strList.Add("Blocks.");
                    strList.Add("Data."); strList.Add("Controllers.");
                    foreach (string item in strList)
                    {
                        path = path.Replace(item, "");
                    }
                    id = path;
                }
                catch
                {

                }
            }
            return id;
        }

        void IRibbonPlotWizardType.Context(object HNode, ref object HWizardPlot, ref int ierror)
        {
            // ierror reports progress: 1 if either argument is null, 2 if HNode is not an IHNode,
            // 3 if HWizardPlot is not an IHWizardPlot, and 0 once the config string is built.
            // _context is kept even when the plot cast fails afterwards.
            if (HWizardPlot == null || HNode == null) { ierror = 1; return; } ierror = 2;
            this._context = HNode as IHNode;
            if (this._context == null) return; ierror = 3;
            this._wizardPlot = HWizardPlot as IHWizardPlot;
            if (this._wizardPlot == null) return; this.GetConfigString(); ierror = 0;
        }

        public void UpdateWizardData()
        {

        }

        public bool CheckDataOnly
        {
            get
            {
                return this._bCheckDataOnly;
            }
            set
            {
                this._bCheckDataOnly = value;
            }
        }


        public void SetCaption(ref string caption)
        {
            // The caption comes from WpfPLBatchSepResources, unlike the other texts, which come
            // from WpfPLDryerResources.
            caption = WpfPLBatchSepResources.Temperature;
        }

        public void SetDefaultHeight(ref double defaultHeight)
        {
            // The default height and width equal the minimum values set below, 380 by 300.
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

        public string TooltipContentForRibbonItem
        {
            get
            {
                return WpfPLDryerResources.TooltipContentForRibbonItem_SolidTemperature;
            }
        }

        public string TooltipHeaderForRibbonItem
        {
            get
            {
                return WpfPLDryerResources.TooltipHeaderForRibbonItem_SolidTemperature;
            }
        }

        private void SetVariables()
        {
            this._VarNames = "TSOLOUT";
        }

        string IRibbonPlotWizardType.TagID
        {
            // Defaults to the SolidTemperature_ID resource until the host assigns a tag.
            get { return this._uniqueId; }
            set { this._uniqueId = value; }
        }

        string IRibbonPlotWizardType.Name
        {
            get { return this._plotName; }
            set { this._plotName = value; }
        }

        object IRibbonPlotWizardType.WizardPlot
        {
            get { return this._wizardPlot; }
            // A value that is not an IHWizardPlot is stored as null.
            set { this._wizardPlot = value as IHWizardPlot; }
        }

        object IRibbonPlotWizardType.CxsNode
        {
            get { return this._nodeCxs; }
            set { this._nodeCxs = value; }
        }

        System.Drawing.Image IRibbonPlotWizardType.ImageIcon
        {
            get { return this._imgBitmap; }
        }

        bool IRibbonPlotWizardType.HasInputDialog
        {
            get { return this._bHasInputDialog; }
        }

        string IRibbonPlotWizardType.HelpFile
        {
            // Help file and help ID are both delegated to PlotwizardHelper.
            get { return this._help.GetHelpFileName(); }
        }

        long IRibbonPlotWizardType.HelpID
        {
            get { return this._help.GetHelpID(); }
        }

        List<string> IRibbonPlotWizardType.SupportedDataFields
        {
            get
            {
                // A new list is returned on each call, and the temperature unit field is the only
                // data field.
                return new List<string>()
                {
                    _tempUnitFieldId
                };
            }
        }

        List<string> IRibbonPlotWizardType.SupportedStyleFields
        {
            get
            {
                // GetFieldStyle and SetFieldStyle have empty bodies, so values for these style
                // fields are neither reported nor kept.
                return new List<string>()
                {
                    _stageOrderFieldId,
                    _stageOnFieldId
                };
            }
        }

        private string _plotName;
        /// <summary>
        /// Because this field is dynamic, Pot.T and its Units and ValidValues calls bind at run
        /// time, and a missing member throws RuntimeBinderException.
        /// </summary>
        private dynamic _mvarControlContext;
        private string _currentTempUnit = string.Empty;
        private object _nodeCxs;
        private System.Drawing.Image _imgBitmap;
        private AspenTech.AspenPlus.Happ.IHNode _context;
        private AspenTech.AspenPlus.Happ.IHWizardPlot _wizardPlot;
        private bool _bHasInputDialog;
        private string _VarNames;
        private bool _bCheckDataOnly;
        private string _currentConfigValue = string.Empty;
        PlotwizardHelper _help = new PlotwizardHelper();
        /// <summary>
        /// Written as the Type entry of the plot definition.
        /// </summary>
        string sProfilePlot = "TimePlot";
        private string _sTitle = string.Empty;
        private string _sYAxisName = string.Empty;

        private string _uniqueId = WpfPLDryerResources.SolidTemperature_ID;

        /// <summary>
        /// Field identifiers are localized resource strings, compared with string.CompareTo, which
        /// is culture-sensitive. The temperature field uses the same resource as the Y-axis name.
        /// </summary>
        private readonly string _tempUnitFieldId = WpfPLDryerResources.SolidTemperature;
        private readonly string _stageOnFieldId = WpfPLDryerResources.Stage_number_on;
        private readonly string _stageOrderFieldId = WpfPLDryerResources.Stage_numbering_order;
        private readonly string _yAxis = WpfPLDryerResources.Y_axis;
        private readonly string _xAxis = WpfPLDryerResources.X_axis;
        private readonly string _ascending = WpfPLDryerResources.Ascending;
        private readonly string _descending = WpfPLDryerResources.Descending;
    }
}

/*
 * A WPF control that a ribbon plot wizard host uses as a time plot of solid moisture for a single
 * block. The host hands it a node and a plot through the interface properties, then calls Context.
 * Context checks both and builds a configuration string from the block ID taken from the node's
 * path. GetConfigData returns that string. The constructor loads an embedded icon and sets the
 * variable name that the configuration string carries. Field queries return fixed option lists for
 * the two stage fields and, for the unit field, values read from the dynamic control context when
 * it is set.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using AspenTech.AspenPlus.Infrastructure;
using AspenTech.AspenPlus.Localization.WpfPlotWizards;
using WpfPlotwizard;
using System.Reflection;

namespace WpfPLDryerBatch
{
	/// <summary>
	/// Interaction logic for SolidMoisture.xaml
	/// </summary>
	[System.Runtime.InteropServices.ProgId("WpfPLDryerBatch.SolidMoisture")]
	public partial class SolidMoisture : UserControl, IRibbonPlotWizardType, IPlotWizardTemplate
	{
		/// <summary>
		/// Holds the last value SetFieldData received for the unit field.
		/// </summary>
		private string _currentTempUnit = string.Empty;
		private AspenTech.AspenPlus.Happ.IHNode _context;
		private AspenTech.AspenPlus.Happ.IHWizardPlot _wizardPlot;
		/// <summary>
		/// Bound dynamically, so Pot.T.ValidValues and Pot.T.Units are resolved only at run time.
		/// When it is null, the unit queries return null or an empty string.
		/// </summary>
		private dynamic _mvarControlContext;
		private string _plotName;
		/// <summary>
		/// Stored by the CxsNode setter; GetBlockID reads a path from it only when it is an
		/// AspenCxs CxsNode.
		/// </summary>
		private object _nodeCxs;
		private string _currentConfigValue = string.Empty;
		private System.Drawing.Image _imgBitmap;
		private bool _bHasInputDialog;
		private PlotwizardHelper _help = new PlotwizardHelper();
		private string _VarNames;
		private bool _bCheckDataOnly;
		/// <summary>
		/// Written as the Type entry of the configuration string.
		/// </summary>
		private string sProfilePlot = "TimePlot";
		private string _sTitle = string.Empty;
		private string _sYAxisName = string.Empty;

		/// <summary>
		/// Not readonly because the TagID setter can replace it.
		/// </summary>
		string _uniqueId = WpfPLDryerResources.SolidMoisture_ID;
		/// <summary>
		/// The unit field's identifier is the same resource string used as the caption and as the Y
		/// axis name.
		/// </summary>
		private readonly string _tempUnitFieldId = WpfPLDryerResources.SolidMoisture;
		private readonly string _stageOnFieldId = WpfPLDryerResources.Stage_number_on;
		private readonly string _stageOrderFieldId = WpfPLDryerResources.Stage_numbering_order;

		private readonly string _yAxis = WpfPLDryerResources.Y_axis;
		private readonly string _xAxis = WpfPLDryerResources.X_axis;
		private readonly string _ascending = WpfPLDryerResources.Ascending;
		private readonly string _descending = WpfPLDryerResources.Descending;

		public SolidMoisture()
		{
			InitializeComponent();
			this._currentConfigValue = string.Empty;
			this._bHasInputDialog = false;
			if (this._imgBitmap == null)
			{
				// If the resource name does not match, GetManifestResourceStream returns null and
				// the Bitmap constructor throws. GDI+ also needs the stream to stay open while the
				// image is in use.
				var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("WpfPLDryerBatch.Images.temp.ico");
				this._imgBitmap = new System.Drawing.Bitmap(stream);
			}
			// Sets _VarNames, which GetConfigString later writes as VarPaths.
			SetVariables();
		}

		#region Returning Metadata Information

		public void SetCaption(ref string caption)
		{
			caption = WpfPLDryerResources.SolidMoisture;
		}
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
		public string TooltipContentForRibbonItem
		{
			get
			{
				return WpfPLDryerResources.TooltipContentForRibbonItem_SolidMoisture;
			}
		}
		public string TooltipHeaderForRibbonItem
		{
			get
			{
				return WpfPLDryerResources.TooltipHeaderForRibbonItem_SolidMoisture;
			}
		}
		#endregion

		#region WizardPlot Interface implementation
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
			// The as cast stores null instead of throwing when the host passes an object of
			// another type.
			set { _wizardPlot = value as AspenTech.AspenPlus.Happ.IHWizardPlot; }
		}

		object IRibbonPlotWizardType.CxsNode
		{
			get { return _nodeCxs; }
			set { _nodeCxs = value; }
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
			get { return _help.GetHelpFileName(); }
		}

		long IRibbonPlotWizardType.HelpID
		{
			get { return _help.GetHelpID(); }
		}

		List<string> IRibbonPlotWizardType.SupportedDataFields
		{
			// Each call builds a new list, so callers may change it freely.
			get { return new List<string> { _tempUnitFieldId }; }
		}

		List<string> IRibbonPlotWizardType.SupportedStyleFields
		{
			get { return new List<string> { _stageOrderFieldId,  _stageOnFieldId}; }
		}

		/// <summary>
		/// Field names are matched with culture-sensitive CompareTo. Unknown names, and the unit
		/// field when no control context is set, yield null.
		/// </summary>
		List<string> IRibbonPlotWizardType.FieldDataOptionList(string sFieldName)
		{
			if (sFieldName.CompareTo(_tempUnitFieldId) == 0)
			{
				var units = new List<string>();
				if (_mvarControlContext != null)
				{
					var temp = _mvarControlContext.Pot.T.ValidValues("units");
					// Each element of the returned collection is cast to string as it is
					// enumerated.
					foreach (string unit in temp)
					{
						units.Add(unit);
					}
					return units;
				}
				else
				{
					return null;
				}
				
			}
			if (sFieldName.CompareTo(_stageOrderFieldId) == 0)
			{
				return new List<string> { _ascending,  _descending };
			}
			if (sFieldName.CompareTo(_stageOnFieldId) == 0)
			{
				return new List<string> { _xAxis, _yAxis };
			}
			return null;
		}

		void IRibbonPlotWizardType.GetFieldData(string sFieldName, ref string sCurrentVal)
		{
			// Only the unit field is answered; for any other field name, sCurrentVal keeps the
			// caller's value.
			if (sFieldName.CompareTo(_tempUnitFieldId) == 0)
			{
				if (_mvarControlContext != null)
				{
					sCurrentVal=_mvarControlContext.Pot.T.Units("CurrentUnits");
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
				this._currentTempUnit = sValue;
			}
		}

		/// <summary>
		/// Example: path "Top.appModelV8.Blocks.B1." is trimmed to "Top.appModelV8.Blocks.B1", then
		/// "Top.appModelV8." and "Blocks." are removed, giving "B1". Replace removes every
		/// occurrence anywhere in the path, not only a leading one. A node that is not a CxsNode
		/// gives an empty string.
		/// </summary>
		private string GetBlockID()
		{
			var sBlockID = "";
			if (this._nodeCxs is AspenTech.AspenCxs.CxsNode)
			{
				var sPath = (this._nodeCxs as AspenTech.AspenCxs.CxsNode).Path;
				// TrimEnd removes every trailing dot, not just one.
				sPath = sPath.TrimEnd(new[] { '.' });

				try
				{
					var appRepl = new List<string> {
											  "Top.appModelV8.",
											  "Blocks.",
											  "Data.",
											  "Controllers.",
										  };
					foreach (var rep in appRepl)
					{
						sPath = sPath.Replace(rep, "");
					}
					sBlockID = sPath;
				}
				catch { }
			}
			return sBlockID;
		}

		void IRibbonPlotWizardType.ShowInputDialog()
		{            
		}

		RibbonControlType IRibbonPlotWizardType.GetFieldCtrlType(string sField)
		{
			// The three known fields are shown as combo lists; any other field name gets an edit
			// box.
			if (sField.CompareTo(_tempUnitFieldId) == 0 || sField.CompareTo(_stageOrderFieldId) == 0  ||sField.CompareTo(_stageOnFieldId) == 0)
			{
				return RibbonControlType.ComboList;
			}
			return RibbonControlType.EditBox;
		}

		void IRibbonPlotWizardType.GetFieldStyle(string sFieldName, ref string sCurrentVal)
		{         
		}

		void IRibbonPlotWizardType.SetFieldStyle(string sFieldName, string sValue)
		{
		}
		
		/// <summary>
		/// Builds "Key:$value" entries joined by "!", for example
		/// "Type:$TimePlot!VarPaths:$MOISOLOUT!...", and stores the result in _currentConfigValue.
		/// </summary>
		private void GetConfigString()
		{
			var blockId = GetBlockID();
			this._currentConfigValue = string.Empty;
			this._sYAxisName = WpfPLDryerResources.SolidMoisture;
			this._sTitle = WpfPLDryerResources.BlockTitle + " " + WpfPLDryerResources.SolidMoisture;
			// When the BlockTitle resource contains %ID%, the block ID is put in its place;
			// otherwise the title is unchanged.
			_sTitle = _sTitle.Replace("%ID%", blockId);
			var plotTitle = _sTitle;
			int pos = 0;
			// The plot title is everything after the first colon. When there is no colon,
			// IndexOf returns -1, so Substring(0) keeps the whole title. Example: "Block B1: Solid
			// moisture" becomes " Solid moisture", with the leading space kept.
			pos = plotTitle.IndexOf(':');
			plotTitle = plotTitle.Substring(pos + 1);
			string sConfigString;
			sConfigString = "Type:$" + sProfilePlot;
			sConfigString = sConfigString + "!VarPaths:$" + this._VarNames;
			sConfigString = sConfigString + "!PlotTitle:$" + plotTitle;
			sConfigString = sConfigString + "!YAxisNames:$" + this._sYAxisName;
			sConfigString = sConfigString + "!BlockPath:$" + blockId;
			sConfigString = sConfigString + "!TabTitle:$" + this._sTitle;
			// This XML fragment turns on multiple Y axes and the title, and hides the legend.
			sConfigString = sConfigString + "!PlotSettings:$" + "<Scpc ShowMultipleYAxes=\"true\">\r\n\t" +
						"                    <OtherSettings>\r\n\t" +
						"\t                    <ShowTitle>true</ShowTitle>\r\n\t" +
						"\t                    <ShowLegend>false</ShowLegend>\r\n\t" +
						"                    </OtherSettings>\r\n" +
						"                    </Scpc>";
			this._currentConfigValue = sConfigString;
		}

		void IRibbonPlotWizardType.GetConfigData(ref string sConfigValue)
		{
			sConfigValue = this._currentConfigValue;
		}

		void IRibbonPlotWizardType.SetConfigData(string sValue)
		{
			// Replaces the stored string; a later Context call rebuilds it and overwrites this
			// value.
			this._currentConfigValue = sValue;
		}

		public bool CheckDataOnly
		{
			get { return this._bCheckDataOnly; }
			set { this._bCheckDataOnly = value; }
		}

		void IRibbonPlotWizardType.Context(object HNode, ref object HWizardPlot, ref int ierror)
		{
			// Error codes: 1 means either argument is null, 2 means HNode is not an IHNode, 3
			// means HWizardPlot is not an IHWizardPlot, and 0 means the configuration string was
			// built. Because each code is set before its step, an early return leaves the code of
			// the step that failed.
			if ((HWizardPlot == null) || (HNode == null))
			{
				ierror = 1;
				return;
			}
			ierror = 2;
			this._context = HNode as AspenTech.AspenPlus.Happ.IHNode;
			if (this._context == null) { return; }
			ierror = 3;
			this._wizardPlot = HWizardPlot as AspenTech.AspenPlus.Happ.IHWizardPlot;
			if (this._wizardPlot == null) { return; }
			GetConfigString();
			ierror = 0;
		}

		public void UpdateWizardData()
		{
		}
		#endregion

		#region Private Methods

		private void SetVariables()
		{
			// This name is the VarPaths value of every configuration string built by
			// GetConfigString.
			this._VarNames = "MOISOLOUT";
		}
		#endregion
	}
}

/*
 * Offers a ribbon plot-wizard type that lets the user pick time-profile variables of a dryer block
 * and turns the picks into a configuration string for a time plot. The host sets CxsNode and then
 * calls Context, which reads the block's time-profile variable list from the active document's
 * data tree, maps known keys to display names and fills the curve list. ShowInputDialog then shows
 * the control in a modal template window. OK maps the checked display names back to variable keys
 * and builds the string that GetConfigData returns, while Cancel clears it. The two style fields
 * read and write ReverseXAxis and SwapAxises on the wizard plot's plot value.
 */
namespace WpfPLDryerBatch
{
   using System.Collections.Generic;
   using System.Windows;
   using System.Windows.Controls;
   using System.Windows.Input;
   using System.IO;
   using System.Reflection;
   using System;
   using System.Runtime.InteropServices;
   using AspenTech.AspenPlus.Happ;
   using AspenTech.AspenCxs;
   using AspenTech.AspenPlus.Infrastructure;
   using System.Diagnostics.CodeAnalysis;
   using AspenTech.AspenPlus.MMControls;
   using WpfPlotwizard;
   using AspenTech.AspenPlus.Localization.WpfPlotWizards;
   using System.Linq;
   using System.Text;
   using AspenTech.Adb.Interfaces;
   using AspenTech.Adb.AdsAccessor;


   [ProgId("WpfPLDryerBatch.CustomTimeProfile")]
   public partial class CustomTimeProfile : UserControl, IRibbonPlotWizardType, IPlotWizardTemplate
   {
 
      /// <summary>
      /// Static commands shared by every instance; each constructor binds them to this instance's
      /// handlers, so the dialog's buttons route to whichever control is hosted.
      /// </summary>
      public static RoutedCommand OKCommand = new RoutedCommand();
      public static RoutedCommand CancelCommand = new RoutedCommand();
      /// <summary>
      /// Set by Context; GetFieldStyle and SetFieldStyle cast _wizardPlot.PlotVal, so Context or
      /// the WizardPlot setter must run before them.
      /// </summary>
      private IHNode _context;              
      private IHWizardPlot _wizardPlot;
      private object _mvarControlContext;
      private string _BlockId;
      private string _BlockPath;
      private object _host;
      private object _varProfService;
      private string _plotName;
      private object _nodeCxs;
      private System.Drawing.Image _imgBitmap;
      private bool _bHasInputDialog;
      private bool _bCheckDataOnly;
      /// <summary>
      /// The result the host reads through GetConfigData; empty means nothing was chosen, because
      /// ShowInputDialog resets it and Cancel clears it.
      /// </summary>
      private string _currentConfigValue = string.Empty;
      /// <summary>
      /// Supplies the help file name and topic ID for the ribbon and dialog, and is also used to
      /// close the dialog form.
      /// </summary>
      PlotwizardHelper _help = new PlotwizardHelper("plotwiz.chm", 11);
      /// <summary>
      /// Written after "Type:$" at the start of every configuration string.
      /// </summary>
      private string sProfilePlot = "TimePlot";
      private string _sProfileConfig = string.Empty;
      private string _VarName = string.Empty;
      private string _sTitle = string.Empty;
      private string _sTitleID = string.Empty;
      private string _sYAxisName = string.Empty;
      private List<string> _selectedCurves = new List<string>();
      /// <summary>
      /// Default tag ID, kept until the host assigns one through TagID.
      /// </summary>
      private string _uniqueId = "CustomTimePlot";
      /// <summary>
      /// These resource strings serve both as style-field IDs and as the option texts, so the field
      /// methods match them with string.CompareTo, which is culture-sensitive.
      /// </summary>
      readonly string _stageOnFieldId = WpfPLDryerResources.Stage_number_on;
      readonly string _stageOrderFieldId = WpfPLDryerResources.Stage_numbering_order;
      readonly string _yAxis = WpfPLDryerResources.Y_axis;
      readonly string _xAxis = WpfPLDryerResources.X_axis;
      readonly string _ascending = WpfPLDryerResources.Ascending;
      readonly string _descending = WpfPLDryerResources.Descending;
      /// <summary>
      /// Maps variable keys found under the block's time-profile list to display names.
      /// SetDicForDryer adds COMDRYRATE_ entries to this instance's copy, and GetConfigString looks
      /// keys up by display name with FirstOrDefault, so if two keys share a display name the first
      /// one wins.
      /// </summary>
      Dictionary<string, string> DryerBlockAdsVariableDisplayDic = new Dictionary<string, string>()
      {
         {"TSOLOUT",WpfPLDryerResources.SolidTemperature },
         {"TGASOUT",WpfPLDryerResources.VaporTemperature},
         {"MOISOLOUT", WpfPLDryerResources.SolidMoisture },
         {"MOIGASOUT",WpfPLDryerResources.VaporMoisture },
         {"TOTEVARATE",WpfPLDryerResources.UnitField },
         {"TOTALEVARATETRUE",WpfPLDryerResources.TotalEvaporationRate },
         {"MOICONTCHANGERATE",WpfPLDryerResources.MoiContentChangeRate }
      };

      public CustomTimeProfile()
      {
         InitializeComponent();
         _bHasInputDialog = true;

         if (_imgBitmap == null)
         {
            const string CUSTOM_PLOT_RESOURCE_IMG = "WpfPLDryerBatch.Images.Custom1Plot.ico";

            Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(CUSTOM_PLOT_RESOURCE_IMG);
            _imgBitmap = System.Drawing.Image.FromStream(stream);
         }
         // CanExecuteOKCommand also keeps the check-all box in step with the curve checks, since
         // WPF re-queries it whenever command state may change.
         var okCommandBinding = new CommandBinding(OKCommand, ExecuteOKCommand, CanExecuteOKCommand);
         var cancelCommandBinding = new CommandBinding(CancelCommand, ExecuteCancelCommand);
         this.CommandBindings.Add(okCommandBinding);
         this.CommandBindings.Add(cancelCommandBinding);
         CurveList.Header = WpfPLDryerResources.Sel_Var;
      }

      public void SetCaption(ref string caption)
      {
         caption = WpfPLDryerResources.CustomTimeProfile;
      }

      /// <summary>
      /// Each size setter overwrites the host's ref value: default 300 wide by 200 high, and those
      /// are also the minimums.
      /// </summary>
      public void SetDefaultHeight(ref double defaultHeight)
      {
         defaultHeight = 200;
      }

      public void SetDefaultWidth(ref double defaultWidth)
      {
         defaultWidth = 300;
      }

      public void SetMinHeight(ref double minHeight)
      {
         minHeight = 200;
      }

      public void SetMinWidth(ref double minWidth)
      {
         minWidth = 300;
      }

      public string TooltipContentForRibbonItem
      {
         get
         {
            return WpfPLDryerResources.TooltipContentForRibbonItem_CustomPlot;
         }
      }
      public string TooltipHeaderForRibbonItem
      {
         get
         {
            return WpfPLDryerResources.TooltipHeaderForRibbonItem_CustomPlot;
         }
      }

      #region Implementation of IRibbonPlotWizardType
      // This the tag ID  that is used to serialize the plot settings
      string IRibbonPlotWizardType.TagID
      {
         get { return _uniqueId; }
         set { _uniqueId = value; }
      }

      // The PlotName reperesents the plot type and shows up on the header on the user interface when user picks a plot type
      string IRibbonPlotWizardType.Name { get { return _plotName; } set { _plotName = value; } }


      // The WizardPlot provides the interface for the RibbonPlotWizardType to set and retreive value from/to.
      // This interface is typically provided by the Aspen Plus GUI Application and used by the RibbonPlotWizardType to 
      // achieve the necessary plotting features through this interface
      object IRibbonPlotWizardType.WizardPlot
      {
         get { return _wizardPlot; }
         // The 'as' cast stores null when the host passes an object that does not implement
         // IHWizardPlot.
         set { _wizardPlot = value as IHWizardPlot; }
      }

      // The CxsNode provides the interface for the RibbonPlotWizardType to get the unique serialization ID. 
      // This ID is used to serialize the plot type information such as the line draw type.
      // This interface is typically provided by the Aspen Plus GUI Application context.
      object IRibbonPlotWizardType.CxsNode
      {
         get { return _nodeCxs; }
         set { _nodeCxs = value; }
      }

      // This is the Icon that appears on the ribbon button
      System.Drawing.Image IRibbonPlotWizardType.ImageIcon
      {
         get { return _imgBitmap; }
      }

      // Whether the RibbonPlotWizardType has an input dialog that needs to be collect inputs for the type.
      // If this value is true, the ribbon plot wizard user interface will invoke the ShowInputDialog to get the control
      // from the RibbonPlotWizardType object
      bool IRibbonPlotWizardType.HasInputDialog
      {
         get
         {
            return _bHasInputDialog;
         }
      }

      // Return the help file for the Ribbon plot wizard type
      string IRibbonPlotWizardType.HelpFile
      {
         get { return _help.GetHelpFileName(); }
      }

      // Return the help unique Identifier Topic ID for the Ribbon plot wizard type
      long IRibbonPlotWizardType.HelpID
      {
         get { return _help.GetHelpID(); }
      }

      // Their is no Data panel to all a SupportedDataFields must return 
      List<string> IRibbonPlotWizardType.SupportedDataFields
      {
         get
         {
            // A new empty list on each call, so the ribbon shows no data fields for this type.
            return new List<string>();
         }
      }

      // All the supported interface associated with styles of this plot type
      List<string> IRibbonPlotWizardType.SupportedStyleFields
      {
         get
         {
            var lsFields = new List<string>() { _stageOrderFieldId, _stageOnFieldId };
            return lsFields;
         }
      }

      // List of options for each supported style field
      List<string> IRibbonPlotWizardType.FieldDataOptionList(string sFieldName)
      {
         // Returns the combo options for the two style fields, and null for any other field name.
         if (sFieldName.CompareTo(_stageOrderFieldId) == 0)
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
      /// Left empty along with SetFieldData, because SupportedDataFields reports no data fields.
      /// </summary>
      void IRibbonPlotWizardType.GetFieldData(string sFieldName, ref string sCurrentVal)
      {
      }

      void IRibbonPlotWizardType.SetFieldData(string sFieldName, string sValue)
      {
      }

      /// <summary>
      /// Derives the block ID from the CxsNode path by trimming trailing dots and deleting fixed
      /// segments. Replace deletes every occurrence, not only a leading one:
      /// "Top.appModelV8.Blocks.H1.Data.Blocks.B1." becomes "H1.B1". Returns an empty string when
      /// no CxsNode is set.
      /// </summary>
      private string GetBlockID()
      {
         string blockID = "";
         CxsNode n = _nodeCxs as CxsNode;
         if (n != null)
         {
            string path = n.Path;

            path = path.TrimEnd('.');
            try
            {
               List<string> pat = new List<string>();
               pat.Add("Top.appModelV8.");
               pat.Add("Blocks.");
               pat.Add("Data.");
               pat.Add("Controllers.");

               foreach (string s in pat)
               {
                  path = path.Replace(s, "");
               }

               blockID = path;
            }
            catch { }
         }

         return blockID;
      }

      void IRibbonPlotWizardType.ShowInputDialog()
      {
         // Cleared first so a dialog closed without OK leaves GetConfigData returning empty.
         _currentConfigValue = string.Empty;
         PlotWizardTemplate frmPlotWizard = new PlotWizardTemplate();
         frmPlotWizard.Content = this;
         MMHelp.SetHelpFile(frmPlotWizard, _help.GetHelpFileName());
         MMHelp.SetHelpId(frmPlotWizard, (int)_help.GetHelpID());
         frmPlotWizard.Cursor = System.Windows.Input.Cursors.Arrow;
         frmPlotWizard.WindowStartupLocation = WindowStartupLocation.CenterScreen;
         try
         {
            // Blocks until the OK or Cancel handler closes the form through _help.CloseForm.
            frmPlotWizard.ShowDialog();
         }
         catch (Exception)
         {
            // A failure while showing the dialog is swallowed after closing the form, so the host
            // sees whatever configuration is current.
            frmPlotWizard.Close();
         }
         // Detaches the control because a WPF element can have only one logical parent; without
         // this, the next ShowInputDialog could not host it in a new window.
         frmPlotWizard.Content = null;
      }

      RibbonControlType IRibbonPlotWizardType.GetFieldCtrlType(string sField)
      {
         // Both style fields appear as combo boxes whose items come from FieldDataOptionList.
         if (sField.CompareTo(_stageOrderFieldId) == 0 || sField.CompareTo(_stageOnFieldId) == 0)
         {
            return RibbonControlType.Combo;
         }
         // All others will be a normal Button
         return RibbonControlType.Button;
      }

      void IRibbonPlotWizardType.GetFieldStyle(string sFieldName, ref string sCurrentVal)
      {
         if (sFieldName.CompareTo(_stageOrderFieldId) == 0)
         {
            // Descending is shown when the X axis is reversed; needs _wizardPlot set by Context or
            // the WizardPlot setter.
            if (((IHPlotVal)_wizardPlot.PlotVal).ReverseXAxis)
            {
               sCurrentVal = _descending;
            }
            else
               sCurrentVal = _ascending;
         }
         else if (sFieldName.CompareTo(_stageOnFieldId) == 0)
         {
            if (((IHPlotVal)_wizardPlot.PlotVal).SwapAxises)
               sCurrentVal = _yAxis;
            else
               sCurrentVal = _xAxis;
         }
      }

      /// <summary>
      /// Any value other than the ascending text reverses the X axis, and any value other than the
      /// Y-axis text turns axis swapping off; for example "Descending" sets ReverseXAxis to true.
      /// </summary>
      void IRibbonPlotWizardType.SetFieldStyle(string sFieldName, string sValue)
      {
         if (sFieldName.CompareTo(_stageOrderFieldId) == 0)
         {
            if (sValue.CompareTo(_ascending) == 0)
            {
               ((IHPlotVal)_wizardPlot.PlotVal).ReverseXAxis = false;
            }
            else
            {
               ((IHPlotVal)_wizardPlot.PlotVal).ReverseXAxis = true;
            }
         }
         else if (sFieldName.CompareTo(_stageOnFieldId) == 0)
         {
            if (sValue.CompareTo(_yAxis) == 0)
               ((IHPlotVal)_wizardPlot.PlotVal).SwapAxises = true;
            else
               ((IHPlotVal)_wizardPlot.PlotVal).SwapAxises = false;
         }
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
            _bCheckDataOnly = value;
         }
      }
      /// <summary>
      /// Requires CxsNode to be set before the call. ierror is raised step by step, so a nonzero
      /// result tells which step stopped it; 0 means the curve list was filled and the type is
      /// usable, which is the test the manager's DoesPlotTypeHaveData applies.
      /// </summary>
      void IRibbonPlotWizardType.Context(object HNode, ref object HWizardPlot, ref int ierror)
      {
         ierror = 1;  //E_INVALIDARG
         if (HWizardPlot == null || HNode == null)
            return;
         ierror = 2;  //E_INTERFACENOTSUPPORTED
         _context = HNode as IHNode;
         _wizardPlot = HWizardPlot as IHWizardPlot;
         if (_context == null || _wizardPlot == null)
            return;

         ierror = 3;   //E_INVALIDSTATE
         CxsNode n = _nodeCxs as CxsNode;
         if (n == null)
            return;
         string path = n.Path;
         // Registers any component drying-rate keys first, so the mapping loop below finds their
         // display names.
         List<string> adsProfileNodeChildren = GetAdsProfileNodeChildren(path);
         SetDicForDryer(adsProfileNodeChildren);

         ierror = 4;  //FAIL
         List<string> showVariables = new List<string>();
         if (adsProfileNodeChildren.Count == 0)
         {
            // With no children found, every display name the dictionary holds at this point is
            // offered.
            showVariables = DryerBlockAdsVariableDisplayDic.Values.ToList();
         }
         else
         {
            foreach (var variable in adsProfileNodeChildren)
            {
               if (DryerBlockAdsVariableDisplayDic.Keys.Contains(variable))
               {
                  showVariables.Add(DryerBlockAdsVariableDisplayDic[variable]);
               }
               else
               {
                  // Unknown keys are shown as raw text; GetConfigString then uses that same text
                  // as the variable path.
                  showVariables.Add(variable);
               }
            }
         }
         CurveList.SetCurves(showVariables.ToArray());

         _bHasInputDialog = true;
         ierror = 0;
      }

      /// <summary>
      /// Adds a display entry per COMDRYRATE_ key, e.g. "COMDRYRATE_WATER" is shown as the
      /// ComponentDryingRate text followed by "(WATER)". The existence check keeps repeated Context
      /// calls from adding a duplicate key.
      /// </summary>
      private void SetDicForDryer(List<string> varList)
      {
         foreach (var item in varList)
         {
            if (item.StartsWith("COMDRYRATE_"))
            {
               var tempName = item.Replace("COMDRYRATE_", "");
               var displayName = $"{WpfPLDryerResources.ComponentDryingRate} ({tempName})";
               if (!DryerBlockAdsVariableDisplayDic.Keys.Contains(item))
               {
                  DryerBlockAdsVariableDisplayDic.Add(item, displayName);
               }
            }
         }
      }

      /// <summary>
      /// Rebuilds the node path in the document's data tree:
      /// "Top.appModelV8.Blocks.H1.Data.Blocks.B1.Data." becomes segments H1 and B1. Every segment
      /// but the last adds ".SubFlowsheets.Simulation", giving
      /// "Flowsheet.Blocks.H1.SubFlowsheets.Simulation.Blocks.B1.VarListTimeProfile.profileList.#0.VarList".
      /// Returns an empty list when no segments remain.
      /// </summary>
      private List<string> GetAdsProfileNodeChildren(string nodePath)
      {
         var resultList = new List<string>();
         var sourcePath = nodePath
             .Replace("Top.appModelV8.", "")
             .Replace("Blocks.", "")
             .Replace("Data.", "")
             .Split('.')
             .Where(x => !string.IsNullOrWhiteSpace(x))
             .ToList();
         if (sourcePath.Count > 0)
         {
            StringBuilder nodeBuilder = new StringBuilder("Flowsheet");
            if (sourcePath.Count == 1)
            {
               nodeBuilder.Append($".Blocks.{sourcePath[0]}");
            }
            else
            {
               for (int i = 0; i < sourcePath.Count; i++)
               {
                  if (i != sourcePath.Count - 1)
                  {
                     nodeBuilder.Append($".Blocks.{sourcePath[i]}");
                     nodeBuilder.Append(".SubFlowsheets.Simulation");
                  }
                  else
                  {
                     nodeBuilder.Append($".Blocks.{sourcePath[i]}");
                  }
               }
            }
            nodeBuilder.Append(".VarListTimeProfile.profileList.#0.VarList");
            // Reads from the active document, not from _context, and only from the first profile
            // entry (#0).
            IAdbTop adbTop = SystemEnvironment.GetActiveDocAdbTop();
            IAccessor accessor = new Accessor();
            accessor.Attach(adbTop);
            AccessorElement element = accessor.ObjectAtPath(null, nodeBuilder.ToString());
            var children = accessor.Children(element);
            foreach (AccessorElement item in children)
            {
               // Each child's attribute becomes one variable key in the result.
               resultList.Add(item.attribute);
            }
         }
         return resultList;
      }

      /// <summary>
      /// Builds a "!"-separated list of "Name:$value" pairs: "Type:$TimePlot", then for each
      /// selected name a VarPaths, YAxisNames and YAxisGroup triple, then the title, block path,
      /// tab title and plot settings. Each selected variable gets its own Y-axis group.
      /// </summary>
      private string GetConfigString(List<string> componentIDList)
      {
         string blockID = GetBlockID();

         _currentConfigValue = string.Empty;
         _sTitle = $"{WpfPLDryerResources.BlockTitle} {WpfPLDryerResources.CustomTimeProfile}";
         // The block title resource holds an "%ID%" placeholder that is replaced with the block
         // ID.
         _sTitle = _sTitle.Replace("%ID%", blockID);
         string plotTitle = _sTitle;

         // must stop before :
         int index = plotTitle.IndexOf(':');

         // truncate
         plotTitle = plotTitle.Substring(index + 1);

         string configValue = "";
         configValue += "Type:$" + sProfilePlot;
         foreach (var displayItem in componentIDList)
         {
            var keyValue = DryerBlockAdsVariableDisplayDic.FirstOrDefault(p => p.Value.Equals(displayItem));
            // FirstOrDefault returns a default pair with a null key when no display name matches,
            // which sends the item to the raw-text branch.
            if (!string.IsNullOrEmpty(keyValue.Key))
            {
               configValue += "!VarPaths:$" + keyValue.Key;
               configValue += "!YAxisNames:$" + keyValue.Value;
               configValue += "!YAxisGroup:$" + keyValue.Value;
            }
            else
            {
               configValue += "!VarPaths:$" + displayItem;
               configValue += "!YAxisNames:$" + displayItem;
               configValue += "!YAxisGroup:$" + displayItem;
            }
         }
         configValue += "!PlotTitle:$" + plotTitle;
         configValue += "!BlockPath:$" + blockID;
         configValue += "!TabTitle:$" + _sTitle;
         // These plot settings turn on multiple Y axes, the title and the legend.
         configValue += "!PlotSettings:$<Scpc ShowMultipleYAxes=\"true\">\r\n\t                    <OtherSettings>\r\n\t\t                    <ShowTitle>true</ShowTitle>\r\n\t\t                    <ShowLegend>true</ShowLegend>\r\n\t                    </OtherSettings>\r\n                    </Scpc>";
         _currentConfigValue = configValue;

         return _currentConfigValue;
      }

      public void UpdateWizardData()
      {
      }

      /// <summary>
      /// Collects the display texts of the checked curves and unchecks every curve, so the next
      /// dialog opens with nothing selected. It then stores the configuration and closes the form
      /// with a true result.
      /// </summary>
      private void ExecuteOKCommand(object sender, ExecutedRoutedEventArgs e)
      {
         List<string> curves = new List<string>();
         foreach (var item in CurveList.Curves)
         {
            if (item.IsChecked)
            {
               curves.Add(item.Text);
            }
            item.IsChecked = false;
         }
         _currentConfigValue = GetConfigString(curves);
         _help.CloseForm(this, true);
      }
      /// <summary>
      /// Enables OK only when at least one curve is checked. It also syncs the check-all box: with
      /// 3 of 3 checked it is set; with 2 of 3 it is cleared, and the two captured selections are
      /// applied again.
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
            var curvesChecked = CurveList.GetSelectedCurves();
            CurveList.IsCheckAll = false;
            CurveList.SetSelectedCurves(curvesChecked);
         }
         e.CanExecute = selectedCurveCount != 0;
      }

      private void ExecuteCancelCommand(object sender, ExecutedRoutedEventArgs e)
      {
         // Clears the title and configuration so the host gets an empty string for a cancelled
         // dialog.
         _currentConfigValue = string.Empty;
         _sYAxisName = string.Empty;
         _sTitle = string.Empty;
         _help.CloseForm(this, false);
      }
      #endregion
   }
}

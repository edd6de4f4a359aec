/*
 * A WPF user control acts as a ribbon plot wizard that fills an AdhocPlot with one profile series:
 * the "MOISOLOUT" values as the independent variable and the "TOTEVARATE" values as the dependent
 * one. The host first assigns a Cxs node through CxsNode and then calls Context with a node and a
 * plot. Context takes the plot's Unity container, attaches an accessor to the active document's
 * database and calls UpdateData. UpdateData maps the node's path to a "Flowsheet…profileList" path
 * and reads one point from each numbered child of that list. Most other interface members return
 * fixed values or do nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;
using AspenTech.AspenPlus.Infrastructure;
using WpfPlotwizard;
using System.Reflection;
using System.IO;
using AspenTech.AspenPlus.Localization.WpfPlotWizards;
using AspenTech.AspenPlus.MMControls;
using AspenTech.AspenPlus.MMControls.Plotting;
using AspenTech.AspenCxs;
using AspenTech.AspenCxs.CxsViewModel;
using AspenTech.Adb.AdsAccessor;
using Unity;
using AspenTech.Adb.Interfaces;
using System.Runtime.InteropServices;
using AspenTech.AspenPlus.Happ;

namespace WpfPLDryerBatch
{
    /// <summary>
    /// The attribute ties this module to the ribbon wizard manager type named in it.
    /// </summary>
    [RibbonPlotWizardMgr("WpfPLDryerBatch.RibbonPlotWizardMgr", typeof(WpfPLDryerBatch.RibbonPlotWizardMgr))]
    public class BatchSepPlotWizardModule : WpfPlotWizardsHelper.PlotModuleBase
    {
        public BatchSepPlotWizardModule()
        {

        }
    }

    [ProgId("WpfPLDryerBatch.DryingCurve")]
    public partial class DryingCurve : UserControl, IRibbonPlotWizardType

    {
        private IHNode _context;
        private IHWizardPlot _wizardPlot;
        public AdhocPlot PlotValues;
        /// <summary>
        /// Holds whatever the host assigns through CxsNode; Context fills data only when this is
        /// non-null, and PlotVariablesFromSelection reads it as a CxsNode.
        /// </summary>
        private object _nodeCxs;
        private System.Drawing.Image _imgBitmap;
        private PlotwizardHelper _help = new PlotwizardHelper();
        /// <summary>
        /// Never set to true in this class, so the host is told there is no input dialog.
        /// </summary>
        private bool _bHasInputDialog;


        /// <summary>
        /// Returned by GetConfigData; SetConfigData ignores its argument, so this stays
        /// "Traditional".
        /// </summary>
        string sProfilePlot = "Traditional";
        private string _uniqueId = "DryingCurve";
        private string _plotName = WpfPLDryerResources.DryingCurve;
        private readonly string _tempUnitFieldId = WpfPLDryerResources.DryingCurve;
        string[] _VarNames;

        /// <summary>
        /// This and the three database fields below stay null until Context runs with a node
        /// assigned; PlotVariablesFromSelection needs them.
        /// </summary>
        private IUnityContainer _unityContainer;
        private IAdbTop adbTop;
        private IAccessor accessorTop;
        private IAdbUnitsProvider adbUnitsProvider;
        private Dictionary<string, string> varDic = null;
        private bool _bCheckDataOnly = false;

        public DryingCurve()
        {
            InitializeComponent(); _bHasInputDialog = false;
             if (_imgBitmap == null)
            {
                // GetManifestResourceStream returns null if the resource name does not match, and
                // the Bitmap constructor then throws.
                Stream iconStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("WpfPLDryerBatch.Images.temp.ico");
                _imgBitmap = new System.Drawing.Bitmap(iconStream);
            }
        }

        /// <summary>
        /// Attaches a new Accessor to the active document's top database object so profile entries
        /// can be looked up by path. The units provider comes from _unityContainer, which must
        /// already be set.
        /// </summary>
        private void ConfigAdsAccessor()
        {
            adbTop = SystemEnvironment.GetActiveDocAdbTop();
            accessorTop = new Accessor();
            accessorTop.Attach(adbTop);
            adbUnitsProvider = _unityContainer.Resolve<IAdbUnitsProvider>();
        }

        public string TooltipContentForRibbonItem
        {
            get { return WpfPLDryerResources.TooltipContentForRibbonItem_DryingCurve; }
        }

        public string TooltipHeaderForRibbonItem
        {
            get { return WpfPLDryerResources.TooltipHeaderForRibbonItem_DryingCurve; }
        }

        /// <summary>
        /// The host may overwrite the tag and name through these setters.
        /// </summary>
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

        /// <summary>
        /// Both field lists are empty, so the host gets no data or style fields to edit, and the
        /// field getters and setters below do nothing.
        /// </summary>
        List<string> IRibbonPlotWizardType.SupportedDataFields
        {
            get
            {
                return new List<string>();
            }
        }

        List<string> IRibbonPlotWizardType.SupportedStyleFields
        {
            get
            {
                return new List<string>();
            }
        }

        List<string> IRibbonPlotWizardType.FieldDataOptionList(string sFieldName)
        {
            return new List<string>();
        }

        void IRibbonPlotWizardType.GetFieldData(string sFieldName, ref string sCurrentVal)
        { }

        void IRibbonPlotWizardType.SetFieldData(string sFieldName, string sValue)
        {
        }

        void IRibbonPlotWizardType.ShowInputDialog()
        {
        }

        /// <summary>
        /// Every field reports the Literal control type.
        /// </summary>
        RibbonControlType IRibbonPlotWizardType.GetFieldCtrlType(string sField)
        {
            return RibbonControlType.Literal;
        }

        void IRibbonPlotWizardType.GetFieldStyle(string sFieldName, ref string sCurrentVal)
        {
        }

        void IRibbonPlotWizardType.SetFieldStyle(string sFieldName, string sValue)
        {
        }

        void IRibbonPlotWizardType.GetConfigData(ref string sConfigValue)
        {
            sConfigValue = sProfilePlot;
        }

        void IRibbonPlotWizardType.SetConfigData(string sValue)
        {
        }

        public Boolean CheckDataOnly { get { return _bCheckDataOnly; } set { _bCheckDataOnly = value; } }

        /// <summary>
        /// Error codes: 1 means no node and 2 means no plot object. Data is filled only when a Cxs
        /// node was assigned beforehand. A plot that is not an AdhocPlot or has no container
        /// then returns early with 2, as it can hold no data.
        /// </summary>
        void IRibbonPlotWizardType.Context(object HNode, ref object HWizardPlot, ref int ierror)
        {
            if (HNode == null)
            {
                ierror = 1;
                return;
            }
            if (HWizardPlot == null)
            {
                ierror = 2;
                return;
            }

            // Without an assigned node the plot is left untouched and the call still reports 0.
            if (_nodeCxs != null)
            {
                AdhocPlot plot = HWizardPlot as AdhocPlot;
                if (plot == null || plot.UnityContainer == null)
                {
                    ierror = 2;
                    return;
                }

                // Set before ConfigAdsAccessor, which resolves from this container.
                _unityContainer = plot.UnityContainer;
                ConfigAdsAccessor();

                if (plot != null)
                    UpdateData(plot);

                // Hands the cast plot back through the ref parameter.
                HWizardPlot = plot;
            }

            ierror = 0;
        }

        /// <summary>
        /// Both series read the same profile list, so the independent point and the dependent point
        /// taken from child i form one pair. Each call to PlotVariablesFromSelection recomputes the
        /// profile path.
        /// </summary>
        private void UpdateData(AdhocPlot PlotValues)
        {

            // Marks the plot as backed by database profile data.
            PlotValues.isAdsPlot = true;

            #region indepvar

            List<PlotVariableDescriptor> selection = new List<PlotVariableDescriptor>();

            PlotVariablesFromSelection(selection, "MOISOLOUT", WpfPLDryerResources.SolidMoisture);

            PlotValues.SetIndependentVariable(selection, WpfPLDryerResources.SolidMoisture);

            #endregion

            #region depvar

            List<List<PlotVariableDescriptor>> selections = new List<List<PlotVariableDescriptor>>();

            List<PlotVariableDescriptor> dependentSelection = new List<PlotVariableDescriptor>();

            PlotVariablesFromSelection(dependentSelection,"TOTEVARATE",WpfPLDryerResources.UnitField);
            selections.Add(dependentSelection);


            // One name is given for the single dependent series.
            PlotValues.SetDependentVariable(selections, new List<string> { "TOTEVARATE" });
            #endregion

        }

        private void PlotVariablesFromSelection(List<PlotVariableDescriptor> selection, string key, string name)
        {


            // If the assigned node is not a CxsNode, node is null and reading node.Path throws
            // NullReferenceException.
            CxsNode node = _nodeCxs as CxsNode;


            // Uses the enclosing block when the node lies below one, so a stream under a block's
            // subobjects reads that block's profile. Otherwise it uses the node's own path.
            string parentBlockPath = GetParentBlockPath(node.Path);
            string profilePath = string.Empty;
            if (!string.IsNullOrEmpty(parentBlockPath))
            {
                profilePath = GetAdsProfilePath(parentBlockPath);

            }
            else
            {
                profilePath = GetAdsProfilePath(node.Path);
            }
            var adsElement = accessorTop.ObjectAtPath(null, profilePath);
            // Profile children are addressed from 1 to this count, so the loop is 1-based.
            int number = accessorTop.NumberOfChildren(adsElement);

            for (int i = 1; i <= number; i++)
            {

                // For example, with profilePath
                // "Flowsheet.Blocks.B1.VarListTimeProfile.profileList", i = 2 and key "MOISOLOUT",
                // this gives
                // "Flowsheet.Blocks.B1.VarListTimeProfile.profileList.2.VarList.MOISOLOUT.VarValue".
                string ensemblePath = string.Format("{0}.{1}.VarList.{2}.VarValue", profilePath, i, key);
                var element = accessorTop.ObjectAtPath(null, ensemblePath);
                // Units come from the element's unit row, or stay empty when the entry is absent.
                string displayUnits = element != null ? adbUnitsProvider.GetDefaultDisplayUnits(element.unitrow) : string.Empty;

                // The tag records the profile path, axis name and key with each point.
                AdsPlotVariableTag tag = new AdsPlotVariableTag()
                {
                    ProfilePath = profilePath,
                    AxisName = name,
                    KeyName = key
                };

                // Missing entries are skipped, so a series can hold fewer points than there are
                // children. Location keeps the original child index.
                if (element != null)
                {
                    selection.Add(new PlotVariableDescriptor()
                    {
                        Path = element.cxsPath,
                        CurrentValue = element.value,
                        ExposeAs = CxvVariableTypeCode.CxValue,
                        Column = -1,
                        Location = i,
                        Units = displayUnits,
                        Tag = tag
                    });
                }

            }

        }

        /// <summary>
        /// Cuts the path after the name that follows the last "Blocks". For
        /// "Blocks.BLD1.Subobjects.Streams.GAS", the match is at 0 and the dot search starts at 7.
        /// That finds the dot at 11 and returns "Blocks.BLD1".
        /// </summary>
        private string GetParentBlockPath(string cxsPath)
        {
            string parentBlockPath = string.Empty;
            //Blocks.BLD1.Subobjects.Streams.GAS
            int lastBlocksIndex = cxsPath.LastIndexOf("Blocks");
            if (lastBlocksIndex < 0)
            {
                return parentBlockPath;

            }

            // A path that ends at or just after "Blocks" has no block name, so it yields an empty
            // string.
            if (cxsPath.Length < lastBlocksIndex + "Blocks".Length + 1)
            {
                return parentBlockPath;
            }

            int indexOfDot = cxsPath.IndexOf(".", lastBlocksIndex + "Blocks".Length + 1);
            // With no dot after the block name, the result is empty, and the caller then falls
            // back to the node's full path.
            if (indexOfDot < 0)
            {
                return parentBlockPath;
            }

            parentBlockPath = cxsPath.Substring(0, indexOfDot);

            return parentBlockPath;
        }

        /// <summary>
        /// Strips model prefixes and splits what remains into block names, then nests each name
        /// below the previous one in a sub-flowsheet. "Blocks.H1.Data.Blocks.B2" becomes ["H1",
        /// "B2"], giving
        /// "Flowsheet.Blocks.H1.SubFlowsheets.Simulation.Blocks.B2.VarListTimeProfile.profileList".
        /// </summary>
        private string GetAdsProfilePath(string nodePath)
        {
            List<string> paths = nodePath.Replace("Top.appModelV8.", "").Replace("Blocks.", "")
                .Replace("Data.", "").Split('.').Where(x => !string.IsNullOrWhiteSpace(x)).ToList();

            StringBuilder builder = new StringBuilder("Flowsheet");
            // If no names remain, the result is just "Flowsheet", with no profile suffix.
            if (paths.Count > 0)
            {
                // add for block
                if (paths.Count == 1)
                {
                    // A single name such as "BLD1" gives "Flowsheet.Blocks.BLD1".
                    builder.Append(".Blocks.").Append(paths[0]);
                }
                else
                {
                    for (int i = 0; i < paths.Count; i++)
                    {
                        if (i != paths.Count - 1)
                        {
                            builder.Append(".Blocks.").Append(paths[i]);
                            builder.Append(".SubFlowsheets.Simulation");

                        }
                        else
                        {
                            builder.Append(".Blocks.").Append(paths[i]);
                        }
                    }
                }
                builder.Append(".VarListTimeProfile.profileList");

            }

            return builder.ToString();

        }


        /// <summary>
        /// Does nothing; plot data is filled only through Context.
        /// </summary>
        public void UpdateWizardData()
        {

        }



    }
}

// The host's part, played by one short example: it fills a sample document for the batch dryer
// block B1, loads the plug-in's plot wizard manager as the host does, and prints what each plot
// type answers. Given a plot type's tag, it also opens that type's input dialog.
namespace WpfPLDryerBatch.Example
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using AspenTech.Adb.AdsAccessor;
    using AspenTech.Adb.Interfaces;
    using AspenTech.AspenCxs;
    using AspenTech.AspenPlus.Happ;
    using AspenTech.AspenPlus.Infrastructure;
    using AspenTech.AspenPlus.MMControls.Plotting;
    using Unity;

    public static class Program
    {
        /// <summary>
        /// The trailing dot lets AddProfile append "Output.{variable}.{n}" directly, and every plot
        /// type's CxsNode is rooted at this block path.
        /// </summary>
        private const string BlockPath = "Top.appModelV8.Blocks.B1.Data.";
        /// <summary>
        /// AddProfile builds "{ProfileList}.{n}.VarList.{variable}.VarValue" under this path, with
        /// n counting time points from 1.
        /// </summary>
        private const string ProfileList = "Flowsheet.Blocks.B1.VarListTimeProfile.profileList";
        /// <summary>
        /// Each tag is asked of the manager once. A tag given as the first argument must match one
        /// of these exactly, case included, because the dictionary uses the default string
        /// comparer.
        /// </summary>
        private static readonly string[] Tags =
        {
            "Custom Time Profile", "Vapor Temperature", "Solid Temperature", "Vapor Moisture",
            "Solid Moisture", "Total Evaporation Rate", "Drying Curve", "Component Drying Rate"
        };

        /// <summary>
        /// Main runs in a single-threaded apartment, which WPF needs before any window can be
        /// created, such as the input dialog opened at the end.
        /// </summary>
        [STAThread]
        public static int Main(string[] args)
        {
            var cxsCase = new CxsCase();
            // This one input value is the only entry stored in the case, under attribute "value".
            cxsCase.BatchSet("Top.appModelV8.Blocks.B1.Data.Input.NSTAGE", "value", 3);
            // The document becomes active before the manager is created, so anything that reads
            // the active document during the calls below finds B1's profiles.
            SystemEnvironment.SetActiveDocAdbTop(SampleDocument());
            // Unit rows 1 to 4 match the rows SampleDocument passes to AddProfile; for example,
            // TSOLOUT uses row 1, which gives "C". Only the Drying Curve plot receives this
            // container.
            IUnityContainer container = new UnityContainer();
            container.RegisterInstance<IAdbUnitsProvider>(new AdbUnitsProvider(new Dictionary<int, string>
            {
                { 1, "C" }, { 2, "kg/kg" }, { 3, "kg/hr" }, { 4, "1/hr" }
            }));

            // The manager type is found from the module's registration attribute. If the attribute
            // is absent, registration is null and the next line throws.
            var registration = (RibbonPlotWizardMgrAttribute)Attribute.GetCustomAttribute(
                typeof(BatchSepPlotWizardModule), typeof(RibbonPlotWizardMgrAttribute));
            var manager = (IRibbonPlotWizardMgr)Activator.CreateInstance(registration.Type);
            IHNode node = new CHNodeClass();
            object wizard = new CHWizardPlotClass();
            // The wizard is passed by ref, so after this call the variable holds whatever the
            // manager left in it, and that object is handed to every plot type except Drying
            // Curve.
            manager.SetContext(node, ref wizard);

            var types = new Dictionary<string, IRibbonPlotWizardType>();
            foreach (string tag in Tags)
            {
                IRibbonPlotWizardType type = null;
                // The type is filled in by ref. If the manager leaves it null for a tag, the next
                // line throws a NullReferenceException.
                manager.GetPlotType(tag, ref type);
                // Each type gets its own node, and all of these nodes share the one case and the
                // block path.
                type.CxsNode = new CxsNode(cxsCase, BlockPath);
                types.Add(tag, type);
            }

            var withData = new List<string>();
            // The returned count is printed as it comes, apart from the list this call fills by
            // ref.
            long count = manager.SupportedPlotTypes(ref withData);
            Console.WriteLine("{0} plot types, with data: {1}", count, string.Join(", ", withData));

            foreach (var pair in types)
            {
                IRibbonPlotWizardType type = pair.Value;
                object plot = pair.Key == "Drying Curve" ? new AdhocPlot { UnityContainer = container } : wizard;
                int ierror = 0;
                type.Context(node, ref plot, ref ierror);
                string config = null;
                type.GetConfigData(ref config);
                // TooltipHeaderForRibbonItem is not part of IRibbonPlotWizardType, so it is bound
                // at run time on the actual object. A type without that property throws a
                // RuntimeBinderException.
                dynamic ribbonItem = type;
                Console.WriteLine();
                Console.WriteLine("== {0} ({1}): {2}", pair.Key, type.TagID, ribbonItem.TooltipHeaderForRibbonItem);
                Console.WriteLine("icon {0}x{1}, help {2} #{3}, input dialog {4}, Context error {5}",
                    type.ImageIcon.Width, type.ImageIcon.Height, type.HelpFile, type.HelpID, type.HasInputDialog, ierror);
                // Only types that also implement IPlotWizardTemplate report a caption and default
                // size. Values a type leaves unset print as an empty caption or 0.
                var template = type as IPlotWizardTemplate;
                if (template != null)
                {
                    string caption = null;
                    double height = 0, width = 0;
                    template.SetCaption(ref caption);
                    template.SetDefaultHeight(ref height);
                    template.SetDefaultWidth(ref width);
                    Console.WriteLine("caption \"{0}\", {1}x{2}", caption, width, height);
                }
                Console.WriteLine("config: {0}", config);
                PrintFields(type, type.SupportedDataFields, false);
                PrintFields(type, type.SupportedStyleFields, true);
                var adhocPlot = plot as AdhocPlot;
                // IndependentVariable stays null until SetIndependentVariable is called, so a plot
                // that received no variables is skipped. The loop then expects DependentNames to
                // have an entry for each dependent series, paired by index.
                if (adhocPlot != null && adhocPlot.IndependentVariable != null)
                {
                    PrintSeries(adhocPlot.IndependentName, adhocPlot.IndependentVariable);
                    for (int i = 0; i < adhocPlot.DependentVariables.Count; i++)
                        PrintSeries(adhocPlot.DependentNames[i], adhocPlot.DependentVariables[i]);
                }
            }

            // With an argument, the input dialog for that tag opens after the listing. An unknown
            // tag ends with exit code 1; otherwise the code is 0.
            if (args.Length > 0)
            {
                IRibbonPlotWizardType type;
                if (!types.TryGetValue(args[0], out type))
                {
                    Console.WriteLine("Unknown plot type \"{0}\"; the tags are: {1}", args[0], string.Join(", ", Tags));
                    return 1;
                }
                type.ShowInputDialog();
                string config = null;
                // The config is read again so that any change the dialog made to it shows in the
                // output.
                type.GetConfigData(ref config);
                Console.WriteLine();
                Console.WriteLine("{0} dialog left config: {1}", args[0], config);
            }
            return 0;
        }

        /// <summary>
        /// The style flag chooses between GetFieldStyle and GetFieldData for the current value.
        /// Options that come back null print as "none".
        /// </summary>
        private static void PrintFields(IRibbonPlotWizardType type, List<string> fields, bool style)
        {
            foreach (string field in fields)
            {
                string current = null;
                if (style)
                    type.GetFieldStyle(field, ref current);
                else
                    type.GetFieldData(field, ref current);
                List<string> options = type.FieldDataOptionList(field);
                Console.WriteLine("{0} field \"{1}\": {2}, options [{3}], current \"{4}\"", style ? "style" : "data",
                    field, type.GetFieldCtrlType(field), options == null ? "none" : string.Join(", ", options), current);
            }
        }

        private static void PrintSeries(string name, List<PlotVariableDescriptor> series)
        {
            // Each point prints as its value followed by its units, with points separated by
            // commas.
            Console.WriteLine("{0}: {1}", name, string.Join(", ", series.Select(v => v.CurrentValue + " " + v.Units)));
        }

        // A time profile of four points for each variable of B1, component drying rates of two
        // components among them.
        private static AdbTop SampleDocument()
        {
            // Every profile has four time points. Unit row 1 holds temperatures, row 2 moistures,
            // row 3 rates and row 4 the moisture change rate.
            var document = new AdbTop();
            AddProfile(document, "TSOLOUT", 1, 20, 35, 48, 58);
            AddProfile(document, "TGASOUT", 1, 80, 72, 68, 66);
            AddProfile(document, "MOISOLOUT", 2, 0.40, 0.28, 0.18, 0.11);
            AddProfile(document, "MOIGASOUT", 2, 0.010, 0.030, 0.024, 0.018);
            AddProfile(document, "TOTEVARATE", 3, 0, 24, 20, 14);
            AddProfile(document, "TOTALEVARATETRUE", 3, 0, 24.5, 20.2, 14.1);
            AddProfile(document, "MOICONTCHANGERATE", 4, 0, -0.24, -0.20, -0.14);
            AddProfile(document, "COMDRYRATE_H2O", 3, 0, 20, 16, 11);
            AddProfile(document, "COMDRYRATE_ETHANOL", 3, 0, 4, 4, 3);
            return document;
        }

        private static void AddProfile(AdbTop document, string variable, int unitrow, params double[] values)
        {
            // Point i is stored at index i + 1 in both paths. For example, the first TSOLOUT
            // value, 20, goes to "...profileList.1.VarList.TSOLOUT.VarValue" with unitrow 1 and
            // cxsPath "Top.appModelV8.Blocks.B1.Data.Output.TSOLOUT.1". Add reuses elements that
            // already exist, so all variables of point n share one "n" element and its VarList.
            for (int i = 0; i < values.Length; i++)
            {
                AccessorElement element = document.Add(string.Format("{0}.{1}.VarList.{2}.VarValue", ProfileList, i + 1, variable));
                element.value = values[i];
                element.unitrow = unitrow;
                element.cxsPath = string.Format("{0}Output.{1}.{2}", BlockPath, variable, i + 1);
            }
        }
    }
}

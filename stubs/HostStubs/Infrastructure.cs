// Stand-in for the host program's plot wizard infrastructure (AspenTech.AspenPlus.Infrastructure):
// the interfaces the plug-in implements, the registration attribute and the active document.
namespace AspenTech.AspenPlus.Infrastructure
{
    using System;
    using System.Collections.Generic;
    using AspenTech.Adb.Interfaces;

    public enum RibbonControlType
    {
        None,
        Button,
        Combo,
        ComboBox,
        ComboList,
        Edit,
        EditBox,
        Literal,
        MV_DropDown,
        MV_TextBox,
        Unspecified
    }

    /// <summary>
    /// Names the plot wizard manager of a plug-in module, by ProgId and type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class RibbonPlotWizardMgrAttribute : Attribute
    {
        public RibbonPlotWizardMgrAttribute(string progId, Type type)
        {
            ProgId = progId;
            Type = type;
        }

        public string ProgId { get; private set; }

        public Type Type { get; private set; }
    }

    public interface IRibbonPlotWizardMgr
    {
        long SupportedPlotTypes(ref List<string> lsTagIds);

        long GetPlotType(string sTagId, ref IRibbonPlotWizardType plwType);

        void SetContext(object oNode, ref object oWizard);

        void ShowInputDialog(string sPlotName);
    }

    public interface IRibbonPlotWizardType
    {
        string TagID { get; set; }

        string Name { get; set; }

        object WizardPlot { get; set; }

        object CxsNode { get; set; }

        System.Drawing.Image ImageIcon { get; }

        bool HasInputDialog { get; }

        string HelpFile { get; }

        long HelpID { get; }

        List<string> SupportedDataFields { get; }

        List<string> SupportedStyleFields { get; }

        List<string> FieldDataOptionList(string sFieldName);

        void GetFieldData(string sFieldName, ref string sCurrentVal);

        void SetFieldData(string sFieldName, string sValue);

        void ShowInputDialog();

        RibbonControlType GetFieldCtrlType(string sField);

        void GetFieldStyle(string sFieldName, ref string sCurrentVal);

        void SetFieldStyle(string sFieldName, string sValue);

        void GetConfigData(ref string sConfigValue);

        void SetConfigData(string sValue);

        void Context(object HNode, ref object HWizardPlot, ref int ierror);
    }

    /// <summary>
    /// What a plot wizard's window asks of the control it hosts.
    /// </summary>
    public interface IPlotWizardTemplate
    {
        void SetCaption(ref string caption);

        void SetDefaultHeight(ref double defaultHeight);

        void SetDefaultWidth(ref double defaultWidth);

        void SetMinHeight(ref double minHeight);

        void SetMinWidth(ref double minWidth);
    }

    public static class SystemEnvironment
    {
        private static IAdbTop _activeDocAdbTop;

        /// <summary>
        /// The active document, as the host last set it.
        /// </summary>
        public static IAdbTop GetActiveDocAdbTop()
        {
            return _activeDocAdbTop;
        }

        public static void SetActiveDocAdbTop(IAdbTop adbTop)
        {
            _activeDocAdbTop = adbTop;
        }
    }
}

/*
 * Exposes the dryer batch plot wizard types to the ribbon. The constructor parses an embedded
 * plot-definition text resource into a static list of plot types. It creates one wizard object for
 * each tag ID that matches a name in supportedTypes. SupportedPlotTypes fills default plot values
 * into a scratch wizard plot for each parsed type and lists only the tag IDs whose wizard accepts
 * a Context call. GetPlotType returns the wizard object and fills defaults into the host's wizard
 * plot. SetContext supplies the node and wizard plot those calls use, so it is expected to come
 * first.
 */
namespace WpfPLDryerBatch
{
   using System.Reflection;
   using System.IO;
   using System.Collections.Generic;
   using System.Runtime.InteropServices;
   using AspenTech.AspenPlus.Happ;
   using AspenTech.AspenPlus.Infrastructure;
   using System;

   [ProgId("WpfPLDryerBatch.RibbonPlotWizardMgr")]
   public class RibbonPlotWizardMgr : IRibbonPlotWizardMgr
   {
      private IHNode _hnode;              
      private IHWizardPlot _wizardPlot;         
      private PWRParser _pwrParser = new PWRParser();
      /// <summary>
      /// Tag IDs from the resource are matched to these names exactly; a tag ID not listed here
      /// gets no wizard object.
      /// </summary>
      private static string[] supportedTypes = {"Custom Time Profile", "Vapor Temperature", "Solid Temperature", "Vapor Moisture", "Solid Moisture", "Total Evaporation Rate", "Drying Curve", "Component Drying Rate"};
      /// <summary>
      /// Static, so every manager shares it; each constructor clears and refills it.
      /// </summary>
      private static List<PWRPlotType> _lspwrTypes = new List<PWRPlotType>();      
      private Assembly _asm;      
      private Dictionary<string, IRibbonPlotWizardType> _dicTagIdToPlotType;
      /// <summary>
      /// Scratch plot used only while probing types, and cleared before each type's defaults are
      /// filled in.
      /// </summary>
      private IHWizardPlot _tempWizard = new CHWizardPlotClass();


      public RibbonPlotWizardMgr()
      {
         Initialize();
      }


      #region Implementation of  IRibbonPlotWizardMgr
      // Generate the list of TagIDs of the different wizards provided by this MGR 
      long IRibbonPlotWizardMgr.SupportedPlotTypes(ref List<string> lsTagIds)
      {
         lsTagIds.Clear();
         for (int i = 0; i < _lspwrTypes.Count; i++)
         {
            PWRPlotType pwrPlotType = _lspwrTypes[i];
            IRibbonPlotWizardType sprbWizard = null;
            _tempWizard.Clear();
            _pwrParser.FillDefaultPlotVal(pwrPlotType, ref _hnode, ref _tempWizard);
            // A type is listed only if its wizard's Context returns error 0 for the current node;
            // for the custom time profile that needs a CxsNode and a wizard plot.
            if (this.DoesPlotTypeHaveData(pwrPlotType.TagId, ref sprbWizard, ref _tempWizard))
            {
               lsTagIds.Add(pwrPlotType.TagId);
            }
         }
         // Counts every parsed type, even when fewer tag IDs were added to the list.
         return _lspwrTypes.Count;         // number of supported plots
      }

      // Return the RibbonPlotWizard Object based on the TagID value
      long IRibbonPlotWizardMgr.GetPlotType(string sTagId, ref IRibbonPlotWizardType plwType)
      {
         // An unknown tag leaves plwType unchanged, and 0 is returned in every case.
         if (_dicTagIdToPlotType.ContainsKey(sTagId))
         {
            plwType = _dicTagIdToPlotType[sTagId];
            if (plwType == null)
               return 0;
            PWRPlotType pwrPlotType = null;
            _pwrParser.FindPlotType(sTagId, ref _lspwrTypes, ref pwrPlotType);
            // Fills defaults into the wizard plot given to SetContext, not into the scratch plot.
            _pwrParser.FillDefaultPlotVal(pwrPlotType, ref _hnode, ref _wizardPlot);
         }
         return 0;
      }

      // Set the context for this object - this is used only when the object has a UI
      void IRibbonPlotWizardMgr.SetContext(object oNode, ref object oWizard)
      {
         // The 'as' casts leave a field null when the host passes an object of another type.
         _hnode = oNode as IHNode;
         _wizardPlot = oWizard as IHWizardPlot;
      }

      void IRibbonPlotWizardMgr.ShowInputDialog(string sPlotName)
      {
      }
      #endregion
      #region Private helper functions
      private void InitializeWizardPlot()
      {
      }

      private void Initialize()
      {

         _asm = Assembly.GetExecutingAssembly();

         // path of the resource text file
         const string PWR_RESOURCE_TEXT = "WpfPLDryerBatch.Text.DryerBatchpwr.txt";
         // Reads the embedded definition text; the reader is disposed once parsing is done.
         StreamReader sr = new StreamReader(_asm.GetManifestResourceStream(PWR_RESOURCE_TEXT));
         _lspwrTypes.Clear();
         _pwrParser.ParsePwrFile(sr, ref _lspwrTypes);
         sr.Dispose();
         _dicTagIdToPlotType = new Dictionary<string, IRibbonPlotWizardType>();
         IRibbonPlotWizardType ribbonPlotWizard;
         int count = _lspwrTypes.Count;
         // Dictionary.Add throws if the resource lists the same supported tag ID twice.
         for (int i = 0; i < count; i++)
         {
            string tagId = _lspwrTypes[i].TagId;
            if(tagId == supportedTypes[0])
            {
               ribbonPlotWizard = new CustomTimeProfile();
               _dicTagIdToPlotType.Add(tagId, ribbonPlotWizard);
            }
            else if(tagId == supportedTypes[1])
            {
               ribbonPlotWizard = new VaporTemperature();
               _dicTagIdToPlotType.Add(tagId, ribbonPlotWizard);
            }
            else if (tagId == supportedTypes[2])
            {
               ribbonPlotWizard = new SolidTemperature();
               _dicTagIdToPlotType.Add(tagId, ribbonPlotWizard);
            }
            else if (tagId == supportedTypes[3])
            {
               ribbonPlotWizard = new VaporMoisture();
               _dicTagIdToPlotType.Add(tagId, ribbonPlotWizard);
            }
            else if (tagId == supportedTypes[4])
            {
               ribbonPlotWizard = new SolidMoisture();
               _dicTagIdToPlotType.Add(tagId, ribbonPlotWizard);
            }
            else if (tagId == supportedTypes[5])
            {
               ribbonPlotWizard = new TotalEvaporationRate();
               _dicTagIdToPlotType.Add(tagId, ribbonPlotWizard);
            }
            else if (tagId == supportedTypes[6])
            {
               ribbonPlotWizard = new DryingCurve();
               _dicTagIdToPlotType.Add(tagId, ribbonPlotWizard);
            }
            else if (tagId == supportedTypes[7])
            {
               ribbonPlotWizard = new ComponentDryingRate();
               _dicTagIdToPlotType.Add(tagId, ribbonPlotWizard);
            }
         }
      }

      // Return whether the wizard has any data present in CxsNode by contexting
      private bool DoesPlotTypeHaveData(string sTagId, ref IRibbonPlotWizardType iplotType, ref IHWizardPlot iWizardPlot)
      {
         // Returns true only when the tag has a wizard object and its Context reports error 0.
         int ierr = 0;
         if (_dicTagIdToPlotType.ContainsKey(sTagId))
         {
            iplotType = _dicTagIdToPlotType[sTagId];
            if (iplotType == null)
               return false;
            // Copied to an object local because a ref argument must match the parameter's declared
            // type, object.
            object tempWizard = iWizardPlot; 
            iplotType.Context(_hnode, ref tempWizard, ref ierr);
            if (ierr == 0)
               return true;
         }
         return false;
      }
      #endregion Private helper functions
   }
}

namespace WpfPLDryerBatch
{
   using System.Collections.Generic;
   using System.IO;
   using AspenTech.AspenPlus.Happ;

   /// <summary>
   /// One plot type of the plot-type file: its tag and its default plot settings.
   /// </summary>
   public class PWRPlotType
   {
      public string TagId { get; set; }
      public bool ReverseXAxis { get; set; }
      public bool SwapAxises { get; set; }
   }

   /// <summary>
   /// Reads the plot-type file, one "tag;ReverseXAxis;SwapAxises" line a type (blank lines and
   /// lines starting with '#' are skipped), and writes a type's defaults into a wizard.
   /// </summary>
   public class PWRParser
   {
      public void ParsePwrFile(StreamReader sr, ref List<PWRPlotType> lsPwrTypes)
      {
         string line;
         while ((line = sr.ReadLine()) != null)
         {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
               continue;
            string[] fields = line.Split(';');
            lsPwrTypes.Add(new PWRPlotType
            {
               TagId = fields[0].Trim(),
               ReverseXAxis = bool.Parse(fields[1].Trim()),
               SwapAxises = bool.Parse(fields[2].Trim())
            });
         }
      }

      // Leaves pwrPlotType null when no type has the tag.
      public void FindPlotType(string sTagId, ref List<PWRPlotType> lsPwrTypes, ref PWRPlotType pwrPlotType)
      {
         pwrPlotType = lsPwrTypes.Find(t => t.TagId == sTagId);
      }

      // Does nothing without a type or a wizard, as before SetContext.
      public void FillDefaultPlotVal(PWRPlotType pwrPlotType, ref IHNode hnode, ref IHWizardPlot wizardPlot)
      {
         if (pwrPlotType == null || wizardPlot == null)
            return;
         IHPlotVal plotVal = (IHPlotVal)wizardPlot.PlotVal;
         plotVal.ReverseXAxis = pwrPlotType.ReverseXAxis;
         plotVal.SwapAxises = pwrPlotType.SwapAxises;
      }
   }
}

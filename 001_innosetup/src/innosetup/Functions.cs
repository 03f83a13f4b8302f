/*
 * Finds MetaTrader 4 terminal installations on this machine and hands their install and Experts
 * folders to interop callers as BSTR strings. Per-user data folders under AppData are scanned
 * first, and each one names its install folder in origin.txt. Program Files subfolders are then
 * checked directly and kept only if their Experts folder can be written. Results are deduplicated
 * by install path and built once into a static array, which GetCount and GetItem read by index.
 */
namespace TradePlugin.Client.Setup
{
   using System;
   using System.Collections.Generic;
   using System.Diagnostics;
   using System.Linq;
   using System.IO;
   using System.Runtime.InteropServices;

   public class FolderModel
   {
      public readonly string ExpertsDir;
      public readonly string InstallDir;
      public readonly string IconPath;

      /// <summary>
      /// Each read writes and then deletes a probe file in ExpertsDir. Any exception, such as a
      /// missing folder or denied access, makes it false.
      /// </summary>
      public bool IsWriteable
      {
         get
         {
            try
            {
               var path = Path.Combine(this.ExpertsDir, "BinaryOptions.Test.txt");
               File.WriteAllText(path, "test");
               File.Delete(path);
               return true;
            }
            catch
            {
               return false;
            }
         }
      }

      public FolderModel(string installDir, string dataDir)
      {
         this.InstallDir = installDir;
         // For a Program Files install, dataDir equals installDir, so the Experts folder sits
         // inside the install folder itself.
         this.ExpertsDir = Path.Combine(dataDir, "MQL4", "Experts");
         this.IconPath = Path.Combine(this.InstallDir, "terminal.ico");
      }
   }

   public static class Functions
   {
      /// <summary>
      /// Built once, when the class is first used, so installs added afterwards are not seen while
      /// the process runs.
      /// </summary>
      private static readonly FolderModel[] Models = GetModels();

      public static int GetCount()
      {
         return Models.Length;
      }

      /// <summary>
      /// An out-of-range index is caught and returns false with both outputs null, so callers can
      /// loop from 0 to GetCount() - 1.
      /// </summary>
      public static bool GetItem(int i, [MarshalAs(UnmanagedType.BStr)] out string installationDir, [MarshalAs(UnmanagedType.BStr)] out string expertsDir)
      {
         try
         {
            var model = Models[i];
            installationDir = model.InstallDir;
            expertsDir = model.ExpertsDir;
            return true;
         }
         catch
         {
            installationDir = null;
            expertsDir = null;
            return false;
         }
      }


      public static FolderModel[] GetModels()
      {
         // Keys use the default case-sensitive string comparer, so two paths that differ only in
         // letter case count as separate installs.
         var models = new Dictionary<string, FolderModel>();

         // If two data folders point to the same install folder, the one enumerated later
         // overwrites the earlier entry.
         foreach (var model in ProcessAppData())
         {
            models[model.InstallDir] = model;
         }

         // Program Files entries only fill install folders not already found, so an AppData data
         // folder takes precedence for the same install.
         foreach (var model in ProcessProgramFiles().Where(m => !models.ContainsKey(m.InstallDir)))
         {
            models[model.InstallDir] = model;
         }

         return models.Values.ToArray();
      }

      public static List<FolderModel> ProcessAppData()
      {
         try
         {
            // The catch wraps the whole query, so a missing MetaQuotes\Terminal folder empties the
            // result. So does an exception from a single folder, such as an invalid path in its
            // origin.txt.
            return Directory.GetDirectories(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "MetaQuotes", "Terminal"))
                            .Select(CheckDataDir)
                            .Where(m => m != null)
                            .ToList();
         }
         catch
         {
            return new List<FolderModel>();
         }
      }

      public static List<FolderModel> ProcessProgramFiles()
      {
         var folders = new List<FolderModel>();
         folders.AddRange(ProcessInstallationPath(Environment.SpecialFolder.ProgramFiles));
         folders.AddRange(ProcessInstallationPath(Environment.SpecialFolder.ProgramFilesX86));
         return folders;
      }

      public static List<FolderModel> ProcessInstallationPath(Environment.SpecialFolder folder)
      {
         try
         {
            // As with AppData, an exception from one subfolder empties the whole list for this
            // root.
            return Directory.GetDirectories(Environment.GetFolderPath(folder))
                            .Select(CheckProgramFilesDir)
                            .Where(m => m != null)
                            .ToList();
         }
         catch (Exception)
         {
            return new List<FolderModel>();
         }
      }

      public static FolderModel CheckDataDir(string dataDir)
      {
         var originFile = Path.Combine(dataDir, "origin.txt");

         if (!File.Exists(originFile))
         {
            return null;
         }

         var installDir = File.ReadAllText(originFile);
         // GetFullPath normalises the path, which makes it comparable with the full paths that
         // CheckProgramFilesDir builds.
         installDir = Path.GetFullPath(installDir);

         if (IsMt4InstallDir(installDir))
         {
            return new FolderModel(installDir,dataDir);
         }

         return null;
      }

      public static FolderModel CheckProgramFilesDir(string dir)
      {
         if (!IsMt4InstallDir(dir))
         {
            return null;
         }

         // The path is normalised only after the check, so IsMt4InstallDir sees the raw path.
         dir = Path.GetFullPath(dir);
         var model = new FolderModel(dir, dir);

         return model.IsWriteable ? model : null;
      }

      public static bool IsMt4InstallDir(string directory)
      {
         var exePath = Path.Combine(directory, "terminal.exe");

         if (!File.Exists(exePath))
         {
            return false;
         }

         var info = FileVersionInfo.GetVersionInfo(exePath);
         var name = info.ProductName;

         // The name must match "MetaTrader" exactly, with the same letter case, and the product
         // major version must be 4. A null ProductName fails the comparison.
         return info.ProductMajorPart == 4 && string.Equals(name, "MetaTrader", StringComparison.Ordinal);
      }
   }
}

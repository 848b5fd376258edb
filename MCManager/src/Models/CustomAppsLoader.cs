/*
 * Maps a custom-app key string to the resources for its toolbar button and window, and creates the
 * matching app by loading a plugin assembly at run time. Each getter is a switch over the same
 * four keys and returns an empty string for any other key. GetCustomAppFromKey returns null for
 * such a key. The instance itself comes from CreateCustomControl, which searches the loaded
 * assembly's types by name and interface.
 */
using System;
using System.Reflection;

using MCManager.ViewModels;
using MCLocalization.Resources;
using System.Windows;
using System.Windows.Controls;
using Unity;

namespace MCManager.Models
{
	public class CustomAppsLoader
	{

		/// <summary>
		/// Only this key counts as unavailable. Any other string, including one that no switch
		/// below recognises, makes IsCustomAppAvailableForKey return true, and the getters then
		/// return empty strings and null.
		/// </summary>
		private const string NONE_KEY = "none";
		private const string PLUGIN_1_KEY = "plugin1";
        private const string SELVITO_SQ75_KEY = "selvito_sq75";
        private const string SELVITO_CANBOOTLEADER_KEY = "gardevex";
        private const string GUIDED_TUNING = "guided_tuning";

        public static Boolean IsCustomAppAvailableForKey(string customAppKey)
		{
			return customAppKey != NONE_KEY;
		}


		/*
		 * BUTTON
		 */
		public static string GetButtonImageFromKey(string customAppKey)
		{
			string imagePath = string.Empty;

			switch (customAppKey)
			{
                case SELVITO_SQ75_KEY:
					// Image paths come from the shared image converter, with the file name passed
					// as its parameter. PLUGIN_1_KEY and GUIDED_TUNING share the same image.
					imagePath = (string)ResourceNames.ImageConverter.Convert(null, null, "motion_window_24.png", null);
					break;
				case PLUGIN_1_KEY:
					imagePath = (string)ResourceNames.ImageConverter.Convert(null, null, "online_drive_16.png", null);
					break;
                case SELVITO_CANBOOTLEADER_KEY:
                    imagePath = (string)ResourceNames.ImageConverter.Convert(null, null, "refresh_20.png", null);
                    break;
                case GUIDED_TUNING:
                    imagePath = (string)ResourceNames.ImageConverter.Convert(null, null, "online_drive_16.png", null);
                    break;
            }

			return imagePath;
		}


		public static string GetButtonTextFromKey(string customAppKey)
		{
			string buttonText = string.Empty;

			switch (customAppKey)
			{
				case SELVITO_SQ75_KEY:
					buttonText = ResourceTexts.CustomApp1SelvitoButtonText;
					break;
				case PLUGIN_1_KEY:
					buttonText = ResourceTexts.Plugin1ButtonText;
					break;
                case SELVITO_CANBOOTLEADER_KEY:
                    buttonText = ResourceTexts.CustomApp2SelvitoButtonText;
                    break;
                case GUIDED_TUNING:
                    // This key uses literal text instead of localized resources, here and in the
                    // tooltip, title and header getters.
                    buttonText = "GUIDED TUNING";
                    break;
            }

			return buttonText;
		}

		public static string GetButtonTooltipTextFromKey(string customAppKey)
		{
			string buttonTooltipText = string.Empty;

			switch (customAppKey)
			{
				case SELVITO_SQ75_KEY:
					buttonTooltipText = ResourceTexts.CustomApp1SelvitoButtonTooltipText;
					break;
				case PLUGIN_1_KEY:
					buttonTooltipText = ResourceTexts.Plugin1ButtonTooltipText;
					break;
                case SELVITO_CANBOOTLEADER_KEY:
					buttonTooltipText = ResourceTexts.CustomApp2SelvitoButtonTooltipText;
					break;
                case GUIDED_TUNING:
                    buttonTooltipText = "Guided Tuning";
                    break;
            }

			return buttonTooltipText;
		}


		/*
		 * WINDOW
		 */
		public static string GetWindowTitleFromKey(string customAppKey)
		{
			string windowTitle = string.Empty;

			switch (customAppKey)
			{
				case SELVITO_SQ75_KEY:
					windowTitle = ResourceTexts.CustomApp1SelvitoWindowTitleText;
					break;
				case PLUGIN_1_KEY:
					windowTitle = ResourceTexts.Plugin1WindowTitleText;
					break;
                case SELVITO_CANBOOTLEADER_KEY:
                    windowTitle = ResourceTexts.CustomApp2SelvitoWindowTitleText;
                    break;
                case GUIDED_TUNING:
                    windowTitle = " Tune ";
                    break;
            }

			return windowTitle;
		}
		

		public static string GetWindowHeaderTextFromKey(string customAppKey)
		{
			string windowHeaderText = string.Empty;

			switch (customAppKey)
			{
				case SELVITO_SQ75_KEY:
					windowHeaderText = ResourceTexts.CustomApp1SelvitoWindowHeaderText;
					break;
				case PLUGIN_1_KEY:
					windowHeaderText = ResourceTexts.Plugin1WindowHeaderText;
					break;
                case SELVITO_CANBOOTLEADER_KEY:
                    windowHeaderText = ResourceTexts.CustomApp2SelvitoWindowHeaderText;
                    break;
                case GUIDED_TUNING:
                    windowHeaderText = " Tune ";
                    break;
            }

			return windowHeaderText;
		}
        /*
		 * WINDOW END
		 */



        public static ICustomApp GetCustomAppFromKey(string customAppKey)
		{
            // Passed by ref so that CreateCustomControl can fill it. It stays null if the key is
            // unknown or no matching type is found, and both branches below return this value
            // unchanged.
            ICustomApp customAppView = null;
			switch (customAppKey)
			{
				case SELVITO_SQ75_KEY:
					CreateCustomControl("SelvitoApp.dll", "SelvitoApp.Views", "SelvitoApp", ref customAppView);
					break;
				case PLUGIN_1_KEY:
                    CreateCustomControl("Plugin1.dll", "Plugin1.Views", "Plugin1", ref customAppView);
                    break;
                case SELVITO_CANBOOTLEADER_KEY:
                    CreateCustomControl("GardeVex.dll", "GardeVex.Views", "GardeVex", ref customAppView);
                    break;
                case GUIDED_TUNING:
                    CreateCustomControl("GuidedTuning.dll", "GuidedTuning.Views", "GuidedTuning", ref customAppView);
                    break;
            }

            if (customAppView != null)
			{
                return customAppView;

			}
			else
			{
				return null;
			}
		}

        /// <summary>
        /// Loads the named file with Assembly.LoadFrom and takes the first type that is a class,
        /// whose full name equals itNamespace + "." + itClass, and that implements an interface
        /// named MCManager.Models.ICustomApp. That type is created through its parameterless
        /// constructor. For example, GardeVex.dll is searched for GardeVex.Views.GardeVex. Nothing
        /// here catches exceptions, so a missing file or a failing load or constructor reaches the
        /// caller of GetCustomAppFromKey.
        /// </summary>
        private static void CreateCustomControl(string itFileName, string itNamespace, string itClass, ref ICustomApp iCustomApp)
        {
            Type[] assemblyTypes = Assembly.LoadFrom(itFileName).GetTypes();
            foreach (Type t in assemblyTypes)
            {
                // The interface is matched by its full name string, so a type must implement an
                // interface with exactly that name to be picked.
                if (t.IsClass && t.FullName == itNamespace + "." + itClass && t.GetInterface("MCManager.Models.ICustomApp") != null)
                {
                    iCustomApp = (ICustomApp)Activator.CreateInstance(t);
                    if (iCustomApp != null)
                        break;
                }
            }
        }
	}

}

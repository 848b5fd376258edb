/*
 * Collects the file names of the images the user interface shows, grouped by where they appear:
 * controller tree and buttons, drive pictures, wizard pages and slides, toolbar, configuration
 * cards, charts and program memory. Entries come in two forms, relative paths under ../Resources/
 * and bare file names such as motor_48.png. Since the form is part of each value, a new entry
 * should copy the form of its neighbours. Most entries are const; ImageConverter and
 * VirtualDriveImage are static fields read at the time of use, and VirtualDriveImage can be
 * reassigned at run time.
 */
using System.Windows;

using MCManager.ViewModels.ViewHelpers;

namespace MCManager
{
    public class ResourceNames
    {
        /// <summary>
        /// Created once, before first use of the class, and shared by every reader, so any state
        /// the converter keeps is common to all of them; as a non-readonly field it can also be
        /// replaced at run time.
        /// </summary>
        public static ConfigKeyToImageSourceConverter ImageConverter = new ConfigKeyToImageSourceConverter();

        /*** Images *****************************************************************************/
        // -- Recycled -- //

        static public string VirtualDriveImage = "VirtualDrive.png";

        // -- Applicationwide -- //

        public const string OfflineControllerTree = "../Resources/offline_small.png";
        /// <summary>
        /// The offline images are ../Resources/ paths while the online controller images below are
        /// bare file names, so the two states are written in different forms.
        /// </summary>
        public const string OfflineControllerButton = "../Resources/offline_button.png";
        public const string OfflineControllerImage = "../Resources/offline_big.png";

        // Tree selectors
        public const string OnlineControllerTree = "online_drive_16.png";
        public const string OnlineControllerSelectedTree = "online_drive_selected_16.png";

        public const string OnlineControllerImage = "online_drive_48.png";
        public const string OnlineControllerButtonImage = "online_drive_24.png";

        public const string DriveIcon = "drive_48.png";

        public const string DriveIconSmall = "drive_16.png";
        public const string DriveIconSmallSelected = "drive_selected_16.png";

        public const string RefreshImage = "refresh_20.png";

        public const string CreateControllerOnlineImage = "../Resources/controller_add.png";
        public const string DeleteControllerImage = "../Resources/controller_remove.png";

        // Controllers
        public const string UndetectedDriveImage = "../Resources/undetected_drive.png";
        public const string VenusDriveImage = "../Resources/venus_drive.png";
        public const string PlutoDriveImage = "../Resources/pluto_drive.png";

        public const string NeptuneDrive1Image = "../Resources/neptune_drive.png";

        public const string JupiterDrive1Image = "../Resources/jupiter_drive_1.png";
        public const string JupiterDrive2Image = "../Resources/jupiter_drive_2.png";

        public const string NixDrive1Image = "../Resources/nix_drive_1.png";

        public const string HydraDriveImage = "../Resources/hydra_drive.png";
        public const string TritonDriveImage = "../Resources/triton_drive.png";
        public const string TritonGoDriveImage = "../Resources/triton_go_drive.png";
        public const string TritonCoreDriveImage = "../Resources/triton_core_drive.png";
        /// <summary>
        /// TitanDriveImage names titan_go_drive.png, which does not follow the constant's own name,
        /// so renaming that file must be matched here.
        /// </summary>
        public const string TitanDriveImage = "../Resources/titan_go_drive.png";
        public const string MCPDriveImage = "../Resources/mcp_drive.png";
        public const string MCPDrive1Image = "../Resources/mcp_drive_1.png";
        public const string MCPDrive2Image = "../Resources/mcp_drive_2.png";
        public const string SMi21DriveImage = "SMi21_drive.png";
        public const string KD1DriveImage = "../Resources/KD1_drive.png";
        public const string KD2DriveImage = "../Resources/KD2_drive.png";
        public const string KD3DriveImage = "../Resources/KD3_drive.png";
        public const string i13407DriveImage = "../Resources/i134-07-Front-MotionLab.png";
        public const string i14602DriveImage = "../Resources/i146-02-Top-MotionLab.png";
        public const string i15001DriveImage = "../Resources/i150-01-Front-MotionLab.png";
        public const string i15401H1DriveImage = "../Resources/i154-01-S1.png";
        public const string i15401H2DriveImage = "../Resources/i154-01-H2-Top-MotionLab.png";
        public const string i15401H3DriveImage = "../Resources/i154-01-H3-Top-MotionLab.png";
        public const string i15901DriveImage = "../Resources/i159-01-Front-MotionLab.png";
        public const string i16101DriveImage = "../Resources/i161-01-Obvavia.png";
        public const string i14601DriveImage = "../Resources/i146-01.png";
        public const string i184AM2DriveImage = "../Resources/triton_subs.png";
        public const string EarthDriveImage = "../Resources/earth_drive.png";
        /// <summary>
        /// The AVI pictures reuse the Nix, Triton Go and Triton Core files, so replacing one of
        /// those files also changes the matching AVI picture, while editing a constant's text
        /// changes only that constant.
        /// </summary>
        public const string NixAVIDriveImage = "../Resources/nix_drive_1.png";
        public const string TritonAVIDriveImage = "../Resources/triton_go_drive.png";
        public const string TritonGoAVIDriveImage = "../Resources/triton_go_drive.png";
        public const string TritonCoreAVIDriveImage = "../Resources/triton_core_drive.png";

        /// <summary>
        /// The five wizard welcome pages and five slides are separate constants rather than a list,
        /// so adding a sixth page means adding a constant and referencing it wherever the others
        /// are referenced.
        /// </summary>
        public const string WizardWelcomeImage1 = "../Resources/ConfigurationWizards/WizardWelcome_1.png";
        public const string WizardWelcomeImage2 = "../Resources/ConfigurationWizards/WizardWelcome_2.png";
        public const string WizardWelcomeImage3 = "../Resources/ConfigurationWizards/WizardWelcome_3.png";
        public const string WizardWelcomeImage4 = "../Resources/ConfigurationWizards/WizardWelcome_4.png";
        public const string WizardWelcomeImage5 = "../Resources/ConfigurationWizards/WizardWelcome_5.png";                

        public const string SlidesImage1 = "../Resources/Slides/1.png";
        public const string SlidesImage2 = "../Resources/Slides/2.png";
        public const string SlidesImage3 = "../Resources/Slides/3.png";
        public const string SlidesImage4 = "../Resources/Slides/4.png";
        public const string SlidesImage5 = "../Resources/Slides/5.png";

        public const string Map2OnlineIcon = "../Resources/map.png";

        public const string PanicImage = "panic_24.png";
        public const string EnableImage = "enable_motor_24.png";
        public const string DisableImage = "disable_motor_24.png";        

        public const string DownloadBiosImage = "../Resources/download_bios.png";

        /// <summary>
        /// Names the same file as RefreshImage, so the macro toolbar and the general refresh button
        /// show one picture.
        /// </summary>
        public const string RefreshMacrosImage = "refresh_20.png";        
        public const string DumpMacrosImage = "../Resources/download_Allmacros.png";
        public const string RunMacroImage = "../Resources/run.png";
        public const string StopMacroImage = "../Resources/stop.png";
        public const string ResetMacroImage = "../Resources/reset.png";
        public const string ResetAllMacroImage = "../Resources/resetAll.png";


        public const string UnitsTransformerButtonImage = "units_convert_button_16.png";
       
        // Toolbar

        public const string ScopeImage = "scope_window_24.png";
        public const string MotionImage = "motion_window_24.png";
        public const string ComposerImage = "composer_window_24.png";
       
        public const string UnitsTransformerImage = "units_calculator_24.png";

        public const string GuidedTuningImage = "guided_tuning_24.png";
        /// <summary>
        /// ConfigurationWizardImage and GuidedTuningImage name the same file, so both buttons look
        /// identical until one constant is given its own file.
        /// </summary>
        public const string ConfigurationWizardImage = "guided_tuning_24.png";
        
        public const string OptionsImage = "options_24.png";
        public const string AboutImage = "about_24.png";
        public const string LoadConfigImage = "load_config_24.png";
        public const string SaveConfigImage = "save_config_24.png";
        public const string ReadParamsImage = "read_params_24.png";
        public const string WriteParamsImage = "write_params_24.png";
        /// <summary>
        /// ReadParamsGreyImage and WriteParamsGreyImage name their own files next to the coloured
        /// ones, so restyling either icon means replacing two files.
        /// </summary>
        public const string ReadParamsGreyImage = "read_params_grey_24.png";
        public const string WriteParamsGreyImage = "write_params_grey_24.png";
        public const string CommitParamsImage = "commit_24.png";

        // Comands cards
        public const string ParametersImage = "parameters_24.png";
        public const string RestoreDefaultsImage = "factory_defaults_24.png";
        public const string RestoreSettingsImage = "restore_setings_24.png";

        // Applications window
        public const string SuccessIcon = "../Resources/success.ico";
        
        // Cards without view model image //

        public const string ActuatorImage = "actuator_48.png";
        /// <summary>
        /// Card pictures come as a _48 file and, where a Small constant exists, the _24 file of the
        /// same picture: MotorImage is motor_48.png and MotorSmallImage is motor_24.png.
        /// </summary>
        public const string EnableDisableImage = "enable_disable_48.png";
        public const string SystemProtectionsImage = "system_protections_48.png";
        public const string SystemProtectionsSmallImage = "system_protections_24.png";
        public const string BrakeImage = "brake_48.png";
        public const string ShuntImage = "shunt_48.png";
        public const string CommutationImage = "commutation_48.png";
        public const string CommutationSmallImage = "commutation_24.png";
        public const string DCTachometerImage = "tachometer_48.png";
        public const string DCTachometerSmallImage = "tachometer_24.png";
        public const string EncoderSinCosImage = "sincos_48.png";
        public const string EncoderSinCosSmallImage = "sincos_24.png";
        public const string EncoderAnalogSignalImage = "analog_sensor_48.png";
        public const string EncoderAnalogSignalSmallImage = "analog_sensor_24.png";
        public const string EncoderDigitalImage = "encoder_digital_48.png";
        public const string EncoderDigitalSmallImage = "encoder_digital_24.png";
        /// <summary>
        /// Absolute encoder pictures reuse the digital encoder files, as digital halls do further
        /// down, while sensorless and analog halls share the analog sensor files; giving one of
        /// these a distinct look needs a new file and a change to only its constant.
        /// </summary>
        public const string EncoderAbsoluteImage = "encoder_digital_48.png";
        public const string EncoderAbsoluteSmallImage = "encoder_digital_24.png";
        public const string FeedBackImage = "feedback_48.png";

        public const string SensorlessImage = "analog_sensor_48.png";
        public const string SensorlessSmallImage = "analog_sensor_24.png";
        public const string HallsAnalogImage = "analog_sensor_48.png";
        public const string HallsAnalogSmallImage = "analog_sensor_24.png";
        public const string HallsDigitalImage = "encoder_digital_48.png";
        public const string HallsDigitalSmallImage = "encoder_digital_24.png";
        public const string IOImage = "io_48.png";

        public const string IOSmallImage = "io_24.png";
        public const string LimitsImage = "motion_limits_48.png";
        public const string LimitsSmallImage = "motion_limits_24.png";
        public const string ThresholdsImage = "thresholds_48.png";
        public const string ThresholdsSmallImage = "thresholds_24.png";
        public const string MotionSettingImage = "motion_48.png";
        public const string MotionSettingSmallImage = "motion_24.png";
        public const string MotorImage = "motor_48.png";
        public const string MotorSmallImage = "motor_24.png";
        public const string SettingsImage = "settings_48.png";
        public const string SourcesImage = "sources_48.png";
        public const string UnitsImage = "units_48.png";
        /// <summary>
        /// All four loop constants name loops_48.png, in step with the loop documentation links,
        /// which all share one page.
        /// </summary>
        public const string LoopsConfigImage = "loops_48.png";
        public const string CurrentLoopImage = "loops_48.png";
        public const string VelocityLoopImage = "loops_48.png";
        public const string PositionLoopImage = "loops_48.png";
        public const string ProfilerImage = "profiler_48.png";
        public const string PDOImage = "pdo_48.png";
        /// <summary>
        /// MotionLimitsImage and MotionLimitsSmallImage name the same files as LimitsImage and
        /// LimitsSmallImage, so the two pairs stay alike only while both keep these values.
        /// </summary>
        public const string MotionLimitsImage = "motion_limits_48.png";
        public const string MotionLimitsSmallImage = "motion_limits_24.png";

        public const string MotionHomingImage = "homing_48.png";
        public const string MotionHomingSmallImage = "homing_24.png";
        public const string CommunicationsImage = "communications_48.png";
        public const string CommunicationsSmallImage = "communications_24.png";
        // No image documentation //
        public const string CurrentLoop = "../Resources/CurrentLoop.png";

        // Local images ///
        public const string DigEncAutoCheck = "magic_wand_32.png";
        /// <summary>
        /// DigHallsCheck shares its file with DigEncAutoCheck, while AnHallsRestore uses a _20
        /// file, as RefreshImage does.
        /// </summary>
        public const string DigHallsCheck = "magic_wand_32.png";        
        public const string AnHallsRestore = "restore_settings_20.png";

        public const string SinCosCalibrateImage = "sincos_calibrate_32.png";

        //Images for SubView//////////////
        public const string ActuatorSmallImage = "actuator_24.png";
        public const string MotionSmallImage = "motion_24.png";
        
        public const string FeedbacksSmallImage = "feedback_24.png";
        public const string CommandSourceSmallImage = "sources_24.png";
        /// <summary>
        /// AddImage, DeleteImage and SaveFileIcon name the same files as AddFunctionImage,
        /// DeleteFunctionImage and SaveFileImage in the program memory group; changing one constant
        /// of a pair leaves the other as it was.
        /// </summary>
        public const string AddImage = "../Resources/add.png";
        public const string DeleteImage = "../Resources/remove.png";
        public const string SaveFileIcon = "../Resources/file_save.png";

        // Charts
        public const string ChartImage = "chart_24.png";
        public const string ScopeSettingsImage = "scope_settings_32.png";
        public const string ChartChannelsImage = "chart_channels_24.png";
        public const string ClearImage = "clear_errors_26.png";


        // Program memory //
        public const string ProgramMemoryImage = "program_memory_48.png";
        /// <summary>
        /// Program memory mixes a bare _48 card picture with ../Resources/ paths for its buttons.
        /// </summary>
        public const string LoadFileImage = "../Resources/file_load.png";
        public const string SaveFileImage = "../Resources/file_save.png";
        /// <summary>
        /// DownloadAllMacrosImage and DownloadMacroImage name the same file, which is not the
        /// download_Allmacros.png used by DumpMacrosImage in the macro group.
        /// </summary>
        public const string DownloadAllMacrosImage = "../Resources/download_macro.png";
        public const string AddFunctionImage = "../Resources/add.png";
        public const string DeleteFunctionImage = "../Resources/remove.png";
        public const string DeleteAllFunctionsImage = "../Resources/removeAll.png";
        public const string UnDoImage = "../Resources/undo.png";
        public const string ReDoImage = "../Resources/redo.png";
        public const string DownloadMacroImage = "../Resources/download_macro.png";

    }
}

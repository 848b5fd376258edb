
/*
 * Holds the addresses of the online manual pages for each configuration topic, plus one switch for
 * whether topic pages are available. Every member is a public static field, not a constant. Values
 * are therefore read when they are used, and any code can replace them at run time, for example to
 * point a whole group of topics at other pages.
 */
namespace MCManager
{
    /// <summary>
    /// Static class with links to the online documentation.
    /// Faults Message is for the most generic documentation link when more of a more specific
    /// one is unavailable and indicated to see section: "Troubleshooting".
    /// </summary>

    public class DocumentationLinks
    {
        /// <summary>
        /// Starts true and, as a plain static field, can be set false at run time; nothing in this
        /// class reads it, so its effect comes only from code that checks it before choosing a
        /// topic page.
        /// </summary>
        public static bool AreSectionLinksAvailable = true;

        //Common//
        public static string sCSources = "http://doc.drivemanuals.example/display/i02201/Targets+Source";
        /// <summary>
        /// All topic entries share the sC prefix. Most point into one manual space. sCHoming and
        /// sCDriveFaultsDocumentation point into a second space, and sCComposer and
        /// sCGenericAppDocumentation point into the application user manual.
        /// </summary>
        public static string sCUnits = "http://doc.drivemanuals.example/display/i02201/Units";
        public static string sCActuator = "http://doc.drivemanuals.example/display/i02201/Actuator";
        public static string sCEnableDisable = "http://doc.drivemanuals.example/display/i02201/Enable-Disable";
        public static string sCSystemProtections = "http://doc.drivemanuals.example/display/i02201/System+Protections";
        public static string sCMotor = "http://doc.drivemanuals.example/display/i02201/Motor";
        public static string sCBrake = "http://doc.drivemanuals.example/display/i02201/Brake";
        public static string sCCommutation = "http://doc.drivemanuals.example/display/i02201/Commutation";
        public static string sCDigEncoder = "http://doc.drivemanuals.example/display/i02201/Digital+Encoder";
        public static string sCAbsEncoder = "http://doc.drivemanuals.example/display/i02201/Absolute+Encoder";
        public static string sCSinCosEncoder = "http://doc.drivemanuals.example/display/i02201/SinCos+Encoder";
        public static string sCDigHalls = "http://doc.drivemanuals.example/display/i02201/Digital+Halls";
        public static string sCAnHalls = "http://doc.drivemanuals.example/display/i02201/Analog+Halls";
        public static string sCAnSignal = "http://doc.drivemanuals.example/display/i02201/Analog+Signal";
        public static string sCTachometer = "http://doc.drivemanuals.example/display/i02201/Tachometer";
        public static string sCLoopsConfig = "http://doc.drivemanuals.example/display/i02201/Loops+configuration";
        /// <summary>
        /// sCLoopsConfig, sCLoopsCurrent, sCLoopsPosition and sCLoopVelocity all hold the same
        /// page, so every loop topic opens the general loop configuration page; giving one loop its
        /// own page means changing only that field.
        /// </summary>
        public static string sCLoopsCurrent = "http://doc.drivemanuals.example/display/i02201/Loops+configuration";
        public static string sCLoopsPosition = "http://doc.drivemanuals.example/display/i02201/Loops+configuration";
        public static string sCLoopVelocity = "http://doc.drivemanuals.example/display/i02201/Loops+configuration";
        public static string sCMotion = "http://doc.drivemanuals.example/display/i02201/Motion";
        public static string sCThresholds = "http://doc.drivemanuals.example/display/i02201/Thresholds";
        public static string sCProfiler = "http://doc.drivemanuals.example/display/i02201/Profiler";
        public static string sCHoming = "http://doc.drivemanuals.example/display/EMCL/Homing+mode";
        public static string sCLimits = "http://doc.drivemanuals.example/display/i02201/Limits";
        public static string sCIO = "http://doc.drivemanuals.example/display/i02201/Inputs+Outputs";
        public static string sCDriveProgramMemory = "http://doc.drivemanuals.example/display/i02201/Program+Memory";
        public static string sCPDO = "http://doc.drivemanuals.example/display/i02201/PDO";
        public static string sCComposer = "http://doc.drivemanuals.example/motionlab/user-manual/program";
        public static string sCGenericAppDocumentation = "http://doc.drivemanuals.example/motionlab/user-manual";
        public static string sCDriveFaultsDocumentation = "http://doc.drivemanuals.example/display/EMCL/Error+management";
    }
}
